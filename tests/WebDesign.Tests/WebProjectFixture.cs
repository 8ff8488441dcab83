/*
 * Builds, once per test class, a bin folder of compiled assemblies that the designer tests copy
 * into each project. Two control assemblies are signed with a freshly generated RSA key and
 * stamped 9.1.4.0. They embed form templates as resources, and those templates register their
 * control at an older version. The unsigned Modules assembly is compiled last because it
 * references every DLL already in the folder, and its components carry Designer attributes naming
 * the module designers by string. The source folder is then deleted so only the compiled
 * assemblies remain.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Security.Cryptography;
using Microsoft.CSharp;

namespace WebDesign.Tests {
	// Builds what a web project's bin folder holds: two strong-named web control assemblies whose resources are
	// form templates (C# and VB) naming an older version of the suite, and a module assembly whose components
	// name the module designers.
	public class WebProjectFixture : IDisposable {
		/// <summary>
		/// Public so tests can copy its files and read the built assemblies' public key tokens.
		/// </summary>
		public readonly string BinFolder = Path.Combine(Path.GetTempPath(), "WebDesignBin" + Guid.NewGuid().ToString("N"));
		public WebProjectFixture() {
			string sources = Path.Combine(BinFolder, "src");
			Directory.CreateDirectory(sources);
			string keyFile = Path.Combine(sources, "key.snk");
			// ExportCspBlob(true) includes the private key, which /keyfile needs in order to sign.
			using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
				File.WriteAllBytes(keyFile, rsa.ExportCspBlob(true));
			Compile("DevExpress.Web.ASPxHtmlEditor.v9.1", "namespace DevExpress.Web.ASPxHtmlEditor { public class ASPxHtmlEditor { } }", keyFile,
				Template(sources, "Forms.CS.", "InsertImageForm", "DevExpress.Web.ASPxHtmlEditor"),
				Template(sources, "Forms.CS.Designers.", "TableColumnForm", "DevExpress.Web.ASPxHtmlEditor"),
				Template(sources, "Forms.VB.", "InsertImageForm", "DevExpress.Web.ASPxHtmlEditor"));
			Compile("DevExpress.Web.ASPxScheduler.v9.1", "namespace DevExpress.Web.ASPxScheduler { public class ASPxScheduler { } }", keyFile,
				Template(sources, "Forms.CS.", "AppointmentForm", "DevExpress.Web.ASPxScheduler"),
				Template(sources, "Forms.VB.", "AppointmentForm", "DevExpress.Web.ASPxScheduler"));
			// A null keyFile leaves Modules unsigned and makes Compile reference every DLL in the
			// bin folder. The static Type fields tie each module to its control assembly.
			Compile("Modules", @"using System.ComponentModel;
[Designer(""DevExpress.ExpressApp.HtmlPropertyEditor.Web.Design.HtmlPropertyEditorAspNetModuleDesigner, DevExpress.ExpressApp.HtmlPropertyEditor.Web.Design.v9.1"")]
public class HtmlPropertyEditorAspNetModule : Component { static System.Type editor = typeof(DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor); }
[Designer(""DevExpress.ExpressApp.Scheduler.Web.Design.SchedulerWebDesigner, DevExpress.ExpressApp.Scheduler.Web.Design.v9.1"")]
public class SchedulerAspNetModule : Component { static System.Type scheduler = typeof(DevExpress.Web.ASPxScheduler.ASPxScheduler); }", null);
			Directory.Delete(sources, true);
		}
		static string[] Template(string folder, string prefix, string form, string controlNamespace) {
			// The prefix decides the language. For example, "Forms.VB." with "AppointmentForm"
			// gives the code file "AppointmentForm.ascx.vb".
			bool vb = prefix.StartsWith("Forms.VB");
			string codeFile = form + ".ascx" + (vb ? ".vb" : ".cs");
			string markup = Path.Combine(folder, prefix + form + ".ascx");
			File.WriteAllText(markup, "<%@ Control Language=\"" + (vb ? "VB" : "C#") + "\" CodeFile=\"" + codeFile + "\" Inherits=\"" + controlNamespace + "Forms." + form + "\" %>\r\n"
				+ "<%@ Register Assembly=\"" + controlNamespace + ".v8.2, Version=8.2.4.0, Culture=neutral, PublicKeyToken=0123456789abcdef\" Namespace=\"" + controlNamespace + "\" TagPrefix=\"dx\" %>\r\n"
				+ "<dx:Control ID=\"main\" runat=\"server\" />\r\n");
			string code = Path.Combine(folder, prefix + codeFile);
			File.WriteAllText(code, vb ? "Partial Public Class " + form + "\r\nEnd Class\r\n" : "public partial class " + form + " { }\r\n");
			// Both paths are embedded as resources. The prefix in each file name, such as
			// "Forms.CS.Designers.TableColumnForm.ascx", becomes part of the resource's name.
			return new string[] { markup, code };
		}
		void Compile(string name, string source, string keyFile, params string[][] resources) {
			CompilerParameters parameters = new CompilerParameters(new string[] { "System.dll" }, Path.Combine(BinFolder, name + ".dll"));
			// Referencing every DLL here depends on the signed assemblies having been compiled
			// first.
			if(keyFile == null)
				foreach(string reference in Directory.GetFiles(BinFolder, "*.dll"))
					parameters.ReferencedAssemblies.Add(reference);
			foreach(string[] files in resources)
				parameters.EmbeddedResources.AddRange(files);
			if(keyFile != null) {
				// The fixed version lets ModuleDesignerTests.Reference build the expected full
				// name without reading it from the assembly.
				source = "[assembly: System.Reflection.AssemblyVersion(\"9.1.4.0\")]\n" + source;
				parameters.CompilerOptions = "/keyfile:\"" + keyFile + "\"";
			}
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
			// The first compile error is thrown so the fixture fails at once rather than leaving a
			// bin folder with missing assemblies.
			if(results.Errors.HasErrors)
				throw new InvalidOperationException(results.Errors[0].ToString());
		}
		public void Dispose() {
			Directory.Delete(BinFolder, true);
		}
	}
}
