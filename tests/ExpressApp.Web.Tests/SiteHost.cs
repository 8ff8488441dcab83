using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace ExpressApp.Web.Tests {
	// Starts the web host on the example site at a free port of 127.0.0.1 for the tests.
	public sealed class SiteHost : IDisposable {
		readonly Process process;
		public SiteHost() {
			string dir = Path.GetDirectoryName(typeof(SiteHost).Assembly.Location);
			while(!File.Exists(Path.Combine(dir, "examples", "WebApp", "Default.aspx")))
				dir = Path.GetDirectoryName(dir);
			string site = Path.Combine(dir, "examples", "WebApp");
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Address = "http://127.0.0.1:" + port + "/";
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(site, "bin", "WebHost.exe") + "\" \"" + site + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			// A temp folder of its own: ASP.NET compiles the site under the temp folder, keyed by the site's path,
			// and another test run may serve the same site at the same time.
			string temp = Path.Combine(Path.GetTempPath(), "webhost-" + port);
			Directory.CreateDirectory(temp);
			start.EnvironmentVariables["TMPDIR"] = temp;
			process = Process.Start(start);
			for(int i = 0; i < 120; i++) {
				try {
					new Client(Address).Get("Default.aspx");
					return;
				}
				catch(AggregateException) {
					Thread.Sleep(500);
				}
			}
		}
		public string Address { get; private set; }
		public void Dispose() {
			if(!process.HasExited)
				process.Kill();
			process.Dispose();
		}
	}
	// A browser session without scripts: keeps cookies and the last page, and posts the page's
	// form back the way __doPostBack does.
	public sealed class Client {
		readonly HttpClient http;
		string url;
		public Client(string address) {
			http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
		}
		Client(HttpClient http) {
			this.http = http;
		}
		// Another window of the same browser session (a popup), keeping this one's page.
		public Client OpenWindow() {
			return new Client(http);
		}
		public string Html { get; private set; }
		public string Text {
			get {
				string text = Regex.Replace(Html, "<script.*?</script>", "", RegexOptions.Singleline);
				return WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, "<[^>]+>", " "), @"\s+", " "));
			}
		}
		string Send(HttpRequestMessage request) {
			HttpResponseMessage response = http.SendAsync(request).Result;
			Html = response.Content.ReadAsStringAsync().Result;
			if(!response.IsSuccessStatusCode)
				throw new HttpRequestException((int)response.StatusCode + ": " + Html);
			url = response.RequestMessage.RequestUri.ToString();
			return Html;
		}
		public string Get(string path) {
			Send(new HttpRequestMessage(HttpMethod.Get, path));
			// The site asks a new session to log on first (its user is Admin), then shows the page.
			if(url.Contains("/Logon.aspx?"))
				PostBack("Logon", "", "UserName_Edit", "Admin", "Password_Edit", "admin");
			return Html;
		}
		public Dictionary<string, string> Fields() {
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach(Match input in Regex.Matches(Html, "<input ([^>]*)>")) {
				string attributes = input.Groups[1].Value;
				Match name = Regex.Match(attributes, "name=\"([^\"]*)\"");
				Match value = Regex.Match(attributes, "value=\"([^\"]*)\"");
				Match type = Regex.Match(attributes, "type=\"([^\"]*)\"");
				string kind = type.Success ? type.Groups[1].Value : "text";
				if(!name.Success || kind == "submit" || kind == "button" || (kind == "checkbox" && !attributes.Contains("checked=\"checked\"")))
					continue;
				result[WebUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : "";
			}
			foreach(Match select in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline)) {
				Match selected = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if(selected.Success)
					result[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(selected.Groups[1].Value);
			}
			return result;
		}
		// Posts the form with the fields given by name (or by the end of a name inside a naming
		// container, as "Rank_Edit" for "Tabs_pg$C0$Rank_Edit").
		public string PostBack(string target, string argument, params string[] fieldValues) {
			if(Regex.IsMatch(Html, "<button id=\"" + Regex.Escape(target) + "_B\"[^>]*disabled"))
				throw new InvalidOperationException("The button " + target + " is disabled");
			Dictionary<string, string> fields = Fields();
			fields["__EVENTTARGET"] = target;
			fields["__EVENTARGUMENT"] = argument;
			for(int i = 0; i < fieldValues.Length; i += 2) {
				Match named = Regex.Match(Html, "name=\"([^\"]*\\$)?" + Regex.Escape(fieldValues[i]) + "\"");
				string name = named.Success ? WebUtility.HtmlDecode(named.Value.Substring(6, named.Value.Length - 7)) : fieldValues[i];
				fields[name] = fieldValues[i + 1];
			}
			return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(fields) });
		}
		// Calls a control back as WebForm_DoCallback does (the page's fields as loaded); the page stays.
		public string Callback(string target, string argument) {
			Dictionary<string, string> fields = Fields();
			fields["__CALLBACKID"] = target;
			fields["__CALLBACKPARAM"] = argument;
			return http.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
		}
		// Clicks a menu item (navigation, New) by its caption.
		public string ClickMenuItem(string menuId, string caption) {
			Match item = Regex.Match(Html, "aspxMIClick\\(&#39;" + menuId + "&#39;,&#39;([^&]*)&#39;,event\\);return false;\">" + Regex.Escape(caption) + "<");
			if(!item.Success)
				throw new InvalidOperationException("No menu item " + caption + " in " + menuId);
			return PostBack(menuId.Replace('_', '$'), "CLICK|" + item.Groups[1].Value);
		}
	}
}
