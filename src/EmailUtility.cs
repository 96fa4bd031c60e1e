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

            if (ValueUtility.IsNotEmptyOrNullString(attachmentPath))
            {
                // The attachment keeps the file open, and neither it nor the message is disposed
                // here.
                Attachment attachment = new Attachment(attachmentPath);
                emailMessage.Attachments.Add(attachment);
            }
            
            EmailUtility.Send(emailMessage, emailServer);
        }
        
        private static void Send(MailMessage emailMessage, string emailServer)
        {
            SmtpClient client = new SmtpClient(emailServer);           
            // The SMTP server is contacted with the process's own Windows credentials.
            client.UseDefaultCredentials = true;           
            client.Send(emailMessage);
        }

        public static bool IsValidEmailAddress(string emailAddress)
        {
            // Top-level domains are limited to 2 to 4 letters, so longer ones such as ".museum"
            // are rejected.
            Regex emailRegex = new Regex(@"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$");
            // This throws on a null address. A list of addresses separated by commas or semicolons
            // is accepted, and empty entries are skipped, so an all-blank input returns true.
            var emails = emailAddress.Trim().Split(new char[] { ',', ';' });

            return emails.Where(e => !string.IsNullOrWhiteSpace(e)).All(e => emailRegex.IsMatch(e.Trim()));
        }
    }
}
