/*
 * Defines the data objects passed to error-notification and mail-sending event handlers, carrying
 * the error id, text, details, message subject and body, the exception, and the SMTP client and
 * mail message. Every value is fixed by the constructor and exposed read-only, except
 * ErrorInfoFormatTextEventArgs.Text, which a handler may overwrite. CustomSendMailMessageEventArgs
 * is built from an existing CustomSendErrorNotificationEventArgs and adds the SmtpClient and
 * MailMessage to the copied values. The classes that derive from HandledEventArgs also carry its
 * Handled flag.
 */
using System;
using System.Net.Mail;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// Holds the application name and exception message given at construction; neither can be
	/// changed afterwards.
	/// </summary>
	public class ErrorInfoFormattingObject {
		private string applicationName;
		private string exceptionMessage;
		public ErrorInfoFormattingObject(string applicationName, string exceptionMessage) {
			this.applicationName = applicationName;
			this.exceptionMessage = exceptionMessage;
		}
		public string ApplicationName {
			get { return applicationName; }
		}
		public string ExceptionMessage {
			get { return exceptionMessage; }
		}
	}
	/// <summary>
	/// The HandledEventArgs base is created with its parameterless constructor, so Handled starts
	/// as false.
	/// </summary>
	public class CustomSendErrorNotificationEventArgs : HandledEventArgs {
		private string messageSubject;
		private string messageBody;
		private string errorId;
		private string errorText;
		private string errorDetails;
		private Exception exception;
		public CustomSendErrorNotificationEventArgs(string errorId, string errorText, string errorDetails, string messageSubject, string messageBody, Exception exception) {
			this.errorId = errorId;
			this.errorText = errorText;
			this.errorDetails = errorDetails;
			this.messageSubject = messageSubject;
			this.messageBody = messageBody;
			this.exception = exception;
		}
		public string MessageSubject {
			get { return messageSubject; }
		}
		public string MessageBody {
			get { return messageBody; }
		}
		public string ErrorId {
			get { return errorId; }
		}
		public string ErrorText {
			get { return errorText; }
		}
		public string ErrorDetails{
			get{return errorDetails;}
		}
		public Exception Exception {
			get { return exception; }
		}
	}
	public class CustomSendMailMessageEventArgs : CustomSendErrorNotificationEventArgs {
		private SmtpClient smtp;
		private MailMessage mailMessage;
		/// <summary>
		/// baseArgs is dereferenced for all six values, so it must not be null. Its Handled flag is
		/// not copied, so the new instance starts with Handled false even if baseArgs was already
		/// handled.
		/// </summary>
		public CustomSendMailMessageEventArgs(CustomSendErrorNotificationEventArgs baseArgs, SmtpClient smtp, MailMessage mailMessage) : base(baseArgs.ErrorId, baseArgs.ErrorText, baseArgs.ErrorDetails, baseArgs.MessageSubject, baseArgs.MessageBody, baseArgs.Exception) {
			this.smtp = smtp;
			this.mailMessage = mailMessage;
		}
		public SmtpClient Smtp {
			get { return smtp; }
		}
		public MailMessage MailMessage {
			get { return mailMessage; }
		}
	}
	/// <summary>
	/// Bundles the SMTP client and message with the error id, details and message text; all are
	/// read-only after construction.
	/// </summary>
	public class CustomizeErrorHandlingSmtpEventArgs : HandledEventArgs {
		private SmtpClient smtp;
		private MailMessage message;
		private string errorId;
		private string details;
		private string errorMessage;
		public CustomizeErrorHandlingSmtpEventArgs(SmtpClient smtp, MailMessage message, string errorId, string details, string errorMessage) {
			this.smtp = smtp;
			this.message = message;
			this.errorId = errorId;
			this.details = details;
			this.errorMessage = errorMessage;
		}
		public SmtpClient SmtpClient {
			get { return smtp; }
		}
		public MailMessage Message {
			get { return message; }
		}
		public string ErrorId {
			get { return errorId; }
		}
		public string Details {
			get { return details; }
		}
		public string ErrorMessage {
			get { return errorMessage; }
		}
	}
	/// <summary>
	/// The exception stays fixed, while Text starts from the constructor argument and can be
	/// replaced.
	/// </summary>
	public class ErrorInfoFormatTextEventArgs : EventArgs {
		private string text;
		private Exception exception;
		public ErrorInfoFormatTextEventArgs(Exception exception, string text) {
			this.exception = exception;
			this.text = text;
		}
		public string Text {
			get { return text; }
			// Setting this replaces the text held by this instance; the new value is what Text
			// returns from then on.
			set { text = value; }
		}
		public Exception Exception {
			get { return exception; }
		}
	}
}
