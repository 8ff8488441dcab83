/*
 * Upgrades the files of a folder tree in place by running each one through an ordered list of text
 * updaters built in the constructor. Process walks the root, and subfolders too when recursion is
 * on. In each folder it gathers project files, web markup, web.config and .skin files, the files
 * listed inside those projects, and App_GlobalResources .resx files. For each file, ProcessFile
 * picks an encoding from a byte-order mark, a declared charset or an ASCII scan. It then reads the
 * text and passes it by ref to the updaters. The result is written back, after deleting or backing
 * up the original, only when the text changed and the encoding is known. Progress goes out through
 * SendNotification, and any error sets wereErrors, which OnProcessCompleted reports at the end.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
	public class FileProcessor {
		public const string CSProjectExtension = "csproj";
		public const string VBProjectExtension = "vbproj";
		public static string[] ProjectExtensions = new string[] { CSProjectExtension, VBProjectExtension };
		/// <summary>
		/// Sentinel for errorBytePos. It means the encoding came from a byte-order mark or
		/// declaration, or that every byte scanned was plain ASCII.
		/// </summary>
		const int EncodingSpecified = -1;
		public event FileProcessorNotificationHandler SendNotification;
		public delegate void FileProcessorEventHandler(object sender, ConversionEventArgs e);

		private string rootPath = string.Empty;
		private bool recursion;
		private bool createBackup;
		/// <summary>
		/// Each file's text is handed to this collection; the constructor fills it and nothing else
		/// in this class adds to it.
		/// </summary>
		private FileUpdaterCollection fileUpdaters;

		public FileProcessor(ConversionParameters args) {
			rootPath = args.Path;
			recursion = args.Recursion;
			createBackup = args.Backup;
			fileUpdaters = new FileUpdaterCollection();
			fileUpdaters.AddFileUpdater(new LicenseFileUpdater());
			fileUpdaters.AddFileUpdater(new ResourceFileUpdater(args));
			fileUpdaters.AddFileUpdater(new ResourceFileAliasesPatcher(args));
			fileUpdaters.AddFileUpdater(new AssemblyNameInProjectFileUpdater(args));
			fileUpdaters.AddFileUpdater(new XamlFileUpdater());
			// Projects
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Utils.{0}", "DevExpress.Data.{0}", false));
			// Arguments are the requisite pattern, then the prerequisite pattern, then whether the
			// old reference is replaced; {0} is left for the updater to fill.
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraReports.{0}", "DevExpress.XtraCharts.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraReports.{0}", "DevExpress.XtraPivotGrid.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraPivotGrid.{0}", "DevExpress.XtraPivotGrid.{0}.Core", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Web.ASPxPivotGrid.{0}", "DevExpress.Web.ASPxEditors.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraScheduler.{0}", "DevExpress.XtraScheduler.{0}.Core", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraCharts.{0}", "DevExpress.Charts.{0}.Core", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Wpf.Grid.{0}", "DevExpress.Wpf.Core.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Wpf.Grid.{0}", "DevExpress.Wpf.Editors.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Wpf.Charts.{0}", "DevExpress.Wpf.Core.{0}", false));
			// The RichTextEdit to RichEdit pair is the only project pair that passes true for
			// replace.
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraRichTextEdit.{0}", "DevExpress.XtraRichEdit.{0}", true));
			//Web
			fileUpdaters.AddFileUpdater(new ASPxFileUpdater(args));
			fileUpdaters.AddFileUpdater(new WebConfigFileUpdater(args));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}.UI", "DevExpress.XtraCharts.{0}.Web", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}.Web", "DevExpress.Web.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraReports.{0}", "DevExpress.XtraReports.{0}.Web", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraReports.{0}.Web", "DevExpress.Web.ASPxEditors.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.Web.ASPxEditors.{0}", "DevExpress.Web.{0}", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}", "DevExpress.Charts.{0}.Core", false));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.Web.ASPxPivotGrid.{0}", "DevExpress.Web.ASPxEditors.{0}", false));
			// The fourth argument is the condition pattern list handed to ConditionsFormatStrings.
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraPivotGrid.{0}", "DevExpress.Web.ASPxPivotGrid.{0}.Export",
				false, new string[] { "DevExpress.Web.ASPxPivotGrid.{0}" }));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraRichTextEdit.{0}", "DevExpress.XtraRichEdit.{0}", true));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraPivotGrid.{0}", "DevExpress.Web.ASPxPivotGrid.{0}.Export"));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraCharts.{0}.UI", "DevExpress.XtraCharts.{0}.Web"));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraReports.{0}", "DevExpress.XtraReports.{0}.Web"));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraRichTextEdit.{0}", "DevExpress.XtraRichEdit.{0}"));
			fileUpdaters.AddFileUpdater(new WebChartsRegisteredNamespacesPatcher());
			fileUpdaters.AddFileUpdater(new AddASPxClassesAsPrerequisiteToASPxTabControl());
			// Arguments are the wrapping tag whose <Controls> block is rewritten and the content
			// control name put in its place.
			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxtc:TabPage", "dxw:ContentControl"));
			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxpc:ASPxPopupControl", "dxpc:PopupControlContentControl"));
			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxpc:PopupWindow", "dxpc:PopupControlContentControl"));
			fileUpdaters.AddFileUpdater(new ASPxAttributesUpdater("PivotGridField", "Name", "ID"));
			// Called after every updater above is registered, with the same collection and
			// arguments.
			GarbageAdder.Execute(fileUpdaters, args);
		}
		public string RootPath { get { return rootPath; } }
		public bool Recursion { get { return recursion; } }
		public bool CreateBackup { get { return createBackup; } }
		/// <summary>
		/// Compares the lower-cased, dot-less extension exactly, so "App.CSPROJ" gives "csproj" and
		/// counts as a project file.
		/// </summary>
		public static bool IsProjectFile(string fileName) {
			string fileExtension = GetFileExtension(fileName);
			foreach(string value in ProjectExtensions) if(value == fileExtension) return true;
			return false;
		}
		/// <summary>
		/// "web.config" gives ".config" from Path.GetExtension, which becomes "config"; a name with
		/// no extension gives "".
		/// </summary>
		public static string GetFileExtension(string fileName) {
			string result = Path.GetExtension(fileName).ToLower();
			if(result.StartsWith(".")) result = result.Remove(0, 1);
			return result;
		}
		public event FileProcessorEventHandler OnProcessCompleted;
		/// <summary>
		/// wereErrors holds any error recorded since construction, so the event reports the whole
		/// walk.
		/// </summary>
		public void Process() {
			Process(RootPath);
			if(OnProcessCompleted != null)
				OnProcessCompleted(this, new ConversionEventArgs(wereErrors));
		}
		/// <summary>
		/// The current folder's files are finished before any subfolder is entered.
		/// </summary>
		private void Process(string path) {
			ProcessFiles(path, "*.csproj", "*.vbproj", "*.aspx", "*.ascx", "*.master", "web.config", "*.skin");
			if(Recursion)
				foreach(string directory in Directory.GetDirectories(path))
					Process(directory);
		}
		/// <summary>
		/// The list is not deduplicated, so a file found by a mask and also listed in a project is
		/// processed once for each.
		/// </summary>
		private void ProcessFiles(string path, params string[] masks) {
			System.Collections.ArrayList files = new System.Collections.ArrayList();
			foreach(string mask in masks)
				files.AddRange(Directory.GetFiles(path, mask));
			System.Collections.ArrayList projectItems = new System.Collections.ArrayList();
			// Only entries present before this loop are expanded, so project files listed inside a
			// project are not opened for their own items.
			for(int i = 0; i < files.Count; i++)
				projectItems.AddRange(GetFilesFromProject((string)files[i]));
			files.AddRange(projectItems);
			files.AddRange(GetResourcesFrom_App_GlobalResources(path));
			foreach(string fileName in files)
				ProcessFile(fileName);
		}
		/// <summary>
		/// Any exception while probing the folder is swallowed and yields an empty list.
		/// </summary>
		private System.Collections.ICollection GetResourcesFrom_App_GlobalResources(string path) {
			try {
				string resourcesFolderName = Path.Combine(path, "App_GlobalResources");
				if(Directory.Exists(resourcesFolderName))
					return Directory.GetFiles(resourcesFolderName, "*.resx");
			} catch {
			}
			return new string[0];
		}
		/// <summary>
		/// Reads two project layouts. Older "file" elements give their path in RelPath, while
		/// EmbeddedResource, Compile and Page elements give it in Include. Only some endings are
		/// kept: licenses.licx and .resx for file and resource nodes, web markup for Compile, and
		/// .xaml for Page.
		/// </summary>
		public string[] GetFilesFromProjectCore(string projectFileName, XmlDocument document) {
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			string innerXml = document.InnerXml;
			// Link values are taken from the raw XML text, so a Link attribute on any element is a
			// candidate.
			MatchCollection matchesLinks = Regex.Matches(innerXml, "Link\\s*=\\s*\"(?<LinkFile>[^\"]+)\"",
			  RegexOptions.CultureInvariant);
			// GetElementsByTagName is case-sensitive and searches the whole document, not just
			// direct children.
			XmlNodeList fileNodes = document.GetElementsByTagName("file");
			for(int i = 0; i < fileNodes.Count; i++) {
				if(IsFileNode(fileNodes[i])) {
					string file = fileNodes[i].Attributes["RelPath"].Value;
					// For RelPath "Form1.cs" and Link "..\Shared\Form1.cs", IndexOf returns 10,
					// which is above 0, so the link path is used. If no link qualifies, "" comes
					// back and the RelPath is used.
					string fileForLinkAttribute = GetLinkForFile(file, matchesLinks);
					AddProjectFileToList(list, fileForLinkAttribute != "" ? fileForLinkAttribute : file, projectFileName, "licenses.licx", ".resx");
				}
			}
			XmlNodeList embeddedResourceNodes = document.GetElementsByTagName("EmbeddedResource");
			for(int i = 0; i < embeddedResourceNodes.Count; i++) {
				if(IsEmbeddedResourceOrCompileNode(embeddedResourceNodes[i])) {
					AddProjectFileToList(list, embeddedResourceNodes[i].Attributes["Include"].Value, projectFileName, "licenses.licx", ".resx");
				}
			}
			XmlNodeList compileNodes = document.GetElementsByTagName("Compile");
			for(int i = 0; i < compileNodes.Count; i++) {
				if(IsEmbeddedResourceOrCompileNode(compileNodes[i])) {
					AddProjectFileToList(list, compileNodes[i].Attributes["Include"].Value, projectFileName, ".aspx", ".ascx", ".master", ".skin");
				}
			}
			// WPF 4.0 beta - xaml files as compiled as <page>
			XmlNodeList pages = document.GetElementsByTagName("Page");
			for(int i = 0; i < pages.Count; i++) {
				if(IsEmbeddedResourceOrCompileNode(pages[i])) {
					AddProjectFileToList(list, pages[i].Attributes["Include"].Value, projectFileName, ".xaml");
				}
			}
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Non-project files yield nothing. A load or parse failure is swallowed and also yields
		/// nothing, so a broken project skips only its listed items.
		/// </summary>
		private string[] GetFilesFromProject(string projectFileName) {
			if(!IsProjectFile(projectFileName)) return new string[0];
			try {
				XmlDocument document = new XmlDocument();
				// Without a resolver, the load does not fetch external DTDs or entities.
				document.XmlResolver = null;
				document.Load(projectFileName);
				return GetFilesFromProjectCore(projectFileName, document);
			} catch {
			}
			return new string[0];
		}

		/// <summary>
		/// Only the first attribute is tested, so RelPath must be the first attribute of the
		/// element; the name test ignores case.
		/// </summary>
		private bool IsFileNode(XmlNode node) {
			XmlAttributeCollection attributes = node.Attributes;
			if(attributes != null && attributes[0].Name.Equals("RelPath", StringComparison.InvariantCultureIgnoreCase))
				return true;
			return false;
		}
		private bool IsEmbeddedResourceOrCompileNode(XmlNode node) {
			XmlAttributeCollection attributes = node.Attributes;
			if(attributes != null && attributes[0].Name.Equals("Include", StringComparison.InvariantCultureIgnoreCase)) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the first Link value that contains the file name at a position after index 0.
		/// </summary>
		private string GetLinkForFile(string file, MatchCollection matchesLinks) {
			foreach(Match match in matchesLinks) {
				string linkName = match.Groups["LinkFile"].Value;
				if(linkName.IndexOf(file) > 0) {
					return linkName;
				}
			}
			return "";
		}
		/// <summary>
		/// Decodes %XX sequences by turning each of the two following characters into a number by
		/// subtracting '0' and combining them as high and low digits: "My%20App" becomes "My App",
		/// since 2*16+0 = 32.
		/// </summary>
		private static string PatchNameForPercents(string originalFileName) {
			if(originalFileName.IndexOf('%') < 0) return originalFileName;
			string result = string.Empty;
			for(int i = 0; i < originalFileName.Length; i++) {
				if(originalFileName[i] == '%') {
					// A '%' with fewer than two characters after it is copied as is: in "a%2", i
					// is 1 and the length 3 is less than 4.
					if(originalFileName.Length < i + 3){
						result += (char)'%';                        
					} else {
						i++;
						int j = (originalFileName[i] - '0') * 16;
						i++;
						j += originalFileName[i] - '0';
						result += (char)j;
					}
				} else {
					result += originalFileName[i];
				}
			}
			return result;
		}
		/// <summary>
		/// Adds nothing when the name has none of the wanted endings; otherwise it adds the decoded
		/// path, resolved against the project's folder.
		/// </summary>
		private void AddProjectFileToList(System.Collections.ArrayList list, string file, string projectFile, params string[] fileEnds) {
			string projectFileName = GetFileFromProjectFile(file, projectFile, fileEnds);
			if(projectFileName == string.Empty) return;
			projectFileName = PatchNameForPercents(projectFileName);
			list.Add(projectFileName);
		}
		/// <summary>
		/// The ending test runs on the lower-cased name, so "Strings.RESX" matches ".resx". For
		/// "Properties\licenses.licx" in "C:\p\a.csproj" the result is
		/// "C:\p\Properties\licenses.licx".
		/// </summary>
		private string GetFileFromProjectFile(string file, string projectFile, params string[] fileEnds) {
			string fileLower = file.ToLower();
			string projectFileName = Path.Combine(Path.GetDirectoryName(projectFile), file);
			foreach(string fileEnd in fileEnds) {
				if(fileLower.EndsWith(fileEnd))
					return projectFileName;
			}
			return string.Empty;
		}
		private string ReadFile(string fileName, Encoding encoding) {
			StreamReader sr = new StreamReader(fileName, encoding);
			string fileText = sr.ReadToEnd();
			sr.Close();
			return fileText;
		}
		/// <summary>
		/// Does nothing when the file is absent. Otherwise the original is either removed or moved
		/// to name + ".bak".
		/// </summary>
		private void DeleteFile(string fileName) {
			if(File.Exists(fileName)) {
				// Clearing attributes such as read-only lets the following delete or move go
				// through.
				File.SetAttributes(fileName, FileAttributes.Normal);
				if(createBackup) {
					string backUpName = fileName + ".bak";
					// An older backup is deleted first because File.Move fails when the target
					// exists.
					if(File.Exists(backUpName)) File.Delete(backUpName);
					File.Move(fileName, backUpName);
				} else File.Delete(fileName);
			}
		}
		/// <summary>
		/// Returns false after recording the error, and ProcessFile then stops before printing a
		/// status. The original is already deleted or moved aside before the writer opens the file.
		/// </summary>
		private bool WriteFile(string fileName, string text, Encoding encoding) {
			try {
				DeleteFile(fileName);
				StreamWriter sw = new StreamWriter(fileName, false, encoding);
				sw.Write(text);
				sw.Close();
				return true;
			} catch(Exception ex) {
				wereErrors = true;
				DoSendNotification("error writing file:" + Environment.NewLine + ex.Message, true);
			}
			return false;
		}
		/// <summary>
		/// Swaps the root for "..\" and collapses doubled backslashes: root "C:\Web" and
		/// "C:\Web\Default.aspx" give "..\\Default.aspx", then "..\Default.aspx". Replace acts on
		/// every occurrence of the root, not just the prefix.
		/// </summary>
		private string GetRelativeFileName(string fileName) {
			if(fileName.IndexOf(RootPath) == 0) {
				fileName = fileName.Replace(RootPath, @"..\");
				fileName = fileName.Replace(@"\\", @"\");
			}
			return fileName;
		}
		/// <summary>
		/// Set to true by every read, write or processing failure and never cleared here.
		/// </summary>
		private bool wereErrors;
		/// <summary>
		/// Each file gets a "# Processing" line. A failed encoding probe, read, update or write
		/// ends the file early with only an error message. Otherwise the line closes with OK when
		/// the updaters changed the text, or SKIPPED when they did not.
		/// </summary>
		private void ProcessFile(string fileName) {
			DoSendNotification(string.Format("# Processing {0}", GetRelativeFileName(fileName)), false);
			int errorBytePos;
			Encoding encoding = GetValidEncoding(fileName, out errorBytePos);
			// GetValidEncoding has already sent its own error message.
			if(encoding == null) return;
			string text;
			try {
				text = ReadFile(fileName, encoding);
			} catch(Exception ex) {
				wereErrors = true;
				DoSendNotification("error reading file:" + Environment.NewLine + ex.Message, true);
				return;
			}
			bool result = false;
			try {
				result = ProcessFileText(ref text, fileName);
			} catch(Exception ex) {
				wereErrors = true;
				DoSendNotification("error while processing file:" + Environment.NewLine + ex.Message, true);
				return;
			}
			if(result) {
				// The ASCII fallback is not trusted for writing when a byte outside 1..127 was
				// seen, so changed text is reported as an error instead.
				if(errorBytePos == EncodingSpecified) {
					if(!WriteFile(fileName, text, encoding)) return;
				} else {
					string errorMessage = string.Format("error converting file (byte {1}):{0}File encoding not specified and it contains non ASCII characters. See www.devexpress.com/kb=K18172 for details.", Environment.NewLine, errorBytePos);
					wereErrors = true;
					DoSendNotification(errorMessage, true);
				}
			} else if(errorBytePos != EncodingSpecified) {
				string warningMessage = string.Format("warning:{0}File encoding not specified and it contains non ASCII characters (byte {1}). See www.devexpress.com/kb=K18172 for details.", Environment.NewLine, errorBytePos);
				DoSendNotification(warningMessage, true);
			}
			DoSendNotification(result);
		}
		/// <summary>
		/// Checks come in a set order. Bytes FF FE give Encoding.Unicode and EF BB BF give UTF-8.
		/// Next, a meta charset or XML declaration in the first 1024 bytes is honoured if the
		/// platform knows the name. Otherwise the whole file is scanned and ASCII is returned, with
		/// errorBytePos set to the first byte outside 1..127. For example, 0xE9 at offset 57 gives
		/// 57. An empty file gives ASCII with the sentinel.
		/// </summary>
		private Encoding GetValidEncoding(string fileName, out int errorBytePos) {
			FileStream fs = null;
			errorBytePos = EncodingSpecified;
			try {
				fs = File.OpenRead(fileName);
			} catch(Exception ex) {
				wereErrors = true;
				DoSendNotification("error reading file:" + Environment.NewLine + ex.Message, true);
				return null;
			}
			try {
				byte[] buffer1 = new byte[1024];
				int readCount = 0;
				try {
					readCount = fs.Read(buffer1, 0, buffer1.Length);
				} catch {
					wereErrors = true;
					DoSendNotification("error reading file", true);
					return null;
				}
				// The buffer starts zeroed, so for a file shorter than three bytes the unread
				// positions compare as 0 and cannot match a mark.
				if(buffer1[0] == 0xFF && buffer1[1] == 0xFE) return Encoding.Unicode;
				if(buffer1[0] == 0xEF && buffer1[1] == 0xBB && buffer1[2] == 0xBF) return Encoding.UTF8;
				// Maps each byte straight to a char so the declaration regexes can run before any
				// encoding is known.
				char[] chars = new char[readCount];
				for(int i = 0; i < readCount; i++)
					chars[i] = (char)buffer1[i];
				string fileText = new string(chars);
				Match matchMeta = Regex.Match(fileText, "<meta[^>]+\\s+content\\s*=\\s*\"[^\"]+charset\\s*=\\s*(?<Encoding>[\\w\\-]+)[^>]+\\s*>");
				Match matchXml = Regex.Match(fileText, "<?xml\\s+version\\s*=\\s*\"1\\.0\"\\s+encoding\\s*=\\s*\"(?<Encoding>[\\w\\-]+)\"\\s*\\?>");
				// The meta charset wins when both match. An unknown name makes GetEncoding throw,
				// which is swallowed, and the ASCII scan follows.
				if(matchMeta.Success || matchXml.Success) {
					try {
						return Encoding.GetEncoding(matchMeta.Success ?
							matchMeta.Groups["Encoding"].Value.ToLower() :
							matchXml.Groups["Encoding"].Value.ToLower());
					} catch { }
				}
				// Caps the buffer at Int32.MaxValue because the array length is an int.
				int bytesCount = fs.Length > Int32.MaxValue ? Int32.MaxValue : (int)fs.Length;
				byte[] buffer2 = new byte[bytesCount];
				fs.Position = 0;
				fs.Read(buffer2, 0, bytesCount);
				// A zero byte counts as non-ASCII here, since the accepted range starts at 1.
				for(int i = 0; i < bytesCount; i++) {
					if(buffer2[i] < 1 || buffer2[i] > 127) {
						errorBytePos = i;
						break;
					}
				}
			} finally {
				fs.Close();
			}
			return Encoding.ASCII;
		}
		/// <summary>
		/// Its boolean result decides whether ProcessFile writes the file back and prints OK.
		/// </summary>
		public virtual bool ProcessFileText(ref string text, string fileName) {
			return fileUpdaters.Process(ref text, fileName);
		}
		void DoSendNotification(bool isOK) {
			DoSendNotification((isOK ? "OK" : "SKIPPED") + "\r\n");
		}
		/// <summary>
		/// newLine ends the message with CRLF; otherwise "  -  " keeps the OK or SKIPPED status on
		/// the same line.
		/// </summary>
		void DoSendNotification(string text, bool newLine) {
			DoSendNotification(text + (newLine ? "\r\n" : "  -  "));
		}
		protected void DoSendNotification(string text) {
			if(SendNotification != null)
				SendNotification(text);
		}
	}
}
