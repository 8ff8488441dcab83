/*
 * Builds an error report's subject and body from templates, passes the report through four events
 * in order, then mails it to MailTo. ErrorInfoFormatText handlers may replace the error text.
 * Handlers of the next three events may set Handled to stop the rest. CustomSendErrorNotification
 * runs before any mail object exists, CustomizeErrorHandlingSmtp runs once the client and message
 * exist, and CustomSendMailMessage runs just before sending.
 */
using System;
using System.Net.Mail;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// Mails an error report. The SMTP server and the sender come from the configuration's
	/// system.net/mailSettings, as SmtpClient and MailMessage read them; handlers of the events
	/// may change the text, the client and the message, or send the report themselves.
	/// </summary>
	public abstract class SendMailErrorHandlerBase {
		private string subjectTemplate = "\"{ApplicationName}\" error";
		private string bodyTemplate = "{ExceptionMessage}";
		public event EventHandler<ErrorInfoFormatTextEventArgs> ErrorInfoFormatText;
		public event EventHandler<CustomSendErrorNotificationEventArgs> CustomSendErrorNotification;
		public event EventHandler<CustomizeErrorHandlingSmtpEventArgs> CustomizeErrorHandlingSmtp;
		public event EventHandler<CustomSendMailMessageEventArgs> CustomSendMailMessage;
		public abstract string ApplicationName { get; }
		// The address the report goes to.
		public abstract string MailTo { get; }
		// {ApplicationName} and {ExceptionMessage} stand for the values of the error.
		public string SubjectTemplate {
			get { return subjectTemplate; }
			set { subjectTemplate = value; }
		}
		public string BodyTemplate {
			get { return bodyTemplate; }
			set { bodyTemplate = value; }
		}
		/// <summary>
		/// Each {Name} is replaced by the value of the ErrorInfoFormattingObject property of that
		/// name. A null value becomes an empty string. A placeholder with no matching property,
		/// such as {Other}, stays as written.
		/// </summary>
		static string Format(string template, ErrorInfoFormattingObject info) {
			return Regex.Replace(template, @"\{(\w+)\}", delegate(Match match) {
				PropertyInfo property = typeof(ErrorInfoFormattingObject).GetProperty(match.Groups[1].Value);
				return property != null ? Convert.ToString(property.GetValue(info, null)) : match.Value;
			});
		}
		public void SendNotification(Exception exception, string errorId, string errorDetails) {
			// The error text starts as the exception's message. Whatever text the handlers leave
			// in formatArgs feeds the templates and every later event.
			ErrorInfoFormatTextEventArgs formatArgs = new ErrorInfoFormatTextEventArgs(exception, exception.Message);
			if(ErrorInfoFormatText != null) {
				ErrorInfoFormatText(this, formatArgs);
			}
			ErrorInfoFormattingObject info = new ErrorInfoFormattingObject(ApplicationName, formatArgs.Text);
			// The body is the formatted body template, a line break, then the full error details.
			CustomSendErrorNotificationEventArgs notificationArgs = new CustomSendErrorNotificationEventArgs(errorId, formatArgs.Text, errorDetails, Format(subjectTemplate, info), Format(bodyTemplate, info) + Environment.NewLine + errorDetails, exception);
			if(CustomSendErrorNotification != null) {
				CustomSendErrorNotification(this, notificationArgs);
			}
			// A handler that sent the report itself stops here, before any SMTP client or message
			// is created.
			if(notificationArgs.Handled) {
				return;
			}
			// Both objects are disposed when the method leaves, including on the early returns
			// below.
			using(SmtpClient smtp = new SmtpClient())
			using(MailMessage message = new MailMessage()) {
				message.To.Add(MailTo);
				// Subject and body are read back from the event arguments after the
				// CustomSendErrorNotification handlers have run.
				message.Subject = notificationArgs.MessageSubject;
				message.Body = notificationArgs.MessageBody;
				CustomizeErrorHandlingSmtpEventArgs smtpArgs = new CustomizeErrorHandlingSmtpEventArgs(smtp, message, errorId, errorDetails, formatArgs.Text);
				if(CustomizeErrorHandlingSmtp != null) {
					CustomizeErrorHandlingSmtp(this, smtpArgs);
				}
				if(smtpArgs.Handled) {
					return;
				}
				CustomSendMailMessageEventArgs sendArgs = new CustomSendMailMessageEventArgs(notificationArgs, smtp, message);
				if(CustomSendMailMessage != null) {
					CustomSendMailMessage(this, sendArgs);
				}
				if(!sendArgs.Handled) {
					// Send throws if the SMTP send fails. Nothing here catches it, so the
					// exception reaches the caller of SendNotification.
					smtp.Send(message);
				}
			}
		}
	}
}
