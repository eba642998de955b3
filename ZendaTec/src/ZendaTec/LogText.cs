/*
 * Writes log lines into whichever RichTextBox the caller passes on each call, so one instance can
 * feed several boxes. The title overloads join the title and the entry with one space. Every
 * overload ends in the (box, entry, level) overload, which picks the colour and inserts the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZendaTec
{
    /// <summary>
    /// Writes one line a call into a RichTextBox, coloured by its StatusError level.
    /// </summary>
    public class LogText
    {
        public enum StatusError { HighLight, Message, Warning, Error }

        /// <summary>
        /// True puts the newest line on top; false appends it and scrolls it into view.
        /// </summary>
        private bool reverse_scroll = false;
        public bool ReverseScroll
        {
            get { return reverse_scroll; }
            set { reverse_scroll = value; }
        }

        public void AddToLog(RichTextBox LogBox, string LogEntry)
        {
            AddToLog(LogBox, LogEntry, StatusError.Message);
        }

        public void AddToLog(RichTextBox LogBox, string LogTitle, string LogEntry)
        {
            AddToLog(LogBox, LogTitle + " " + LogEntry, StatusError.Message);
        }

        public void AddToLog(RichTextBox LogBox, string LogTitle, string LogEntry, StatusError ErrorLevel)
        {
            AddToLog(LogBox, LogTitle + " " + LogEntry, ErrorLevel);
        }

        public void AddToLog(RichTextBox LogBox, string LogEntry, StatusError ErrorLevel)
        {
            // Message, and any value outside the four named levels, stays black.
            Color LineColor = Color.Black;
            switch (ErrorLevel)
            {
                case StatusError.HighLight:
                    LineColor = Color.Blue;
                    break;
                case StatusError.Warning:
                    LineColor = Color.DarkOrange;
                    break;
                case StatusError.Error:
                    LineColor = Color.Red;
                    break;
            }

            // An empty selection at 0 puts the new line above all earlier ones, and one at
            // TextLength puts it below them. Inserting there keeps the colours of lines already
            // written.
            LogBox.SelectionStart = reverse_scroll ? 0 : LogBox.TextLength;
            LogBox.SelectionLength = 0;
            LogBox.SelectionColor = LineColor;
            // Assigning SelectedText inserts the text in SelectionColor, and the newline ends each
            // entry.
            LogBox.SelectedText = LogEntry + "\n";

            if (!reverse_scroll)
                LogBox.ScrollToCaret();
        }
    }
}
