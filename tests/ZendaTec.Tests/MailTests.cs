/*
 * Drives the bulk mail form and the log helpers the way a user does. Each test fills
 * SendMailForm's SMTP settings from app settings, shows the form, and puts addresses in its
 * private list box. It then clicks private buttons that Field and Press find by reflection.
 * Results are read from the form's success, failure and status boxes and from the messages that
 * Hosts.MailTo finds by address. Each address carries a new Guid so mail from earlier runs does
 * not match. Cancel and Close clicks are queued with BeginInvoke, so they run while the send loop
 * lets events through.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ZendaTec.Tests
{
    public class MailTests
    {
        /// <summary>
        /// Reads a private instance field by name; with a wrong name GetField returns null and the
        /// call fails with NullReferenceException.
        /// </summary>
        static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// PerformClick raises the button's Click handler as a user click would.
        /// </summary>
        static void Press(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        static SendMailForm NewMailForm(string addresses)
        {
            SendMailForm form = new SendMailForm();
            form.SMTPHost = Hosts.Setting("SMTPHost");
            form.SMTPPort = Hosts.Setting("SMTPPort");
            form.SMTPUsername = "";
            form.SMTPPassword = "";
            form.SMTPFromAddress = "news@lorsarix.example";
            form.MessageSubject = "Spring news";
            form.MessageBody = "Hello from the shop.";
            // Show creates the window handle, which the BeginInvoke calls in the cancel and close
            // tests need.
            form.Show();
            Field<RichTextBox>(form, "EmailAddressListRichTextBox").Text = addresses;
            return form;
        }

        [Fact]
        public void BulkMailSendsOneMessageAnAddress()
        {
            string first = "ann." + Guid.NewGuid().ToString("N") + "@example.com";
            string second = "bob." + Guid.NewGuid().ToString("N") + "@example.com";
            // The middle line x@y gets no entry in either box; only the two real addresses appear
            // in the results.
            SendMailForm form = NewMailForm(first + "\nx@y\n" + second);

            Press(form, "SendNowButton");

            Assert.Equal(first + "\n" + second + "\n", Field<RichTextBox>(form, "SuccessMailRichTextBox").Text);
            Assert.Equal("", Field<RichTextBox>(form, "FailedMailRichTextBox").Text);
            Assert.EndsWith("Done sending.\n", Field<RichTextBox>(form, "StatusMailRichTextBox").Text);
            // After a finished run the send button reads Send Again.
            Assert.Equal("Send Again", Field<Button>(form, "SendNowButton").Text);
            foreach (string address in new[] { first, second })
            {
                // Each address gets exactly one message, with the subject and body set on the
                // form.
                string message = Assert.Single(Hosts.MailTo(address));
                Assert.Contains("Subject: Spring news", message);
                Assert.Contains("Hello from the shop.", message);
            }
            form.Close();
        }

        [Fact]
        public void UnparsableAddressIsListedAsFailed()
        {
            SendMailForm form = NewMailForm("not an address");

            Press(form, "SendNowButton");

            // Text that cannot be parsed as an address goes to the failed box, and Failed. follows
            // its Sending to line; the run still ends with Done sending.
            Assert.Equal("not an address\n", Field<RichTextBox>(form, "FailedMailRichTextBox").Text);
            Assert.Equal("", Field<RichTextBox>(form, "SuccessMailRichTextBox").Text);
            string log = Field<RichTextBox>(form, "StatusMailRichTextBox").Text;
            Assert.Contains("Sending to not an address\nFailed.\n", log);
            Assert.Contains("Done sending.", log);
            form.Close();
        }

        [Fact]
        public void CancelStopsBeforeTheNextSendAndResets()
        {
            string first = "cy." + Guid.NewGuid().ToString("N") + "@example.com";
            SendMailForm form = NewMailForm(first);
            // the click arrives while the send loop lets events run
            form.BeginInvoke(new Action(() => Press(form, "CancelButton1")));

            // The queued cancel is handled before the first message leaves: nothing arrives, and
            // the log shows canceled, then done.
            Press(form, "SendNowButton");

            string log = Field<RichTextBox>(form, "StatusMailRichTextBox").Text;
            Assert.Contains("Sending to " + first + "\nSending was canceled.\nDone sending.\n", log);
            Assert.Equal("", Field<RichTextBox>(form, "SuccessMailRichTextBox").Text);
            Assert.Empty(Hosts.MailTo(first));

            // A second click sends normally, so the cancel does not carry over into the next run.
            Press(form, "SendNowButton");
            Assert.Single(Hosts.MailTo(first));
            form.Close();
        }

        [Fact]
        public void CloseIsRefusedWhileARunSends()
        {
            string first = "di." + Guid.NewGuid().ToString("N") + "@example.com";
            string second = "ed." + Guid.NewGuid().ToString("N") + "@example.com";
            SendMailForm form = NewMailForm(first + "\n" + second);
            // Close arrives mid-run and is refused: the form is not disposed, the second address
            // still gets its mail, and the Close button is enabled again afterwards.
            form.BeginInvoke(new Action(() => Press(form, "CloseButton")));

            Press(form, "SendNowButton");

            Assert.False(form.IsDisposed);
            Assert.Single(Hosts.MailTo(second));
            Assert.True(Field<Button>(form, "CloseButton").Enabled);
            form.Close();
        }

        [Fact]
        public void StatusFormLogsClearsAndCloses()
        {
            StatusForm form = new StatusForm();
            form.Show();
            form.AddLogEntry("one");
            form.AddLogEntry("Loaded", "two");
            // With a prefix, an entry reads as prefix, space, text; the StatusError level leaves
            // the stored text unchanged.
            form.AddLogEntry("Warning", "three", LogText.StatusError.Warning);
            form.AddLogEntry("four", LogText.StatusError.Error);
            Assert.Equal("one\nLoaded two\nWarning three\nfour\n", form.StatusOutputRichTextBox.Text);

            Press(form, "ClearButton");
            Assert.Equal("", form.StatusOutputRichTextBox.Text);

            form.AddLogEntry("five");
            // Close hides the form instead of disposing it and also empties the log, as the empty
            // text after five shows.
            Press(form, "CloseButton");
            Assert.False(form.Visible);
            Assert.Equal("", form.StatusOutputRichTextBox.Text);
        }

        [Fact]
        public void ReverseScrollPutsTheNewestLineOnTop()
        {
            RichTextBox box = new RichTextBox();
            LogText log = new LogText();
            // With ReverseScroll on, each new entry goes above the older ones.
            log.ReverseScroll = true;
            log.AddToLog(box, "older");
            log.AddToLog(box, "newer", LogText.StatusError.HighLight);
            Assert.Equal("newer\nolder\n", box.Text);
        }

        [Fact]
        public void RegistrationMailsReachTheBuyerAndTheBcc()
        {
            string payer = "payer." + Guid.NewGuid().ToString("N") + "@example.com";
            string subscriber = "sub." + Guid.NewGuid().ToString("N") + "@example.com";
            AppRegistration registration = new AppRegistration();

            // The code mail's X-RcptTo header lists the buyer and a fixed admin copy, and its body
            // holds the code and the computer count, 3.
            registration.SendRegistrationCodeToUser("sales@lorsarix.example", "", "", Hosts.Setting("SMTPHost"), Hosts.Setting("SMTPPort"),
                payer, "Ann", "TXN-4711", 3);
            // The welcome mail gives the subscriber's address as the login, the password, and the
            // same admin address.
            registration.SendWelcomeLetterToSubscriber("sales@lorsarix.example", "", "", Hosts.Setting("SMTPHost"), Hosts.Setting("SMTPPort"),
                subscriber, "Bob", "s3cret99");

            string code = Assert.Single(Hosts.MailTo(payer));
            Assert.Contains("Your registration code is: TXN-4711", code);
            Assert.Contains("used on 3 computers.", code);
            Assert.Contains("X-RcptTo: " + payer + ", admin@lorsarix.example", code);
            string welcome = Assert.Single(Hosts.MailTo(subscriber));
            Assert.Contains("Your Login is: " + subscriber, welcome);
            Assert.Contains("Your Password is: s3cret99", welcome);
            Assert.Contains("admin@lorsarix.example", welcome);
        }
    }
}
