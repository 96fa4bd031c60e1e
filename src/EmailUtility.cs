using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Linq;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    [DebuggerNonUserCode]    
    public static class EmailUtility
    {        
        /// <summary>
        /// Sends mail message with an optional attachment.
        /// </summary>
        /// <param name="fromAddress"></param>
        /// <param name="toAddress"></param>
        /// <param name="subject"></param>
        /// <param name="message"></param>
        /// <param name="emailServer"></param>
        /// <param name="attachmentPath"></param>
        public static void SendEmail(string fromAddress, string toAddress, string subject, string message, string emailServer, string attachmentPath)
        {                
            ValueUtility.AssertNotEmptyOrNullString("Email 'From'", fromAddress);
            ValueUtility.AssertNotEmptyOrNullString("Email 'To'", toAddress);
            ValueUtility.AssertNotEmptyOrNullString("Email 'Subject'", subject);
            ValueUtility.AssertNotEmptyOrNullString("Email Server", emailServer);
            
            // This line can never run, since a null subject has already been rejected by the
            // assertion above.
            if (subject == null)
                subject = "Automatic email notification";

            MailMessage emailMessage = new MailMessage();
            MailAddress from = new MailAddress(fromAddress);
            MailAddress to = new MailAddress(toAddress);
            emailMessage.From = from;
            emailMessage.To.Add(to);           
            emailMessage.Subject = subject;
            emailMessage.Body = message;

            Attachment attachment = null;
            if (ValueUtility.IsNotEmptyOrNullString(attachmentPath))
            {
                // The attachment keeps the file open until it is disposed below.
                attachment = new Attachment(attachmentPath);
                emailMessage.Attachments.Add(attachment);
            }
            
            using (emailMessage)
            using (attachment)
            {
                EmailUtility.Send(emailMessage, emailServer);
            }
        }
        
        private static void Send(MailMessage emailMessage, string emailServer)
        {
            using (SmtpClient client = new SmtpClient(emailServer))
            {
                // The SMTP server is contacted with the process's own Windows credentials.
                client.UseDefaultCredentials = true;
                client.Send(emailMessage);
            }
        }

        public static bool IsValidEmailAddress(string emailAddress)
        {
            // Top-level domains have at least 2 letters, such as ".uk" or ".museum".
            Regex emailRegex = new Regex(@"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$");
            // This throws on a null address. A list of addresses separated by commas or semicolons
            // is accepted, and empty entries are skipped, but an all-blank input returns false.
            var emails = emailAddress.Trim().Split(new char[] { ',', ';' }).Where(e => !string.IsNullOrWhiteSpace(e));

            return emails.Any() && emails.All(e => emailRegex.IsMatch(e.Trim()));
        }
    }
}
