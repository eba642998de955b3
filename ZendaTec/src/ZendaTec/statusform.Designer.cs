namespace ZendaTec
{
    partial class StatusForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.StatusOutputPanel = new System.Windows.Forms.Panel();
            this.StatusOutputRichTextBox = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.StatusOutputPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusOutputPanel
            // 
            this.StatusOutputPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusOutputPanel.Controls.Add(this.StatusOutputRichTextBox);
            this.StatusOutputPanel.Location = new System.Drawing.Point(12, 12);
            this.StatusOutputPanel.Name = "StatusOutputPanel";
            this.StatusOutputPanel.Size = new System.Drawing.Size(605, 286);
            this.StatusOutputPanel.TabIndex = 0;
            // 
            // StatusOutputRichTextBox
            // 
            this.StatusOutputRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatusOutputRichTextBox.Location = new System.Drawing.Point(0, 0);
            this.StatusOutputRichTextBox.Name = "StatusOutputRichTextBox";
            this.StatusOutputRichTextBox.Size = new System.Drawing.Size(605, 286);
            this.StatusOutputRichTextBox.TabIndex = 0;
            this.StatusOutputRichTextBox.Text = "";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.ClearButton);
            this.panel1.Controls.Add(this.CloseButton);
            this.panel1.Location = new System.Drawing.Point(12, 304);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(605, 63);
            this.panel1.TabIndex = 1;
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(265, 18);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 31);
            this.CloseButton.TabIndex = 1;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ClearButton
            // 
            this.ClearButton.Location = new System.Drawing.Point(517, 18);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 31);
            this.ClearButton.TabIndex = 2;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // StatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 379);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.StatusOutputPanel);
            this.Name = "StatusForm";
            this.Text = "Status";
            this.StatusOutputPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel StatusOutputPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button CloseButton;
        public System.Windows.Forms.RichTextBox StatusOutputRichTextBox;
        private System.Windows.Forms.Button ClearButton;
    }
}
