/*
 * Sends plain or HTML mail through an SmtpClient built with its defaults, so the server settings
 * come from the application's configuration.
 */
using System.Net.Mail;
namespace VelroRio.Web
{
	public class MailUtil
	{
		public static void Send(string toEmail, string fromEmail, string subject, string body)
		{
			Send(toEmail, fromEmail, subject, body, false);
		}

		public static void SendHtml(string toEmail, string fromEmail, string subject, string body)
		{
			Send(toEmail, fromEmail, subject, body, true);
		}
		
		public static void Send(string toEmail, string fromEmail, string subject, string body, bool isBodyHtml)
		{
			MailMessage message = new MailMessage(PreparereEmails(fromEmail), PreparereEmails(toEmail));

			message.Subject = subject;
			message.IsBodyHtml = isBodyHtml;
			message.Body = body;

			Send(message);
			message.Dispose();
		}

		public static void Send(MailMessage message)
		{
			using (SmtpClient client = new SmtpClient())
				client.Send(message);
		}
		
		public static string PreparereEmails(string emails)
		{
			// MailMessage takes comma-separated address lists, so "a;b" becomes "a,b"; the sender
			// goes through the same step.
			return emails.Replace(";", ",");	
		}
	}
}
