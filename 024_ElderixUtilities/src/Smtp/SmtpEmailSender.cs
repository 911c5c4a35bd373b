/*
 * Builds one MailMessage from the recipient list, subject, body and attachment paths, then sends
 * it through an SmtpClient made for the given server and port. Both the message and the client are
 * disposed when the call ends, and the message's attachments are disposed with it.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace Elderix.Utilities.Smtp
{
    /// <summary>
    /// Sends an e-mail through an SMTP server.
    /// </summary>
    public static class SmtpEmailSender
    {
        /// <summary>
        /// Sends one message to all recipients, with the files as attachments. Credentials are
        /// used only when useAuthentication is set; the domain goes with them when it is given.
        /// </summary>
        public static void SendEmail(IEnumerable<EmailElement> emails, string subject, string body, bool isBodyHtml, IEnumerable<string> attachments,
            string fromEmail, bool useAuthentication, bool useSsl, string server, int port, string domain, string username, string password)
        {
            using (var message = new MailMessage())
            {
                message.From = new MailAddress(fromEmail);
                foreach (EmailElement email in emails)
                {
                    // Any type other than Cc or Bcc goes to To, so every element is added to one
                    // of the three lists.
                    switch (email.Type)
                    {
                        case EmailType.Cc:
                            message.CC.Add(email.Address);
                            break;
                        case EmailType.Bcc:
                            message.Bcc.Add(email.Address);
                            break;
                        default:
                            message.To.Add(email.Address);
                            break;
                    }
                }

                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = isBodyHtml;
                // A null attachments list counts as no attachments.
                foreach (string attachment in attachments ?? new string[0])
                {
                    message.Attachments.Add(new Attachment(attachment));
                }

                using (var client = new SmtpClient(server, port))
                {
                    client.EnableSsl = useSsl;
                    // Without authentication no credentials are set on the client. An empty or
                    // null domain uses the two-argument NetworkCredential, and any other domain is
                    // passed along as the third argument.
                    if (useAuthentication)
                    {
                        client.Credentials = string.IsNullOrEmpty(domain)
                            ? new NetworkCredential(username, password)
                            : new NetworkCredential(username, password, domain);
                    }

                    // Server and network errors come out of this call as exceptions, and nothing
                    // is retried.
                    client.Send(message);
                }
            }
        }
    }
}
