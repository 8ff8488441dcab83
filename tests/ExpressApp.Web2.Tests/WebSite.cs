using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace ExpressApp.Web2.Tests {
	// The example site served by the web host on a free port of 127.0.0.1, once for all tests.
	public class WebSite : IDisposable {
		readonly WebHost.Server server;
		public WebSite() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new WebHost.Server(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "examples", "WebApp")), port);
			server.Start();
		}
		public string Address {
			get { return server.Address; }
		}
		public void Dispose() {
			server.Stop();
		}
	}
	// One browser session: cookies kept, redirects followed, posts back with the page's view state.
	public class Browser : IDisposable {
		readonly string address;
		readonly HttpClient client;
		public Browser(WebSite site) {
			address = site.Address;
			Cookies = new CookieContainer();
			client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
		}
		public CookieContainer Cookies { get; private set; }
		public string Url { get; private set; }
		public string Html { get; private set; }
		void Read(HttpResponseMessage response) {
			Url = response.RequestMessage.RequestUri.AbsolutePath;
			Html = response.Content.ReadAsStringAsync().Result;
			if(!response.IsSuccessStatusCode) {
				throw new InvalidOperationException(response.StatusCode + ": " + Html);
			}
		}
		public string Get(string page) {
			Read(client.GetAsync(address + page).Result);
			return Html;
		}
		// Posts the current page back: target is the control raising the event, fields the inputs typed.
		public string PostBack(string target, params string[] fields) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			foreach(Match input in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")) {
				data[input.Groups[1].Value] = WebUtility.HtmlDecode(input.Groups[2].Value);
			}
			data["__EVENTTARGET"] = target;
			for(int i = 0; i < fields.Length; i += 2) {
				data[fields[i]] = fields[i + 1];
			}
			Read(client.PostAsync(address + Url.TrimStart('/'), new FormUrlEncodedContent(data)).Result);
			return Html;
		}
		public void Dispose() {
			client.Dispose();
		}
	}
}
