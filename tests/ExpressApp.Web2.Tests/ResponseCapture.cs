/*
 * Fakes an ASP.NET worker request so that code needing HttpContext.Current and a session can run
 * outside a server. The constructor installs a new context over this request with an in-process
 * session under a fresh id. Dispose sets HttpContext.Current back to null. Response headers and
 * body bytes are captured, while file sends, status and flushes are dropped. The request reads as
 * a GET of /Default.aspx from 127.0.0.1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;

namespace ExpressApp.Web2.Tests {
	// A request whose response headers and body are kept, made the current HTTP context.
	class ResponseCapture : HttpWorkerRequest, IDisposable {
		/// <summary>
		/// Case-insensitive keys, so the same header sent twice with different casing keeps only
		/// the last value.
		/// </summary>
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public readonly MemoryStream Body = new MemoryStream();
		// A request in a new session.
		public ResponseCapture() {
			HttpContext.Current = new HttpContext(this);
			// The session gets a 20-minute timeout, is marked new, uses cookies and is not
			// read-only.
			SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
		}
		public void Dispose() {
			HttpContext.Current = null;
		}
		public string Text {
			// The captured bytes are decoded as UTF-8 whatever charset the response declared.
			get { return Encoding.UTF8.GetString(Body.ToArray()); }
		}
		public override void SendKnownResponseHeader(int index, string value) {
			// Known headers arrive by index and are stored under their standard names.
			Headers[GetKnownResponseHeaderName(index)] = value;
		}
		public override void SendUnknownResponseHeader(string name, string value) {
			Headers[name] = value;
		}
		public override void SendResponseFromMemory(byte[] data, int length) {
			Body.Write(data, 0, length);
		}
		public override void SendResponseFromFile(string filename, long offset, long length) { }
		public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
		public override void SendStatus(int statusCode, string statusDescription) { }
		public override void FlushResponse(bool finalFlush) { }
		public override void EndOfRequest() { }
		public override string GetUriPath() { return "/Default.aspx"; }
		public override string GetQueryString() { return string.Empty; }
		public override string GetRawUrl() { return "/Default.aspx"; }
		public override string GetHttpVerbName() { return "GET"; }
		public override string GetHttpVersion() { return "HTTP/1.1"; }
		public override string GetRemoteAddress() { return "127.0.0.1"; }
		public override int GetRemotePort() { return 0; }
		public override string GetLocalAddress() { return "127.0.0.1"; }
		public override int GetLocalPort() { return 80; }
	}
}
