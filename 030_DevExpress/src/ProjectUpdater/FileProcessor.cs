/*
 * Walks a root folder, and its subfolders when recursion is on, collecting project files, web
 * pages, skins and web.config, the license, resource and page files those projects list, and .resx
 * files under App_GlobalResources. Each file's text goes through the updater collection built in
 * the constructor and is written back when the collection returns true. Files listed by a project
 * are read and written in that project's encoding, recorded in encodingHash; other files use
 * UTF-8, and project files are sniffed by their first byte. Progress and errors are reported as
 * text through SendNotification.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;

namespace DevExpress.ProjectUpdater {
	public class FileProcessor {
		public const string CSProjectExtension = "csproj";
		public const string VBProjectExtension = "vbproj";

		/// <summary>
		/// Lowercase extensions without the dot, in the form GetFileExtension returns;
		/// IsProjectFile compares against this array.
		/// </summary>
		public static string[] ProjectExtensions = new string[] { CSProjectExtension, VBProjectExtension };
		private string rootPath = string.Empty;
		private bool recursion;
		private bool createBackup;
		
		private FileUpdaterCollection fileUpdaters;
		/// <summary>
		/// Maps full paths of files found inside a project to that project's encoding; filled by
		/// AddProjectFileToList and consulted first by GetEncoding.
		/// </summary>
		private Hashtable encodingHash;

		/// <summary>
		/// Each AddNewPrerequisite pair is given as (requisite, prerequisite), matching the
		/// constructors' parameter order; the {0} slot is left unfilled here.
		/// </summary>
		public FileProcessor(ConversionParameters args) {
			rootPath = args.Path;
			this.recursion = args.Recursion;
			this.createBackup = args.Backup;

			encodingHash = new Hashtable();
			fileUpdaters = new FileUpdaterCollection();
			fileUpdaters.AddFileUpdater(new LicenseFileUpdater());
			fileUpdaters.AddFileUpdater(new ResourceFileUpdater(args));
			fileUpdaters.AddFileUpdater(new ResourceFileAliasesPatcher(args));
			fileUpdaters.AddFileUpdater(new AssemblyNameInProjectFileUpdater(args));
			// v6.3:
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.Utils.{0}", "DevExpress.Data.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraReports.{0}", "DevExpress.XtraCharts.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraReports.{0}", "DevExpress.XtraPivotGrid.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraPivotGrid.{0}", "DevExpress.XtraPivotGrid.{0}.Core"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraScheduler.{0}", "DevExpress.XtraScheduler.{0}.Core"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteReferenceFileUpdater("DevExpress.XtraCharts.{0}", "DevExpress.Charts.{0}.Core"));
			fileUpdaters.AddFileUpdater(new ASPxFileUpdater(args));
			fileUpdaters.AddFileUpdater(new WebConfigFileUpdater(args));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}.UI", "DevExpress.XtraCharts.{0}.Web"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}.Web", "DevExpress.Web.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraReports.{0}", "DevExpress.XtraReports.{0}.Web"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraReports.{0}.Web", "DevExpress.Web.ASPxEditors.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.Web.ASPxEditors.{0}", "DevExpress.Web.{0}"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraCharts.{0}", "DevExpress.Charts.{0}.Core"));
			fileUpdaters.AddFileUpdater(new AddNewPrerequisiteToWebConfig("DevExpress.XtraPivotGrid.{0}", "DevExpress.Web.ASPxPivotGrid.{0}.Export"));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraPivotGrid.{0}", "DevExpress.Web.ASPxPivotGrid.{0}.Export"));
			// XtraCharts:
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraCharts.{0}.UI", "DevExpress.XtraCharts.{0}.Web"));
			fileUpdaters.AddFileUpdater(new WebRegisteredClassesFromOneAssemblyToAnotherMover("DevExpress.XtraReports.{0}", "DevExpress.XtraReports.{0}.Web"));
			fileUpdaters.AddFileUpdater(new WebChartsRegisteredNamespacesPatcher());
			fileUpdaters.AddFileUpdater(new AddASPxClassesAsPrerequisiteToASPxTabControl());

			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxtc:TabPage", "dxw:ContentControl"));
			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxpc:ASPxPopupControl", "dxpc:PopupControlContentControl"));
			fileUpdaters.AddFileUpdater(new WebControlsTagEliminator("dxpc:PopupWindow", "dxpc:PopupControlContentControl"));

			// GarbageAdder.Execute appends its updaters to the collection after all the ones
			// above.
			GarbageAdder.Execute(fileUpdaters);
		}
		public string RootPath {
			get { return rootPath; }
		}
		public bool Recursion {
			get { return recursion; }
		}
		public bool CreateBackup {
			get { return createBackup; }
		}

		/// <summary>
		/// Raised with plain progress text; DoSendNotification skips it when nobody has subscribed.
		/// </summary>
		public event FileProcessorNotificationHandler SendNotification;

		/// <summary>
		/// Case-insensitive: "App.CSPROJ" yields "csproj" and counts as a project.
		/// </summary>
		public static bool IsProjectFile(string fileName) {
			string extension = GetFileExtension(fileName);
			foreach(string ext in ProjectExtensions) {
				if(ext == extension) {
					return true;
				}
			}
			return false;
		}
		public static string GetFileExtension(string fileName) {
			string result = Path.GetExtension(fileName).ToLower();
			if(result.StartsWith(".")) {
				result = result.Remove(0, 1);
			}
			return result;
		}
		public void Process() {
			Process(RootPath);
		}
		/// <summary>
		/// Handles this folder's files before descending depth first; each subfolder gets the same
		/// masks.
		/// </summary>
		private void Process(string path) {
			ProcessFiles(path, "*.csproj", "*.vbproj", "*.aspx", "*.ascx", "*.master", "web.config", "*.skin");
			if(Recursion) {
				string[] subDirs = Directory.GetDirectories(path);
			    foreach(string subdir in subDirs) {
					Process(subdir);
				}
			}
		}
		/// <summary>
		/// Only files found by a mask are expanded through GetFilesFromProject. The list is not
		/// deduplicated, so a page both found by a mask and listed in a project is processed once
		/// for each, and pages a project lists in a subfolder are handled again when recursion
		/// reaches that folder.
		/// </summary>
		private void ProcessFiles(string path, params string[] masks) {
			ArrayList files = new ArrayList();
			foreach(string mask in masks) {
				files.AddRange(Directory.GetFiles(path, mask));
			}
			ArrayList filesFromProjects = new ArrayList();
			for(int i = 0; i < files.Count; i++) {
				filesFromProjects.AddRange(GetFilesFromProject((string)files[i]));
			}
			files.AddRange(filesFromProjects);
			files.AddRange(GetResourcesFrom_App_GlobalResources(path));
			foreach(string file in files) {
				ProcessFile(file);
			}
		}
		/// <summary>
		/// A missing folder or any error gives an empty list.
		/// </summary>
		private ICollection GetResourcesFrom_App_GlobalResources(string path) {
			try {
				string projectPath = Path.Combine(path, "App_GlobalResources");
				if(Directory.Exists(projectPath)) {
					return Directory.GetFiles(projectPath, "*.resx");
				}
			} catch { }
			return new string[] { };
		}

		/// <summary>
		/// Three scans of the project text: &lt;File RelPath&gt; entries, swapped for a matching
		/// Link value when one exists, and &lt;EmbeddedResource Include&gt; entries keep
		/// licenses.licx and .resx files; &lt;Compile Include&gt; or &lt;File RelPath&gt; entries
		/// keep pages, user controls, master pages and skins. Non-project names and any read or
		/// regex error give an empty array.
		/// </summary>
		private string[] GetFilesFromProject(string projectFileName) {
			if(!IsProjectFile(projectFileName)) {
				return new string[] { };
			}
			try {
				ArrayList list = new ArrayList();

				string text = ReadFile(projectFileName);

				// Get from <File RelPath= or <Compile Include=:
				MatchCollection matches = Regex.Matches(text, "<File\\s*RelPath\\s*=\\s*\"(?<ResourceFile>[^\"]+)\"", RegexOptions.CultureInvariant);
				// Link values are collected once for the whole project and searched per RelPath by
				// GetLinkForFile.
				MatchCollection matchesLinks = Regex.Matches(text, "Link\\s*=\\s*\"(?<LinkFile>[^\"]+)\"", RegexOptions.CultureInvariant);
				foreach(Match match in matches) {
					string file = match.Groups["ResourceFile"].Value;
					string link = GetLinkForFile(file, matchesLinks);
					AddProjectFileToList(list, link != "" ? link : file, projectFileName, "licenses.licx", ".resx");
				}
				matches = Regex.Matches(text, "<EmbeddedResource\\s*Include\\s*=\\s*\"(?<ResourceFile>[^\"]*)\"");
				foreach(Match match in matches) {
					AddProjectFileToList(list, match.Groups["ResourceFile"].Value, projectFileName, "licenses.licx", ".resx");
				}
				matches = Regex.Matches(text, "(<Compile\\s*Include\\s*=\\s*\"(?<File>[^\"]*)\")|(<File\\s*RelPath\\s*=\\s*\"(?<File>[^\"]*)\")");
				foreach(Match match in matches) {
					AddProjectFileToList(list, match.Groups["File"].Value, projectFileName, ".aspx", ".ascx", ".master", ".skin");
				}
				return (string[])list.ToArray(typeof(string));
			} catch {
				return new string[] { };
			}
		}

		/// <summary>
		/// Returns the first Link value containing the file name after its first character.
		/// Example: file "Form1.resx" and link "..\Shared\Form1.resx" give index 10, so the link is
		/// used; a link equal to the file name gives 0 and is skipped. No hit returns "".
		/// </summary>
		private string GetLinkForFile(string @file, MatchCollection matchesLinks) {
			foreach (Match match in matchesLinks) {
				string aLink = match.Groups["LinkFile"].Value;
				if (aLink.IndexOf(@file)>0)
					return aLink;
			}
			return "";
		}

		/// <summary>
		/// Turns %XY sequences into one character valued X*16+Y, taking X and Y each as its offset
		/// from '0'; "a%20b" becomes "a b". A '%' in the last position is kept as is.
		/// </summary>
		private static string PatchNameForPercents(string originalFileName) {
			if(originalFileName.IndexOf('%') < 0) {
				return originalFileName;
			}
			string fileName = string.Empty;
			for(int i = 0; i < originalFileName.Length; i++) {
				if(originalFileName[i] == '%') {
					if(originalFileName.Length < i + 2) {
						fileName += '%';
						continue;
					}
					i++;
					int c = Convert.ToInt32(originalFileName[i] - '0') * 16;
					i++;
					c += Convert.ToInt32(originalFileName[i] - '0');
					fileName += (char)c;

				} else {
					fileName += originalFileName[i];
				}
			}
			return fileName;
		}

		/// <summary>
		/// Stores the project's encoding under the decoded full path so ReadFile and WriteFile
		/// later use it for that file.
		/// </summary>
		private void AddProjectFileToList(ArrayList list, string file, string projectFile, params string[] fileEnds) {
			string result = GetFileFromProjectFile(file, projectFile, fileEnds);
			if(result == string.Empty) {
				return;
			}
			result = PatchNameForPercents(result);
			list.Add(result);
			encodingHash[result] = GetEncoding(projectFile);
		}
		/// <summary>
		/// The path is resolved against the project's folder; endings are compared with the
		/// lowercased name, so they must be given lowercase. An empty string means no ending
		/// matched.
		/// </summary>
		private string GetFileFromProjectFile(string file, string projectFile, params string[] fileEnds) {
			string fileLower = file.ToLower();
			string fileFullPath = Path.Combine(Path.GetDirectoryName(projectFile), file); ;
			foreach(string ending in fileEnds) {
				if(fileLower.EndsWith(ending)) {
					return fileFullPath;
				}
			}
			return string.Empty;
		}
		private string ReadFile(string fileName) {
			StreamReader sr = new StreamReader(fileName, GetEncoding(fileName));
			string result = sr.ReadToEnd();
			sr.Close();
			return result;
		}
		/// <summary>
		/// Lookup order: encodingHash, then UTF-8 for any non-project file, then for project files
		/// a first byte of '&lt;' means no byte order mark and selects Encoding.Default; anything
		/// else, including an empty file whose ReadByte gives -1, selects UTF-8. An open failure
		/// also falls back to UTF-8.
		/// </summary>
		private Encoding GetEncoding(string fileName) {
			if(encodingHash.ContainsKey(fileName)) {
				return (Encoding)encodingHash[fileName];
			} else {
				// For test of project file (*.csproj or *.vbproj) encoding:
				if(!IsProjectFile(fileName)) {
					return Encoding.UTF8;
				}
				try {
					using(FileStream fs = File.OpenRead(fileName)) {
						char c = (char)fs.ReadByte();
						if(c == '<') {
							return Encoding.Default;
						} else {
							return Encoding.UTF8; // BOM
						}
					}
				} catch {
					
				}
				return Encoding.UTF8;
			}
		}
		/// <summary>
		/// Clears attributes such as read-only first so the delete or move can proceed. With
		/// backups on, the file becomes name.bak, replacing any older backup; a missing file is
		/// left alone.
		/// </summary>
		private void DeleteFile(string fileName) {
			if(File.Exists(fileName)) {
				File.SetAttributes(fileName, FileAttributes.Normal);
				if(createBackup) {
					string backupFile = fileName + ".bak";
					if(File.Exists(backupFile)) {
						File.Delete(backupFile);
					}
					File.Move(fileName, backupFile);
				} else {
					File.Delete(fileName);
				}
			}
		}
		private bool WriteFile(string fileName, string text) {
			try {
				// The encoding must be read before DeleteFile: for a project file it is sniffed
				// from the existing bytes, and once the file is gone the sniff would fall back to
				// UTF-8.
				Encoding encode = GetEncoding(fileName);
				DeleteFile(fileName);
				StreamWriter sw = new StreamWriter(fileName, false, encode);
				sw.Write(text);
				sw.Close();
				return true;
			} catch(Exception ex) {
				DoSendNotification(string.Format("error writing file:{0}{1}", Environment.NewLine, ex.Message), true);
			}
			return false;
		}
		/// <summary>
		/// Display only. Example: root C:\Src and file C:\Src\Web\a.aspx give ..\\Web\a.aspx, then
		/// ..\Web\a.aspx once doubled backslashes collapse. Paths not starting with the root are
		/// returned unchanged.
		/// </summary>
		private string GetRelativeFileName(string fileName) {
			if(fileName.IndexOf(RootPath) == 0) {
				fileName = fileName.Replace(RootPath, @"..\");
				fileName = fileName.Replace(@"\\", @"\");
			}
			return fileName;
		}
		/// <summary>
		/// Writes one notification line per file: "# Processing name  -  " followed by OK or
		/// SKIPPED, or by an error text that ends the line. A read or write error leaves the method
		/// before OK is sent; text is written only when the updaters return true.
		/// </summary>
		private void ProcessFile(string fileName) {
			DoSendNotification(string.Format("# Processing {0}", GetRelativeFileName(fileName)), false);
			#region	reading
			string text;	// source file
			try {
				text = ReadFile(fileName);
			} catch(Exception ex) {
				DoSendNotification(string.Format("error reading file:{0}{1}", Environment.NewLine, ex.Message), true);
				return;
			}
			#endregion
			bool isOK = ProcessFileText(ref text, fileName);
			if(isOK) {
				if(!WriteFile(fileName, text)) {
					return;
				}
			}
			DoSendNotification(isOK);
		}
		/// <summary>
		/// Virtual so subclasses can add work around the updater pass, as XAFFileProcessor does.
		/// </summary>
		public virtual bool ProcessFileText(ref string text, string fileName) {
			return fileUpdaters.Process(ref text, fileName);
		}

		private void DoSendNotification(bool isOK) {
			DoSendNotification(((isOK) ? "OK" : "SKIPPED") + "\r\n");
		}
		private void DoSendNotification(string text, bool newLine) {
			DoSendNotification(text + (newLine ? "\r\n" : "  -  "));
		}
		protected void DoSendNotification(string text) {
			if(SendNotification != null) {
				SendNotification(text);
			}
		}
	}
}
