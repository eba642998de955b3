/*
 * Shows a tree of pages on the left and, on the right, the clicked node's title in a text box and
 * its body rendered as HTML in a web browser. Each click reads the node's tag list built by pages,
 * relabels the fields by node type, then asks pages to load that node's children beneath it.
 */
using Dormenix.DataAccessLayer;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;


namespace ZendaTec
{
    public class PagesControl : UserControl
    {

        public System.Windows.Forms.Panel PagesPanel;
        public System.Windows.Forms.SplitContainer splitContainer3;
        public System.Windows.Forms.TreeView PagesTreeView;
        public System.Windows.Forms.WebBrowser PageBodyWebBrowser;
        public System.Windows.Forms.Label PageBodyLabel;
        public System.Windows.Forms.TextBox PageTitleTextBox;
        public System.Windows.Forms.Label PageTitleLabel;

        /// <summary>
        /// This instance is used only to reach PagesAddChildNodes, the one non-static member of
        /// pages called here.
        /// </summary>
        pages pages_class = new pages();

        private System.ComponentModel.IContainer components = null;


        public PagesControl()
        {
            InitializeComponent();
        }

        private void PagesTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            
            TreeNode CurrentNode = e.Node;

            ArrayList PagesTagArray = pages.GetPagesTreeNodeTag(CurrentNode);

            string PageTitle = PagesTagArray[1].ToString();
            string PageBody = PagesTagArray[2].ToString();
            // Tag list positions are 0 id, 1 title, 2 body and 3 node type. A node whose Tag is
            // not such a list throws here.
            int PageNodeType = Convert.ToInt32(PagesTagArray[3].ToString());


            PageTitleTextBox.Text = PageTitle;

            // Only types 1 and 2 relabel the fields. Any other value keeps whatever labels the
            // previous click left.
            switch (PageNodeType)
            {
                case 1:

                    PageTitleLabel.Text = "Category:";
                    PageBodyLabel.Text = "Category Description:";

                    break;

                case 2:

                    PageTitleLabel.Text = "Page Title:";
                    PageBodyLabel.Text = "Page Body:";

                    break;

            }


            PageBodyWebBrowser.DocumentText = PageBody;

            // This runs on every click, not only the first. PagesAddChildNodes checks ids against
            // the existing children, so repeat clicks add no duplicates.
            pages_class.PagesAddChildNodes(CurrentNode);


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PagesPanel = new System.Windows.Forms.Panel();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.PagesTreeView = new System.Windows.Forms.TreeView();
            this.PageBodyWebBrowser = new System.Windows.Forms.WebBrowser();
            this.PageBodyLabel = new System.Windows.Forms.Label();
            this.PageTitleTextBox = new System.Windows.Forms.TextBox();
            this.PageTitleLabel = new System.Windows.Forms.Label();
            this.PagesPanel.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.SuspendLayout();
            // 
            // PagesPanel
            // 
            this.PagesPanel.Controls.Add(this.splitContainer3);
            this.PagesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PagesPanel.Location = new System.Drawing.Point(0, 0);
            this.PagesPanel.Name = "PagesPanel";
            this.PagesPanel.Size = new System.Drawing.Size(640, 480);
            this.PagesPanel.TabIndex = 0;
            // 
            // splitContainer3
            // 
            this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.PagesTreeView);
            this.splitContainer3.Panel2.Controls.Add(this.PageBodyWebBrowser);
            this.splitContainer3.Panel2.Controls.Add(this.PageBodyLabel);
            this.splitContainer3.Panel2.Controls.Add(this.PageTitleTextBox);
            this.splitContainer3.Panel2.Controls.Add(this.PageTitleLabel);
            this.splitContainer3.Size = new System.Drawing.Size(640, 480);
            this.splitContainer3.SplitterDistance = 220;
            this.splitContainer3.TabIndex = 1;
            // 
            // PagesTreeView
            // 
            this.PagesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PagesTreeView.Location = new System.Drawing.Point(0, 0);
            this.PagesTreeView.Name = "PagesTreeView";
            this.PagesTreeView.Size = new System.Drawing.Size(216, 476);
            this.PagesTreeView.TabIndex = 0;
            this.PagesTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.PagesTreeView_NodeMouseClick);
            // 
            // PageBodyWebBrowser
            // 
            this.PageBodyWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PageBodyWebBrowser.Location = new System.Drawing.Point(9, 62);
            this.PageBodyWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.PageBodyWebBrowser.Name = "PageBodyWebBrowser";
            this.PageBodyWebBrowser.Size = new System.Drawing.Size(398, 411);
            this.PageBodyWebBrowser.TabIndex = 13;
            // 
            // PageBodyLabel
            // 
            this.PageBodyLabel.AutoSize = true;
            this.PageBodyLabel.Location = new System.Drawing.Point(6, 46);
            this.PageBodyLabel.Name = "PageBodyLabel";
            this.PageBodyLabel.Size = new System.Drawing.Size(61, 13);
            this.PageBodyLabel.TabIndex = 12;
            this.PageBodyLabel.Text = "Page View:";
            // 
            // PageTitleTextBox
            // 
            this.PageTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PageTitleTextBox.Location = new System.Drawing.Point(9, 23);
            this.PageTitleTextBox.Name = "PageTitleTextBox";
            this.PageTitleTextBox.Size = new System.Drawing.Size(398, 20);
            this.PageTitleTextBox.TabIndex = 8;
            // 
            // PageTitleLabel
            // 
            this.PageTitleLabel.AutoSize = true;
            this.PageTitleLabel.Location = new System.Drawing.Point(6, 6);
            this.PageTitleLabel.Name = "PageTitleLabel";
            this.PageTitleLabel.Size = new System.Drawing.Size(58, 13);
            this.PageTitleLabel.TabIndex = 7;
            this.PageTitleLabel.Text = "Page Title:";
            // 
            // PagesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PagesPanel);
            this.Name = "PagesControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.PagesPanel.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            this.splitContainer3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
