// A stand-in for IIS: serves one ASP.NET site folder on 127.0.0.1 with an HttpListener, running the
// pages in the site's own ASP.NET application domain (System.Web.Hosting.ApplicationHost).
// Usage: WebHost.exe <site folder> [port]; the port defaults to the "Port" setting of WebHost.exe.config.
// WebHost.exe must sit in the site's bin folder, where the ASP.NET domain loads it from.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace WebHost {
	public static class Program {
		public static int Main(string[] args) {
			if(args.Length < 1) {
				Console.Error.WriteLine("Usage: WebHost.exe <site folder> [port]");
				return 1;
			}
			string site = Path.GetFullPath(args[0]);
			int port = Int32.Parse(args.Length > 1 ? args[1] : ConfigurationManager.AppSettings["Port"], CultureInfo.InvariantCulture);
			Server server = new Server(site, port);
			server.Start();
			Console.WriteLine("Serving {0} at {1}", site, server.Address);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
	public class Server {
		readonly string site;
		readonly HttpListener listener = new HttpListener();
		readonly object hostLock = new object();
		SiteHost host;
		public Server(string site, int port) {
			this.site = site;
			Address = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
			listener.Prefixes.Add(Address);
		}
		public string Address { get; private set; }
		public void Start() {
			listener.Start();
			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start();
		}
		public void Stop() {
			listener.Stop();
		}
		SiteHost GetHost(bool recreate) {
			lock(hostLock) {
				if(host == null || recreate)
					host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
				return host;
			}
		}
		void Listen() {
			while(listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				}
				catch(HttpListenerException) {
					return;
				}
				catch(ObjectDisposedException) {
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(context); });
			}
		}
		void Serve(HttpListenerContext context) {
			try {
				RequestData request = RequestData.FromListener(context.Request);
				ResponseData response;
				try {
					response = GetHost(false).Process(request);
				}
				catch(AppDomainUnloadedException) {
					response = GetHost(true).Process(request);
				}
				context.Response.StatusCode = response.Status;
				context.Response.StatusDescription = response.StatusDescription ?? "";
				for(int i = 0; i < response.HeaderNames.Count; i++) {
					string name = response.HeaderNames[i];
					string value = response.HeaderValues[i];
					if(String.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase))
						continue;
					if(String.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
						context.Response.ContentType = value;
					else if(String.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
						context.Response.RedirectLocation = value;
					else
						context.Response.AddHeader(name, value);
				}
				// The whole body is sent at once with its length; IIS can send a response in parts
				// as the page flushes it.
				context.Response.ContentLength64 = response.Body.Length;
				context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
			}
			catch(Exception e) {
				Console.Error.WriteLine(e);
				try {
					context.Response.StatusCode = 500;
				}
				catch(InvalidOperationException) {
				}
			}
			finally {
				try {
					context.Response.Close();
				}
				catch(Exception) {
				}
			}
		}
	}
}
