/*
 * Mails one subject and body to each address typed one per line in a Windows Forms dialog. The
 * caller fills the public SMTP and message fields. A Send click copies the SMTP fields into a
 * MailSystem and walks the address lines in order. Each outcome is logged through LogText into the
 * success, failed and status boxes. Cancel only sets a flag, which the loop reads between
 * addresses; DoEvents in the loop lets that click run while sending stays on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;

using System.Net.Mail;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;


namespace ZendaTec
{
    public class SendMailForm : Form
    {

        /// <summary>
        /// Read only by InitMailSettings when a run starts. SMTPPort stays a string and is passed
        /// on as is.
        /// </summary>
        public string SMTPHost;
        public string SMTPUsername;
        public string SMTPPort;
        public string SMTPPassword;
        public string SMTPFromAddress;
        /// <summary>
        /// Read through message_body and message_subject once per address, so every recipient in a
        /// run gets the same text.
        /// </summary>
        public string MessageBody;
        public string MessageSubject;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button SendNowButton;
        private System.Windows.Forms.Panel StatusPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RichTextBox SuccessMailRichTextBox;
        private System.Windows.Forms.RichTextBox StatusMailRichTextBox;
        private System.Windows.Forms.RichTextBox FailedMailRichTextBox;
        private System.Windows.Forms.RichTextBox EmailAddressListRichTextBox;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button CancelButton1;

        /// <summary>
        /// Private aliases of the public fields, so both names read and write the same storage.
        /// </summary>
        private string message_body
        {
            get { return MessageBody; }
            set { MessageBody = value; }
        }

        private string message_subject
        {
            get { return MessageSubject; }
            set { MessageSubject = value; }
        }


        /// <summary>
        /// A single MailSystem serves the form for its whole life and every run. InitMailSettings
        /// overwrites its settings before each run.
        /// </summary>
        private MailSystem jalmefen_mail = new MailSystem();

        /// <summary>
        /// Copies the public SMTP fields at each send, so they must be set before Send is clicked.
        /// Later changes apply to the next run.
        /// </summary>
        private void InitMailSettings()
        {

            jalmefen_mail.SMTPHost = SMTPHost;
            jalmefen_mail.SMTPUsername = SMTPUsername;
            jalmefen_mail.SMTPPort = SMTPPort;
            jalmefen_mail.SMTPPassword = SMTPPassword;
            jalmefen_mail.SMTPFromAddress = SMTPFromAddress;

        }



        /// <summary>
        /// Shared by the Cancel handler and the send loop. Both run on the UI thread, so the loop
        /// sees a change only after a DoEvents call.
        /// </summary>
        bool CancelNow = false;

        private System.ComponentModel.IContainer components = null;

        public SendMailForm()
        {
            InitializeComponent();
        }



        private void SendNowButton_Click(object sender, EventArgs e)
        {

            LogText mail_log = new LogText();

            string email_string1;
            string email_subject;
            string email_body;


            // Lines holds one entry per line of the box, including blank ones, which the length
            // check below skips.
            string[] lines = EmailAddressListRichTextBox.Lines;

            StatusPanel.Visible = true;


            CancelButton1.Visible = true;

            SuccessMailRichTextBox.Clear();
            FailedMailRichTextBox.Clear();

            StatusMailRichTextBox.Clear();

            mail_log.AddToLog(StatusMailRichTextBox, "Sending emails...", LogText.StatusError.HighLight);

            if (lines == null)
            {

            }
            else
            {

                // Disabling the buttons stops a second click during DoEvents from starting a nested
                // send loop, and Close from disposing the form under it.
                SendNowButton.Enabled = false;
                CloseButton.Enabled = false;
                // Cleared at each start, so an earlier Cancel does not stop this run.
                CancelNow = false;

                InitMailSettings();



                foreach (string EmailAddress in lines)
                {

                    if (EmailAddress.Length >= 6)
                    {

                        email_string1 = EmailAddress;
                        email_subject = message_subject;
                        email_body = message_body;

                        mail_log.AddToLog(StatusMailRichTextBox, "Sending to", email_string1, LogText.StatusError.Message);
                        // DoEvents lets the Cancel click run while this loop holds the UI thread.
                        // Without it CancelNow could never turn true mid-run.
                        Application.DoEvents();

                        // Cancel is checked after "Sending to" is logged but before the send. The
                        // address shown last is therefore not sent, and it appears in neither the
                        // success nor the failed list.
                        if (CancelNow == true)
                        {
                            mail_log.AddToLog(StatusMailRichTextBox, "Sending was canceled.", LogText.StatusError.Warning);

                            break;
                        }

                        // A failure for one address is caught and logged, and the loop moves on to
                        // the next address. The address goes to the failed list before its
                        // exception message goes to the status log.
                        try
                        {

                            jalmefen_mail.SendMailMessage(email_subject, email_body, email_string1);

                            mail_log.AddToLog(StatusMailRichTextBox, "Success.", LogText.StatusError.Message);


                            mail_log.AddToLog(SuccessMailRichTextBox, email_string1, LogText.StatusError.Message);



                        }
                        catch (Exception et)
                        {

                            mail_log.AddToLog(StatusMailRichTextBox, "Failed.", LogText.StatusError.Error);


                            mail_log.AddToLog(FailedMailRichTextBox, email_string1, LogText.StatusError.Message);



                            mail_log.AddToLog(StatusMailRichTextBox, et.Message, LogText.StatusError.Error);

                        }


                    }


                }


                // Reached both after cancellation and after the full list, so "Done sending." does
                // not mean every address was tried.
                mail_log.AddToLog(StatusMailRichTextBox, "Done sending.", LogText.StatusError.HighLight);

                SendNowButton.Enabled = true;
                CloseButton.Enabled = true;

                // The address list is kept after a run, so "Send Again" resends to every line,
                // including addresses that already succeeded.
                SendNowButton.Text = "Send Again";

                CancelButton1.Visible = false;

            }

        }




        /// <summary>
        /// Hides the result panel and Cancel until the first send, so only the address box and the
        /// Send and Close buttons show at first.
        /// </summary>
        private void SendMailForm_Load(object sender, EventArgs e)
        {
            StatusPanel.Visible = false;

            SendNowButton.Text = "Send Now";
            CancelButton1.Visible = false;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {

            // This only sets a flag. The send loop sees it at its next address, after the current
            // send finishes.
            this.CancelNow = true;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the address box above the Send, Close and Cancel buttons, with the status panel
        /// below them. The panel holds the success, failed and status boxes from top to bottom. The
        /// three buttons and the form's Load event are the only handlers wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SendNowButton = new System.Windows.Forms.Button();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.StatusMailRichTextBox = new System.Windows.Forms.RichTextBox();
            this.FailedMailRichTextBox = new System.Windows.Forms.RichTextBox();
            this.SuccessMailRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.EmailAddressListRichTextBox = new System.Windows.Forms.RichTextBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.StatusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 9);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(363, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Send this email to the following email addresses (One email address per line)";
            // 
            // SendNowButton
            // 
            this.SendNowButton.Location = new System.Drawing.Point(19, 219);
            this.SendNowButton.Margin = new System.Windows.Forms.Padding(2);
            this.SendNowButton.Name = "SendNowButton";
            this.SendNowButton.Size = new System.Drawing.Size(109, 27);
            this.SendNowButton.TabIndex = 4;
            this.SendNowButton.Text = "Send Now";
            this.SendNowButton.UseVisualStyleBackColor = true;
            this.SendNowButton.Click += new System.EventHandler(this.SendNowButton_Click);
            // 
            // StatusPanel
            // 
            this.StatusPanel.Controls.Add(this.StatusMailRichTextBox);
            this.StatusPanel.Controls.Add(this.FailedMailRichTextBox);
            this.StatusPanel.Controls.Add(this.SuccessMailRichTextBox);
            this.StatusPanel.Controls.Add(this.label4);
            this.StatusPanel.Controls.Add(this.label3);
            this.StatusPanel.Controls.Add(this.label2);
            this.StatusPanel.Location = new System.Drawing.Point(12, 252);
            this.StatusPanel.Name = "StatusPanel";
            this.StatusPanel.Size = new System.Drawing.Size(657, 405);
            this.StatusPanel.TabIndex = 6;
            // 
            // StatusMailRichTextBox
            // 
            this.StatusMailRichTextBox.Location = new System.Drawing.Point(7, 286);
            this.StatusMailRichTextBox.Name = "StatusMailRichTextBox";
            this.StatusMailRichTextBox.Size = new System.Drawing.Size(640, 112);
            this.StatusMailRichTextBox.TabIndex = 14;
            this.StatusMailRichTextBox.Text = "";
            // 
            // FailedMailRichTextBox
            // 
            this.FailedMailRichTextBox.Location = new System.Drawing.Point(7, 155);
            this.FailedMailRichTextBox.Name = "FailedMailRichTextBox";
            this.FailedMailRichTextBox.Size = new System.Drawing.Size(640, 112);
            this.FailedMailRichTextBox.TabIndex = 13;
            this.FailedMailRichTextBox.Text = "";
            // 
            // SuccessMailRichTextBox
            // 
            this.SuccessMailRichTextBox.Location = new System.Drawing.Point(7, 21);
            this.SuccessMailRichTextBox.Name = "SuccessMailRichTextBox";
            this.SuccessMailRichTextBox.Size = new System.Drawing.Size(640, 112);
            this.SuccessMailRichTextBox.TabIndex = 12;
            this.SuccessMailRichTextBox.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(4, 270);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Status Log";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Failed to Send";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Successfully Sent";
            // 
            // EmailAddressListRichTextBox
            // 
            this.EmailAddressListRichTextBox.Location = new System.Drawing.Point(19, 25);
            this.EmailAddressListRichTextBox.Name = "EmailAddressListRichTextBox";
            this.EmailAddressListRichTextBox.Size = new System.Drawing.Size(640, 189);
            this.EmailAddressListRichTextBox.TabIndex = 7;
            this.EmailAddressListRichTextBox.Text = "";
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(285, 219);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(109, 27);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // CancelButton1
            // 
            this.CancelButton1.Location = new System.Drawing.Point(550, 219);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(109, 27);
            this.CancelButton1.TabIndex = 9;
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.UseVisualStyleBackColor = true;
            this.CancelButton1.Click += new System.EventHandler(this.CancelButton1_Click);
            // 
            // SendMailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(679, 672);
            this.Controls.Add(this.CancelButton1);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.EmailAddressListRichTextBox);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.SendNowButton);
            this.Controls.Add(this.label1);
            this.Name = "SendMailForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SendMailForm";
            this.Load += new System.EventHandler(this.SendMailForm_Load);
            this.StatusPanel.ResumeLayout(false);
            this.StatusPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
