/*
 * Hosts the example web application in-process and gives a small browser to drive it. WebSite
 * finds a free loopback port by briefly binding a TcpListener to port 0, then starts
 * WebHost.Server on that port over the given folder. Browser wraps HttpClient with a
 * CookieContainer. After each request it records the response, the path it ended at and the body,
 * and throws when the status is not a success. PostBack rebuilds the current page's form from its
 * HTML and posts it to the current Url, so a Get must come first.
 */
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
		/// <summary>
		/// The examples/WebApp folder is found five directory levels above the test assembly's
		/// folder.
		/// </summary>
		public static readonly string ExampleFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebSite).Assembly.Location), "..", "..", "..", "..", "..", "examples", "WebApp"));
		public WebSite() : this(ExampleFolder) {
		}
		internal WebSite(string folder) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			// Port 0 lets the system pick a free port. The port is read and the listener stopped
			// so the server can bind it.
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new WebHost.Server(folder, port);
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
		// The last response's content headers (type, disposition).
		public string ContentHeader(string name) {
			System.Collections.Generic.IEnumerable<string> values;
			// Only content headers are searched. Several values are joined with commas, and an
			// absent header gives null.
			return Response.Content.Headers.TryGetValues(name, out values) ? string.Join(",", values) : null;
		}
		public HttpResponseMessage Response { get; private set; }
		void Read(HttpResponseMessage response) {
			Response = response;
			// The request message of the final response carries the URI after redirects, so Url is
			// for example /Logon.aspx when a page redirected there.
			Url = response.RequestMessage.RequestUri.PathAndQuery;
			// The body is read before the status check, so a failing response's text appears in
			// the exception message.
			Html = response.Content.ReadAsStringAsync().Result;
			if(!response.IsSuccessStatusCode) {
				throw new InvalidOperationException(response.StatusCode + ": " + Html);
			}
		}
		public string Get(string page) {
			// The page is appended to the address as is, so pages are given without a leading
			// slash, e.g. "Default.aspx?ViewID=…". PostBack trims Url's slash for the same reason.
			Read(client.GetAsync(address + page).Result);
			return Html;
		}
		// Posts the current page back: target is the control raising the event, fields the inputs typed.
		public string PostBack(string target, params string[] fields) {
			return PostBack(target, "", fields);
		}
		public string PostBack(string target, string argument, string[] fields) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Only inputs whose type attribute comes first and is hidden, text or password are
			// collected. An input with no value attribute is posted with an empty value, because
			// the failed match's group is empty.
			foreach(Match input in Regex.Matches(Html, "<input type=\"(hidden|text|password)\" ([^>]*)>")) {
				Match name = Regex.Match(input.Groups[2].Value, "name=\"([^\"]*)\"");
				Match value = Regex.Match(input.Groups[2].Value, "value=\"([^\"]*)\"");
				if(name.Success) {
					data[WebUtility.HtmlDecode(name.Groups[1].Value)] = WebUtility.HtmlDecode(value.Groups[1].Value);
				}
			}
			// A select is posted only when an option carries selected="selected" right before its
			// value; other selects are left out of the form.
			foreach(Match select in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline)) {
				Match selected = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if(selected.Success) {
					data[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(selected.Groups[1].Value);
				}
			}
			// The event target and argument are set after scraping, so they override any values of
			// those hidden inputs.
			data["__EVENTTARGET"] = target;
			data["__EVENTARGUMENT"] = argument;
			// A field is named by the end of its name (inside naming containers, as "Tabs$Rank_Edit").
			for(int i = 0; i < fields.Length; i += 2) {
				// Example: "Rank_Edit" matches name="Tabs$Rank_Edit" or name="Rank_Edit" but not
				// "XRank_Edit", and the first match in the page wins. A name with no match, such
				// as "__CALLBACKID", is posted as given. Fields come in name/value pairs, and an
				// odd count throws at fields[i + 1].
				Match named = Regex.Match(Html, "name=\"((?:[^\"]*\\$)?" + Regex.Escape(fields[i]) + ")\"");
				data[named.Success ? WebUtility.HtmlDecode(named.Groups[1].Value) : fields[i]] = fields[i + 1];
			}
			// The post goes to the current path with its query string, so the view ID of the page
			// stays in the URL.
			Read(client.PostAsync(address + Url.TrimStart('/'), new FormUrlEncodedContent(data)).Result);
			return Html;
		}
		public void Dispose() {
			client.Dispose();
		}
	}
}
