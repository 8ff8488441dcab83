// A stand-in for IIS: the part of the web host that lives in the site's ASP.NET application domain
// and hands each request, copied out of the HttpListener, to the ASP.NET runtime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost {
	[Serializable]
	public class RequestData {
		public string Verb;
		public string Path;
		public string Query;
		public string RawUrl;
		public string Protocol;
		public string RemoteAddress;
		public int RemotePort;
		public int LocalPort;
		public List<string> HeaderNames = new List<string>();
		public List<string> HeaderValues = new List<string>();
		public byte[] Body;
		public static RequestData FromListener(HttpListenerRequest request) {
			RequestData data = new RequestData();
			data.Verb = request.HttpMethod;
			data.RawUrl = request.RawUrl;
			int question = data.RawUrl.IndexOf('?');
			data.Path = Uri.UnescapeDataString(question < 0 ? data.RawUrl : data.RawUrl.Substring(0, question));
			data.Query = question < 0 ? "" : data.RawUrl.Substring(question + 1);
			data.Protocol = "HTTP/" + request.ProtocolVersion.ToString(2);
			data.RemoteAddress = request.RemoteEndPoint.Address.ToString();
			data.RemotePort = request.RemoteEndPoint.Port;
			data.LocalPort = request.LocalEndPoint.Port;
			foreach(string name in request.Headers.AllKeys) {
				data.HeaderNames.Add(name);
				data.HeaderValues.Add(request.Headers[name]);
			}
			MemoryStream body = new MemoryStream();
			if(request.HasEntityBody)
				request.InputStream.CopyTo(body);
			data.Body = body.ToArray();
			return data;
		}
	}
	[Serializable]
	public class ResponseData {
		public int Status = 200;
		public string StatusDescription;
		public List<string> HeaderNames = new List<string>();
		public List<string> HeaderValues = new List<string>();
		public byte[] Body;
	}
	public class SiteHost : MarshalByRefObject {
		public override object InitializeLifetimeService() {
			return null;
		}
		public ResponseData Process(RequestData request) {
			WorkerRequest worker = new WorkerRequest(request);
			HttpRuntime.ProcessRequest(worker);
			worker.WaitForEnd();
			return worker.Response;
		}
	}
	class WorkerRequest : SimpleWorkerRequest {
		readonly RequestData request;
		readonly ResponseData response = new ResponseData();
		readonly MemoryStream output = new MemoryStream();
		readonly ManualResetEvent ended = new ManualResetEvent(false);
		public WorkerRequest(RequestData request)
			: base(request.Path.TrimStart('/'), request.Query, null) {
			this.request = request;
		}
		public ResponseData Response {
			get {
				response.Body = output.ToArray();
				return response;
			}
		}
		public void WaitForEnd() {
			ended.WaitOne();
		}
		string FindHeader(string name) {
			for(int i = 0; i < request.HeaderNames.Count; i++)
				if(String.Equals(request.HeaderNames[i], name, StringComparison.OrdinalIgnoreCase))
					return request.HeaderValues[i];
			return null;
		}
		public override string GetHttpVerbName() { return request.Verb; }
		// HTTP/1.0 to the page: the host sends each response whole, so the page must not frame an
		// unbuffered response in chunks.
		public override string GetHttpVersion() { return "HTTP/1.0"; }
		public override string GetUriPath() { return request.Path; }
		public override string GetQueryString() { return request.Query; }
		public override string GetRawUrl() { return request.RawUrl; }
		public override string GetRemoteAddress() { return request.RemoteAddress; }
		public override int GetRemotePort() { return request.RemotePort; }
		public override string GetLocalAddress() { return "127.0.0.1"; }
		public override int GetLocalPort() { return request.LocalPort; }
		public override string GetServerName() { return "127.0.0.1"; }
		/// <summary>
		/// The file path ends at the first slash after the last dot, found from the text alone
		/// rather than from which files exist, as IIS would decide it. For example,
		/// "/app/page.aspx/more" gives "/app/page.aspx" with path info "/more", and a path with no
		/// dot has no path info.
		/// </summary>
		public override string GetFilePath() {
			string path = request.Path;
			int dot = path.LastIndexOf('.');
			if(dot >= 0) {
				int slash = path.IndexOf('/', dot);
				if(slash >= 0)
					return path.Substring(0, slash);
			}
			return path;
		}
		public override string GetPathInfo() {
			return request.Path.Substring(GetFilePath().Length);
		}
		public override string GetFilePathTranslated() {
			return MapPath(GetFilePath());
		}
		public override string MapPath(string path) {
			string relative = path.StartsWith("/", StringComparison.Ordinal) ? path.Substring(1) : path;
			return Path.Combine(HttpRuntime.AppDomainAppPath, relative.Replace('/', Path.DirectorySeparatorChar));
		}
		public override string GetKnownRequestHeader(int index) {
			return FindHeader(GetKnownRequestHeaderName(index));
		}
		public override string GetUnknownRequestHeader(string name) {
			return FindHeader(name);
		}
		public override string[][] GetUnknownRequestHeaders() {
			List<string[]> headers = new List<string[]>();
			for(int i = 0; i < request.HeaderNames.Count; i++)
				if(GetKnownRequestHeaderIndex(request.HeaderNames[i]) < 0)
					headers.Add(new string[] { request.HeaderNames[i], request.HeaderValues[i] });
			return headers.ToArray();
		}
		public override byte[] GetPreloadedEntityBody() { return request.Body; }
		public override int GetPreloadedEntityBodyLength() { return request.Body.Length; }
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }
		public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
		public override void SendStatus(int statusCode, string statusDescription) {
			response.Status = statusCode;
			response.StatusDescription = statusDescription;
		}
		public override void SendKnownResponseHeader(int index, string value) {
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}
		public override void SendUnknownResponseHeader(string name, string value) {
			response.HeaderNames.Add(name);
			response.HeaderValues.Add(value);
		}
		// Output after the final flush (a page that ended its response early goes on rendering) is
		// not sent, as IIS sends none.
		bool completed;
		public override void SendResponseFromMemory(byte[] data, int length) {
			if(!completed)
				output.Write(data, 0, length);
		}
		public override void SendResponseFromFile(string filename, long offset, long length) {
			using(FileStream stream = File.OpenRead(filename)) {
				if(length < 0)
					length = stream.Length - offset;
				stream.Seek(offset, SeekOrigin.Begin);
				byte[] buffer = new byte[length];
				int read = stream.Read(buffer, 0, buffer.Length);
				output.Write(buffer, 0, read);
			}
		}
		/// <summary>
		/// Output from a file handle throws NotSupportedException in this host, where IIS sends the
		/// file's bytes.
		/// </summary>
		public override void SendResponseFromFile(IntPtr handle, long offset, long length) {
			throw new NotSupportedException();
		}
		public override void FlushResponse(bool finalFlush) {
			if(finalFlush)
				completed = true;
		}
		public override void EndOfRequest() {
			ended.Set();
		}
	}
}
