using System;
using System.Net.Mail;

namespace ZendaTec
{
    /// <summary>
    /// Sends one plain-text message a call through the SMTP server set in the public fields. A
    /// failure is thrown to the caller.
    /// </summary>
    public class MailSystem
    {
        public string SMTPHost;
        public string SMTPUsername;
        public string SMTPPort;
        public string SMTPPassword;
        public string SMTPFromAddress;

        public void SendMailMessage(string Subject, string Body, string ToAddress)
        {
            using (SmtpClient client = new SmtpClient())
            using (MailMessage msg = new MailMessage())
            {
                client.Host = SMTPHost;
                client.Port = Convert.ToInt32(SMTPPort);
                client.Credentials = new System.Net.NetworkCredential(SMTPUsername, SMTPPassword);
                msg.From = new MailAddress(SMTPFromAddress);
                msg.To.Add(new MailAddress(ToAddress));
                msg.Subject = Subject;
                msg.IsBodyHtml = false;
                msg.Body = Body;
                client.Send(msg);
            }
        }
    }
}
