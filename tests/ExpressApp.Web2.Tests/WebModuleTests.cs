/*
 * Tests single jobs of the web module without running a site. These cover the text box's client
 * test script, run under Node against stub objects, and the script of a declaration without
 * functions. They also cover renaming editor classes in old diffs, choosing the criteria property
 * editor, converting images and building image URLs, and the error-mail handler with its events.
 * Tests that set HttpContext.Current or ErrorHandling's static handler reset them in finally.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Mail;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp.Web.Editors.Standard;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Web.TestScripts;
using Xunit;

namespace ExpressApp.Web2.Tests {
	/// <summary>
	/// Criteria is bound through CriteriaObjectTypeMember to DataType. The module test expects this
	/// member, and not Name, to get the popup criteria editor.
	/// </summary>
	public class SavedFilter : DevExpress.Xpo.XPObject {
		public SavedFilter(DevExpress.Xpo.Session session) : base(session) { }
		public string Name { get; set; }
		public Type DataType { get; set; }
		[DevExpress.ExpressApp.Editors.CriteriaObjectTypeMember("DataType")]
		public string Criteria { get; set; }
	}
	// The web module's jobs done through its own calls: test scripts, model upgrade, images, error mail.
	public class WebModuleTests {
		// Runs a script in Node and gives back what it prints.
		static string RunNode(string script) {
			// The script goes to a uniquely named temp file, which the finally deletes even if
			// node cannot be started.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".js");
			File.WriteAllText(file, script);
			try {
				ProcessStartInfo start = new ProcessStartInfo("node", file);
				start.RedirectStandardOutput = true;
				start.RedirectStandardError = true;
				start.UseShellExecute = false;
				using(Process process = Process.Start(start)) {
					// Standard output and error are joined, so a script error shows up in the
					// returned string that the asserts compare.
					string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
					process.WaitForExit();
					// Trim drops the trailing newline of the last console.log.
					return output.Trim();
				}
			}
			finally {
				File.Delete(file);
			}
		}
		// The test tool's base class as far as the scripts use it: errors are kept, the rest logged nowhere.
		const string TestControlBase = @"
var window = globalThis;
function TestControlBase(id, caption) {
	this.id = id; this.caption = caption;
	this.LogEntry = function() {}; this.LogExit = function() {};
	this.LogError = function(m) { this.error = m; }; this.LogOperationError = function(m) { this.error = m; };
}
TestControlBase.prototype.baseInitControl = function() { this.error = 'Control ' + this.id + ' not found'; };
window.Form_Name = { value: null, inputElement: { maxLength: 5, readOnly: false },
	GetValue: function() { return this.value; }, SetValue: function(v) { this.value = v; } };
";
		[Fact]
		public void TextBoxTestScriptSetsAndReadsTheEditorAndKeepsMaxLength() {
			// The item node supplies the ID and PropertyName that the editor's test control is
			// built from.
			DictionaryNode info = new DictionaryNode("Item");
			info.SetAttribute("ID", "Region");
			info.SetAttribute("PropertyName", "Region");
			ITestable editor = new ASPxStringPropertyEditor(typeof(Sale), info);
			IJScriptTestControl testControl = editor.TestControl;
			string script = testControl.ScriptsDeclaration.GetJScript(testControl.JScriptClassName);
			Assert.Equal("ASPxTextBox", testControl.JScriptClassName);
			// The stub base class comes first, so the generated class can use TestControlBase and
			// window.Form_Name.
			string output = RunNode(TestControlBase + script + @"
var c = new ASPxTextBox('Form$Name', 'Name');
c.SetText('abc'); console.log(c.error + '|' + c.GetText());
c.SetText('abcdef'); console.log(c.error + '|' + c.GetText());
var missing = new ASPxTextBox('Form$Other', 'Other'); missing.SetText('x'); console.log(missing.error);");
			// The Form_Name stub has maxLength 5. So 'abc' is set with no error, while 'abcdef' (6
			// chars) is refused and the value stays 'abc'. With no stub for Form$Other, the stub's
			// baseInitControl error applies. "\r" is removed because the expected text uses bare
			// newlines.
			Assert.Equal("null|abc\nEditor MaxLength 5 < input value length 6|abc\nControl Form$Other not found", output.Replace("\r", ""));
		}
		[Fact]
		public void ScriptOfADeclarationWithoutFunctionsIsAnEmptyClass() {
			string script = new TestScriptsDeclarationBase().GetJScript("Empty");
			// Even with no functions, the script has the tab-framed name comment and a constructor
			// taking id and caption.
			Assert.StartsWith("/*\t\tEmpty\t\t*/\r\nfunction Empty(id, caption) {", script);
		}
		[Fact]
		public void DiffsOfOldVersionsGetTheCurrentClassNames() {
			Dictionary diffs = new Dictionary(new DictionaryNode("Application"));
			DictionaryNode listView = diffs.RootNode.AddChildNode("Views").AddChildNode("ListView");
			listView.SetAttribute("EditorType", "DevExpress.ExpressApp.Web.Editors.Standard.WebListEditor");
			DictionaryNode item = diffs.RootNode.AddChildNode("DetailView").AddChildNode("Items").AddChildNode("PropertyEditor");
			item.SetAttribute("PropertyEditorType", "DevExpress.ExpressApp.Web.Editors.Standard.WebStringPropertyEditor");
			SystemAspNetModule module = new SystemAspNetModule();
			module.ConvertDiffs(null, diffs, new Version("9.1.4.0"));
			Assert.Equal("DevExpress.ExpressApp.Web.Editors.Standard.WebListEditor", listView.GetAttributeValue("EditorType"));
			module.ConvertDiffs(null, diffs, new Version("7.1.1.0"));
			Assert.Equal(typeof(GridListEditor).FullName, listView.GetAttributeValue("EditorType"));
			Assert.Equal(typeof(StringPropertyEditor).FullName, item.GetAttributeValue("PropertyEditorType"));
		}
		[Fact]
		public void ModuleGivesCriteriaMembersThePopupCriteriaEditor() {
			using(WebApplication application = new WebApplication()) {
				application.Modules.Add(new SystemAspNetModule());
				application.Modules.Add(new LogonTestModule());
				application.Setup();
				DictionaryNode filterClass = application.FindClassInfo(typeof(SavedFilter));
				Assert.Equal(typeof(ASPxPopupCriteriaPropertyEditor).FullName, filterClass.FindChildNode("Member", "Name", "Criteria").GetAttributeValue("PropertyEditorType"));
				// A member without a criteria binding gets an empty PropertyEditorType.
				Assert.Equal("", filterClass.FindChildNode("Member", "Name", "Name").GetAttributeValue("PropertyEditorType"));
			}
		}
		[Fact]
		public void ImageWithoutEncoderIsConvertedToBmp() {
			using(Bitmap image = new Bitmap(2, 2)) {
				// A freshly built Bitmap reports MemoryBmp as its raw format. The helper must
				// write it as BMP, whose bytes start with "BM".
				Assert.Equal(ImageFormat.MemoryBmp.Guid, image.RawFormat.Guid);
				byte[] bytes = WebImageHelper.ConvertImageToByteArray(image);
				Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bytes, 0, 2));
			}
		}
		[Fact]
		public void ImagePropertiesTakeTheImageAndItemsTheDisabledOne() {
			using(Bitmap image = new Bitmap(16, 12))
			using(Bitmap disabled = new Bitmap(16, 12)) {
				DevExpress.Web.ASPxClasses.ItemImageProperties item = new DevExpress.Web.ASPxClasses.ItemImageProperties();
				ASPxImageHelper.SetImageProperties(item, new DevExpress.ExpressApp.Utils.ImageInfo("Save", image), new DevExpress.ExpressApp.Utils.ImageInfo("Save_Disabled", disabled));
				// Image URLs go through ImageResource.axd with the image name, and the width is
				// taken from the 16-pixel image.
				Assert.Equal("ImageResource.axd?name=Save", item.Url);
				Assert.Equal(16, (int)item.Width.Value);
				Assert.Equal("ImageResource.axd?name=Save_Disabled", item.UrlDisabled);
				DevExpress.Web.ASPxClasses.ImageProperties plain = new DevExpress.Web.ASPxClasses.ImageProperties();
				plain.Url = "kept.png";
				// An empty ImageInfo leaves an already set Url as it was.
				ASPxImageHelper.SetImageProperties(plain, DevExpress.ExpressApp.Utils.ImageInfo.Empty);
				Assert.Equal("kept.png", plain.Url);
			}
		}
		/// <summary>
		/// Supplies the application name and recipient that end up in the mail's subject and To
		/// header.
		/// </summary>
		class ErrorMailHandler : SendMailErrorHandlerBase {
			public override string ApplicationName { get { return "Shop"; } }
			public override string MailTo { get { return "admin@example.org"; } }
		}
		[Fact]
		public void ErrorMailFormattedCustomizedAndSent() {
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try {
				ErrorMailHandler handler = new ErrorMailHandler();
				handler.ErrorInfoFormatText += delegate(object sender, ErrorInfoFormatTextEventArgs e) { e.Text = "Failed: " + e.Text; };
				handler.CustomizeErrorHandlingSmtp += delegate(object sender, CustomizeErrorHandlingSmtpEventArgs e) {
					// The pickup directory makes the client write the mail as a file into the
					// folder instead of sending it, so the test can read it back.
					e.SmtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
					e.SmtpClient.PickupDirectoryLocation = folder;
					e.Message.From = new MailAddress("shop@example.org");
				};
				handler.SendNotification(new InvalidOperationException("No stock"), "E1", "at Order.Save");
				string mail = File.ReadAllText(Directory.GetFiles(folder)[0]);
				Assert.Contains("To: admin@example.org", mail);
				Assert.Contains("Subject: \"Shop\" error", mail);
				Assert.Contains("Failed: No stock", mail);
				bool sent = false;
				// The format and SMTP handlers stay attached. Once CustomSendErrorNotification
				// marks Handled, the second notification writes no mail and CustomSendMailMessage
				// never fires, so the folder still holds one file.
				handler.CustomSendErrorNotification += delegate(object sender, CustomSendErrorNotificationEventArgs e) { e.Handled = true; };
				handler.CustomSendMailMessage += delegate { sent = true; };
				handler.SendNotification(new InvalidOperationException("No stock"), "E2", "at Order.Save");
				Assert.False(sent);
				Assert.Single(Directory.GetFiles(folder));
			}
			finally {
				Directory.Delete(folder, true);
			}
		}
		[Fact]
		public void ActionErrorOfAPageRequestIsMailed() {
			ErrorMailHandler handler = new ErrorMailHandler();
			string subject = null;
			handler.CustomSendErrorNotification += delegate(object sender, CustomSendErrorNotificationEventArgs e) { subject = e.MessageSubject + ": " + e.Exception.Message; e.Handled = true; };
			// The trace reads its settings before the request's context stands, as in a started site.
			System.Diagnostics.Trace.WriteLine("");
			// A context over a plain HttpRequest and an HttpResponse writing to a StringWriter
			// gives HandleException a page request to report.
			System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("Default.aspx", "http://localhost/Default.aspx", ""), new System.Web.HttpResponse(new StringWriter()));
			// ErrorHandling.SendMailErrorHandler is static, so the finally resets it together with
			// the context.
			ErrorHandling.SendMailErrorHandler = handler;
			try {
				DevExpress.ExpressApp.Web.Templates.ActionContainers.ActionExceptionHandler.HandleException(new DevExpress.ExpressApp.Actions.HandleExceptionEventArgs(new InvalidOperationException("No stock")));
				// The subject is the handler's MessageSubject, "\"Shop\" error", followed by ": "
				// and the exception message.
				Assert.Equal("\"Shop\" error: No stock", subject);
			}
			finally {
				ErrorHandling.SendMailErrorHandler = null;
				System.Web.HttpContext.Current = null;
			}
		}
	}
}
