namespace ZendaTec
{
    partial class FAQControl
    {
        public System.Windows.Forms.Panel FAQPanel;
        public System.Windows.Forms.SplitContainer splitContainer1;
        public System.Windows.Forms.TreeView FAQTreeView;
        public System.Windows.Forms.WebBrowser FAQAnswerWebBrowser;
        public System.Windows.Forms.Label FAQAnswerLabel;
        public System.Windows.Forms.Label FAQQuestionLabel;
        public System.Windows.Forms.TextBox FAQQuestionTextBox;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.FAQPanel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.FAQTreeView = new System.Windows.Forms.TreeView();
            this.FAQAnswerWebBrowser = new System.Windows.Forms.WebBrowser();
            this.FAQAnswerLabel = new System.Windows.Forms.Label();
            this.FAQQuestionLabel = new System.Windows.Forms.Label();
            this.FAQQuestionTextBox = new System.Windows.Forms.TextBox();
            this.FAQPanel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // FAQPanel
            // 
            this.FAQPanel.Controls.Add(this.splitContainer1);
            this.FAQPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FAQPanel.Location = new System.Drawing.Point(0, 0);
            this.FAQPanel.Name = "FAQPanel";
            this.FAQPanel.Size = new System.Drawing.Size(640, 480);
            this.FAQPanel.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.FAQTreeView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.FAQAnswerWebBrowser);
            this.splitContainer1.Panel2.Controls.Add(this.FAQAnswerLabel);
            this.splitContainer1.Panel2.Controls.Add(this.FAQQuestionLabel);
            this.splitContainer1.Panel2.Controls.Add(this.FAQQuestionTextBox);
            this.splitContainer1.Size = new System.Drawing.Size(640, 480);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.TabIndex = 1;
            // 
            // FAQTreeView
            // 
            this.FAQTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FAQTreeView.Location = new System.Drawing.Point(0, 0);
            this.FAQTreeView.Name = "FAQTreeView";
            this.FAQTreeView.Size = new System.Drawing.Size(216, 476);
            this.FAQTreeView.TabIndex = 0;
            this.FAQTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.FAQTreeView_DragDrop);
            this.FAQTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.FAQTreeView_NodeMouseClick);
            this.FAQTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.FAQTreeView_DragOver);
            // 
            // FAQAnswerWebBrowser
            // 
            this.FAQAnswerWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FAQAnswerWebBrowser.Location = new System.Drawing.Point(7, 72);
            this.FAQAnswerWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.FAQAnswerWebBrowser.Name = "FAQAnswerWebBrowser";
            this.FAQAnswerWebBrowser.Size = new System.Drawing.Size(402, 401);
            this.FAQAnswerWebBrowser.TabIndex = 3;
            // 
            // FAQAnswerLabel
            // 
            this.FAQAnswerLabel.AutoSize = true;
            this.FAQAnswerLabel.Location = new System.Drawing.Point(4, 56);
            this.FAQAnswerLabel.Name = "FAQAnswerLabel";
            this.FAQAnswerLabel.Size = new System.Drawing.Size(45, 13);
            this.FAQAnswerLabel.TabIndex = 2;
            this.FAQAnswerLabel.Text = "Answer:";
            // 
            // FAQQuestionLabel
            // 
            this.FAQQuestionLabel.AutoSize = true;
            this.FAQQuestionLabel.Location = new System.Drawing.Point(4, 4);
            this.FAQQuestionLabel.Name = "FAQQuestionLabel";
            this.FAQQuestionLabel.Size = new System.Drawing.Size(52, 13);
            this.FAQQuestionLabel.TabIndex = 1;
            this.FAQQuestionLabel.Text = "Question:";
            // 
            // FAQQuestionTextBox
            // 
            this.FAQQuestionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FAQQuestionTextBox.Location = new System.Drawing.Point(7, 20);
            this.FAQQuestionTextBox.Name = "FAQQuestionTextBox";
            this.FAQQuestionTextBox.Size = new System.Drawing.Size(402, 20);
            this.FAQQuestionTextBox.TabIndex = 0;
            // 
            // FAQControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FAQPanel);
            this.Name = "FAQControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.FAQPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
