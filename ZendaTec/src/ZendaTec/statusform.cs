/*
 * Shows status messages in a rich text box; each AddLogEntry overload hands its text, optional
 * title and optional StatusError level to one shared LogText writer.
 */
using System;
using System.Windows.Forms;

namespace ZendaTec
{
    public partial class StatusForm : Form
    {

        LogText log = new LogText();
        
        public StatusForm()
        {
            InitializeComponent();
        }


        public void AddLogEntry(string LogEntry)
        {
            // Lets pending window messages run first, so the form can repaint and show earlier
            // entries while the caller keeps working on the UI thread.
            Application.DoEvents();
            log.ReverseScroll = false;
            log.AddToLog(this.StatusOutputRichTextBox, LogEntry);
        }

        public void AddLogEntry(string LogTitle, string LogEntry)
        {
            Application.DoEvents();
            log.ReverseScroll = false;
            log.AddToLog(this.StatusOutputRichTextBox, LogTitle, LogEntry);
        }

        public void AddLogEntry(string LogTitle, string LogEntry, LogText.StatusError ErrorLevel)
        {
            Application.DoEvents();
            log.ReverseScroll = false;
            log.AddToLog(this.StatusOutputRichTextBox, LogTitle, LogEntry, ErrorLevel);
        }

        public void AddLogEntry(string LogEntry, LogText.StatusError ErrorLevel)
        {
            Application.DoEvents();
            log.ReverseScroll = false;
            log.AddToLog(this.StatusOutputRichTextBox, LogEntry, ErrorLevel);
        }


        /// <summary>
        /// Hides instead of closing, so the same form instance can be shown again; the log is
        /// cleared first so the form reopens empty.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.StatusOutputRichTextBox.Clear();
            this.Hide();
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            this.StatusOutputRichTextBox.Clear();
        }
}
}
