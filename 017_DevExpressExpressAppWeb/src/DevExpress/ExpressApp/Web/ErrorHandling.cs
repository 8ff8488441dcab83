using System;
using System.Web;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// Keeps an exception raised while a page is processed, for the page to show in its error
	/// area instead of failing the request, and mails it through the handler the application sets.
	/// </summary>
	public static class ErrorHandling {
		const string PageErrorKey = "XafPageError";
		public static SendMailErrorHandlerBase SendMailErrorHandler { get; set; }
		public static void SetPageError(Exception exception) {
			HttpContext context = HttpContext.Current;
			DevExpress.Persistent.Base.Tracing.Tracer.LogError(exception);
			if(context == null) {
				throw exception;
			}
			context.Items[PageErrorKey] = exception;
			if(SendMailErrorHandler != null) {
				SendMailErrorHandler.SendNotification(exception, Guid.NewGuid().ToString(), exception.ToString());
			}
		}
		public static Exception GetPageError() {
			HttpContext context = HttpContext.Current;
			return context == null ? null : context.Items[PageErrorKey] as Exception;
		}
	}
}
