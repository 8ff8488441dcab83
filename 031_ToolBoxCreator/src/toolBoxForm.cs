/*
 * Registers or removes component toolbox entries in Visual Studio 2005 and 2008 from the command
 * line, showing progress in a small topmost window or reporting it to another window through
 * WM_COPYDATA. Main parses the switches into instance fields and checks which IDE versions are
 * installed. It asks the user to close running IDE instances, validates the requested names
 * against the static products table, then calls Execute once per version with vsVersion set.
 * ExecuteNonWpf collects component types from the product assemblies by reflection, sorts them by
 * tab, starts the IDE through its DTE automation object and adds them through a helper package
 * that is written to the registry around that start-up; ExecuteWpf writes registry entries for WPF
 * assemblies instead. Products map to platforms, which decide tab names and path lookup, and most
 * failures are logged and recorded in hasErrors, which becomes the exit code.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;
using System.Resources;
using System.Security;
using System.Web.UI;
using System.Web.UI.Design;

using Microsoft.Win32;

using EnvDTE;

namespace ToolBoxCreator {
    public class toolBoxForm : System.Windows.Forms.Form
    {
        #region Imports
        /// <summary>
        /// Ansi marshalling; the managed SendMessage overload below passes the notify action as
        /// wParam and the text inside a COPYDATASTRUCT, so WM_COPYDATA delivers it to the window
        /// given by /HANDLE.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Ansi)]
        static extern IntPtr SendMessage(
        IntPtr hWnd,      //HWND
        int msg,           //UINT
        int wParam,      //WPARAM
        ref COPYDATASTRUCT lParam
        );

        /// <summary>
        /// Sequential layout so the struct matches the native COPYDATASTRUCT the receiving window
        /// reads; lpData points at unmanaged ANSI text and cbData carries its length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion

        #region Static fields

        internal const int WM_USER = 0x400;
        /// <summary>
        /// User-range message number, 0x400 + 555 = 0x62B.
        /// </summary>
        internal const int WM_NOTIFYTOOLBOX = WM_USER + 555;
        /// <summary>
        /// Standard WM_COPYDATA message id, the message the SendMessage overload below sends.
        /// </summary>
        internal const int WM_COPYDATA = 0x4A;

        private const string ExpressAppFrameworkAppName = "eXpressAppFramework";

        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        /// <summary>
        /// Set by any logged failure; Main turns it into exit code 1 even when the run otherwise
        /// completes.
        /// </summary>
        private bool hasErrors = false;

        /// <summary>
        /// Deadline in Environment.TickCount milliseconds for the wait loop in CloseForm.
        /// </summary>
        private int tick;

        /// <summary>
        /// Window handle parsed from /HANDLE; when nonzero, Notify sends messages to it instead of
        /// writing the labels, and IsSilent parks the form off screen.
        /// </summary>
        private int notifyHandle = 0;
        /// <summary>
        /// From /TAB; when nonempty it overrides every component's tab in
        /// GetTabName(ComponentInfo).
        /// </summary>
        private string tabName = "";
        /// <summary>
        /// Assembly folder from /PATH, trailing spaces, quotes and backslashes trimmed; when it
        /// stays empty autoDetectPath is set and ExecuteNonWpf refills it per component from the
        /// registry.
        /// </summary>
        private string path = "";
        /// <summary>
        /// Names gathered from /APP, /INI and /PLATFORM in argument order; duplicates are kept, so
        /// a repeated name is processed twice.
        /// </summary>
        private ArrayList appNames = new ArrayList();
        /// <summary>
        /// Static so the static Log methods can reach it; opened by /LOG and closed once at the end
        /// of Main.
        /// </summary>
        private static TextWriter log = null;
        /// <summary>
        /// 80 or 90; Run sets it before each Execute and the registry and DTE helpers read it
        /// instead of taking a parameter.
        /// </summary>
        private int vsVersion = 0;
        private bool removeAction = false;
        private bool showApps = false;
        /// <summary>
        /// Set by ParseArgs when no /PATH was given; makes GetDllPath and ExecuteNonWpf take the
        /// folder from GetPath.
        /// </summary>
        private bool autoDetectPath = false;
        /// <summary>
        /// Replaces {0} in each product assembly template, is appended to tab names starting with
        /// "DX:", e.g. "DX: Win" becomes "DX: Win.v9.1", and names the registry key read by
        /// GetPath.
        /// </summary>
        private string dllSuffix = "v9.1";
        /// <summary>
        /// True once a /PLATFORM switch, or the framework name given through /APP or /INI, was
        /// seen; it enables the load-by-name fallback in GetComponents and suppresses Error
        /// notifications in RegisterComponent.
        /// </summary>
        private bool processingPlatform = false;
        /// <summary>
        /// From /LEAVEPACKAGE; keeps the helper package registration after the IDE instance is
        /// created.
        /// </summary>
        private bool leavePackage = false;
        /// <summary>
        /// Names the AutoLoadPackages subkey under which RegisterPackage adds the helper package;
        /// UnRegisterPackage opens the same subkey to remove it.
        /// </summary>
        private static Guid loadGuid = new Guid("ADFC4E64-0397-11D1-9F4E-00A0C911004F");

        #endregion

        /// <summary>
        /// Only builds the controls; Main parses the arguments afterwards through ParseArgs.
        /// </summary>
        public toolBoxForm(string[] args)
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fixed dialog with an image on the left and two labels that ShowHelp writes
        /// into; the form has no control box, stays topmost and is centred unless IsSilent moves it
        /// off screen.
        /// </summary>
        void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(toolBoxForm));
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(5, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(61, 52);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.0F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(1)));
            this.label1.Location = new System.Drawing.Point(79, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(379, 24);
            this.label1.TabIndex = 1;
            this.label2.Location = new System.Drawing.Point(79, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(379, 24);
            this.label2.TabIndex = 2;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 62);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                     this.label2,
                                                     this.label1,
                                                     this.pictureBox1
                                                 });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "toolBoxForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// ParseArgs must run first because IsSilent reads notifyHandle and the later checks read
        /// showApps and appNames. Exit code is 0 when no supported IDE is installed or the user
        /// cancels, 1 when no or no known product was requested, and otherwise 1 only if hasErrors
        /// was set.
        /// </summary>
        [System.STAThread()]
        static int Main(string[] args)
        {

            toolBoxForm form = new toolBoxForm(args);
            try
            {
                form.ParseArgs(args);
                Log("Version - " + form.dllSuffix);
                // Both versions are probed by COM ProgID; the run ends with success when neither
                // is registered.
                bool noVS2005 = form.IsNotExistVS(80);
                if (noVS2005) Log("VS 2005 not found");
                bool noVS2008 = form.IsNotExistVS(90);
                if (noVS2008) Log("VS 2008 not found");
                if (noVS2005 && noVS2008) return 0;

                // True only when the user chose Cancel while an IDE process was still running.
                if (form.CloseVSQuestion())
                {
                    Log("Cancel");
                    return 0;
                }
                if (!form.IsSilent(args))
                {
                    form.Show();
                    Log("Form shown");
                }
                // The listing runs before the name checks, so /SHOWAPPS works without any /APP
                // switch.
                if (form.ShowApps)
                {
                    Log("Print supported apps");
                    form.PrintHelp(2);
                    return 0;
                }
                // appNames can only be filled from arguments, so an empty argument list also ends
                // here with the usage error.
                if (form.AppNames.Count == 0 || args.Length == 0)
                {
                    Log("Supported apps not found");
                    form.PrintHelp(0);
                    return 1;
                }
                // Passes as soon as one requested name is a known top-level product; other unknown
                // names then return null from GetProduct and are skipped later.
                if (!form.CheckApp(form.AppNames))
                {
                    Log("Wrong app names");
                    form.PrintHelp(1);
                    return 1;
                }
                // Each version runs in its own Run call, so a failure for one version is logged
                // and the next is still attempted.
                int[] versions = form.GetVSVersion(args);
                for (int i = 0; i < versions.Length; i++)
                {
                    Log("Registering items for {0}", versions[i]);
                    Run(form, args, versions[i]);
                }
                Log("Form closing");
                // CloseForm waits two seconds before closing so the last message stays readable.
                form.CloseForm();
                Log("Form closed");

            }
            catch (System.Exception ex)
            {
                form.hasErrors = true;
                LogException(ex);
            }
            // Closed after everything, including output from the outer catch, has been written.
            if (log != null)
                log.Close();
            return form.hasErrors ? 1 : 0;
        }

        /// <summary>
        /// Assigns vsVersion before Execute because every helper below reads the field; exceptions
        /// are logged per version and only set hasErrors.
        /// </summary>
        static void Run(toolBoxForm form, string[] args, int version)
        {
            try
            {
                form.vsVersion = version;
                form.Execute(args);
            }
            catch (System.Exception ex)
            {
                Log("Failed registering for {0}", version);
                form.hasErrors = true;
                LogException(ex);
            }

        }
        /// <summary>
        /// MakeTransparent without a colour uses the bitmap's lower-left pixel colour as the
        /// transparent colour.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            ((System.Drawing.Bitmap)(pictureBox1.Image)).MakeTransparent();
        }
        /// <summary>
        /// An empty argument leaves that label unchanged, which lets Notify update only the second
        /// line.
        /// </summary>
        private void ShowHelp(string s1, string s2)
        {
            if (s1 != "") label1.Text = s1;
            if (s2 != "") label2.Text = s2;
            this.Refresh();
            // No message loop runs; under Mono the window paints only when its messages are handled.
            Application.DoEvents();
        }
        /// <summary>
        /// Returns the text after the last dot, e.g. "A.B.Grid" gives "Grid"; with no dot
        /// LastIndexOf gives -1, a becomes 0 and the string is returned whole.
        /// </summary>
        private string ShortName(string s)
        {
            int a = s.LastIndexOf(".") + 1;
            if (a > 0) return s.Substring(a, s.Length - a);
            return s;
        }
        private void CloseForm()
        {
            CloseForm(2000);
        }
        /// <summary>
        /// Spins on Environment.TickCount for i milliseconds without processing messages, then
        /// closes. The remaining time is a difference, so in the default unchecked context it
        /// survives the wrap from int.MaxValue to negative: tick = int.MinValue + 500 and TickCount
        /// = int.MaxValue - 1499 still give 2000.
        /// </summary>
        private void CloseForm(int i)
        {
            try
            {
                tick = Environment.TickCount + i;
                do { } while ((tick - Environment.TickCount) > 0);
                this.Close();
            }
            catch (Exception ex)
            {
                Log("Error on form close");
                hasErrors = true;
                LogException(ex);
            }
        }

        /// <summary>
        /// Every line goes to the console; when /LOG opened a file the line is also written there
        /// and flushed at once, so the file is complete even if the process stops early.
        /// </summary>
        private static void Log(string s)
        {
            if (log != null)
            {
                log.WriteLine(s);
                log.Flush();
            }
            Console.WriteLine(s);
        }

        /// <summary>
        /// Same as Log(string), with composite formatting applied by both writers.
        /// </summary>
        private static void Log(string s, params object[] arg)
        {
            if (log != null)
            {
                log.WriteLine(s, arg);
                log.Flush();
            }
            Console.WriteLine(s, arg);
        }

        /// <summary>
        /// Walks the InnerException chain, logging message and stack of each level, then lists the
        /// loaded assemblies once.
        /// </summary>
        private static void LogException(System.Exception e)
        {
            do
            {
                Log("Error - {0}", e.Message);
                Log("Stack - {0}", e.StackTrace);

                ReflectionTypeLoadException explicitException = e as ReflectionTypeLoadException;
                if (explicitException != null)
                {
                    int counter = 0;
                    foreach (Exception ex in explicitException.LoaderExceptions)
                    {
                        Log("  LoaderException - {0}", ex.Message);
                        counter++;
                        // The test follows the increment, so at most four loader exceptions are
                        // logged per ReflectionTypeLoadException.
                        if (counter > 3)
                            break;
                    }
                }
                e = e.InnerException;
            } while (e != null);

            Log("Loaded Modules");
            // Lists every assembly in the domain with its code base, showing which copies were
            // actually loaded when a type failed.
            foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                Log("\n\t{0}\n\t\t{1}", ass.FullName, ass.CodeBase);
            }
        }

        public bool ShowApps
        {
            get { return showApps; }
        }
        public bool RemoveAction
        {
            get { return removeAction; }
        }
        public string TabName
        {
            get { return tabName; }
        }
        /// <summary>
        /// Returns the live list, not a copy; ParseArgs is the only code shown that adds to it.
        /// </summary>
        public ArrayList AppNames
        {
            get { return appNames; }
        }
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// /80 and /90 select versions; with neither, both are returned, e.g. only /APP:X gives
        /// [80, 90]. A repeated switch repeats its version, and Main then runs that version twice.
        /// </summary>
        private int[] GetVSVersion(string[] args)
        {
            ArrayList arr = new ArrayList();
            foreach (string temp in args)
            {
                if (temp == "/80") arr.Add(80);
                if (temp == "/90") arr.Add(90);
            }
            if (arr.Count == 0)
            {
                arr.Add(80);
                arr.Add(90);
            }
            return arr.ToArray(typeof(int)) as int[];
        }
        /// <summary>
        /// Switch names are matched case-insensitively on argUpper, but values are cut from the
        /// original arg so their case is kept. Each argument is tested against every switch in
        /// turn, and a rewrite of argUpper by an earlier test changes which later tests match.
        /// </summary>
        private void ParseArgs(string[] args)
        {
            foreach (string arg in args)
            {
                string argUpper = arg.ToUpper();
                if (argUpper.StartsWith("/LOG:"))
                {
                    try
                    {
                        // An unopenable path is ignored and output stays on the console only.
                        log = new StreamWriter(arg.Substring(5));
                    }
                    catch { }
                }
                if (argUpper.StartsWith("/TAB:"))
                {
                    tabName = arg.Substring(5);
                    Log("Tab Name = {0}", tabName);
                }
                if (argUpper.StartsWith("/PATH:"))
                {
                    path = arg.Substring(6);
                    // A trailing backslash or a stray quote from shell quoting is removed, so
                    // C:\Libs\ and C:\Libs\" both become C:\Libs.
                    path = path.TrimEnd(" \"\\".ToCharArray());
                    Log("Assembly Path = {0}", path);
                }
                if (argUpper.StartsWith("/HANDLE:"))
                {
                    try
                    {
                        // Convert.ToInt32 expects a decimal number; a bad value is logged, marks
                        // the run as failed and leaves notifyHandle at 0.
                        notifyHandle = Convert.ToInt32(arg.Substring(8));
                        Log("Handle = {0}", notifyHandle);
                    }
                    catch (Exception ex)
                    {
                        Log("Wrong handle - {0}", arg.Substring(8));
                        hasErrors = true;
                        LogException(ex);
                    }
                }
                // Because argUpper now starts with /PLATFORM:, the /APP: test further down no
                // longer matches this argument, while the /PLATFORM: test does.
                if (argUpper.StartsWith("/APP:" + ExpressAppFrameworkAppName.ToUpper()))
                {
                    // Special case: /APP:eXpressAppFramewok - means that all modules must be installed!
                    argUpper = "/PLATFORM:" + ExpressAppFrameworkAppName.ToUpper();
                }
                if (argUpper.StartsWith("/INI:"))
                {
                    string iniPath = arg.Substring(5);
                    try
                    {
                        // Only the first line is read; it holds semicolon-separated names like an
                        // /APP value, or the framework name alone, which is expanded like
                        // /PLATFORM.
                        StreamReader stream = new StreamReader(iniPath);
                        string data = stream.ReadLine();
                        Log("App Names - {0}", data);
                        if (data.ToUpper() == ExpressAppFrameworkAppName.ToUpper())
                        {
                            // Special case: /APP:eXpressAppFramewok - means that all modules must be installed!
                            argUpper = "/PLATFORM:" + ExpressAppFrameworkAppName.ToUpper();
                        }
                        else
                        {
                            appNames.AddRange(data.Split(';'));
                        }
                    }
                    catch (Exception ex)
                    {
                        Log("Wrong ini path - {0}", iniPath);
                        hasErrors = true;
                        LogException(ex);
                    }
                }
                // The value plus ';' is searched for each platform name followed by ';', so
                // /PLATFORM:Win;Web becomes "WIN;WEB;" and matches Win and Web but not WinCommon.
                // Every matching platform adds all its product names; for the framework name that
                // covers each platform entry that shares it.
                if (argUpper.StartsWith("/PLATFORM:"))
                {
                    processingPlatform = true;
                    string platform = argUpper.Substring(10) + ";";
                    foreach (Platform item in platforms)
                    {
                        Log("Platforms");
                        if (platform.IndexOf(item.PlatformName.ToUpper() + ";") != -1)
                        {
                            foreach (string name in item.ProductNames)
                            {
                                appNames.Add(name);
                                Log("\t{0}", name);
                            }
                        }
                    }
                }
                // Names are added as written; GetProduct and CheckApp compare case-sensitively, so
                // case must match the products table.
                if (argUpper.StartsWith("/APP:"))
                {
                    string appName = arg.Substring(5);
                    Log("App Names - {0}", appName);
                    appNames.AddRange(appName.Split(';'));
                }
                if (argUpper.StartsWith("/SHOWAPPS"))
                {
                    showApps = true;
                }
                if (argUpper.StartsWith("/LEAVEPACKAGE"))
                {
                    leavePackage = true;
                }
                // Only an exact /REMOVE, in any case, sets removal; every other argument logs
                // "Adding", so the log has one such line per argument.
                if (argUpper == "/REMOVE")
                {
                    removeAction = true;
                    Log("Removing");
                }
                else
                {
                    Log("Adding");
                }
            }
            // Decided after all arguments, so the position of /PATH on the command line does not
            // matter.
            if (path == "")
            {
                autoDetectPath = true;
                Log("Autodetect path");
            }
        }
        /// <summary>
        /// Repeats the prompt after each OK until no devenv process remains; returns true only on
        /// Cancel, which makes Main exit with 0.
        /// </summary>
        private bool CloseVSQuestion()
        {
            while (IsOpenVS())
            {
                Log("Close VS");
                if (MessageBox.Show(
                    this, "Setup has found that MS Visual Studio .NET is running.\r\n" +
                    "Please close it and click the OK button to continue the installation process.\r\n" +
                    "To skip this operation click Cancel.",
                    "Setup Wizard",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning
                    ) == DialogResult.Cancel
                    )
                {
                    return true;
                }
            }
            return false;
        }
        private bool IsOpenVS()
        {
            // Looked up by name: under Mono, reading the name of a process that has just exited throws.
            return System.Diagnostics.Process.GetProcessesByName("devenv").Length > 0;
        }
        /// <summary>
        /// Maps 80 and 90 to their automation ProgIDs; any other version throws ArgumentException,
        /// as GetIde and VisualStudioNumber below do.
        /// </summary>
        private string VisualStudioID(int version)
        {
            switch (version)
            {
                case 80:
                    return "VisualStudio.DTE.8.0";
                case 90:
                    return "VisualStudio.DTE.9.0";
                default: throw new ArgumentException();
            }
        }
        private IDE GetIde(int version)
        {
            switch (version)
            {
                case 80:
                    return IDE.VS2005;
                case 90:
                    return IDE.VS2008;
                default: throw new ArgumentException();
            }
        }
        /// <summary>
        /// Version segment used in every HKLM Software\Microsoft\VisualStudio path built here.
        /// </summary>
        private string VisualStudioNumber(int version)
        {
            switch (version)
            {
                case 80:
                    return "8.0";
                case 90:
                    return "9.0";
                default: throw new ArgumentException();
            }
        }
        /// <summary>
        /// A null type from the ProgID lookup counts as not installed; the false argument asks for
        /// null rather than an exception.
        /// </summary>
        private bool IsNotExistVS(int version)
        {
            Type type = VisualStudioStandIn.ComActivation.GetTypeFromProgID(VisualStudioID(version), false);
            return (type == null);
        }
        /// <summary>
        /// Silent when any argument starts with /Q or a notify handle was parsed; the window is
        /// moved to -10000,-10000 at zero size instead of being hidden, and Main still shows it.
        /// The handle test sits inside the loop, so with no arguments the result is false, and any
        /// exception while moving the form counts as silent.
        /// </summary>
        protected bool IsSilent(string[] args)
        {
            try
            {
                foreach (string s in args)
                {
                    string s1 = s.ToUpper();
                    if (s1.StartsWith("/Q") || (notifyHandle != 0))
                    {
                        StartPosition = FormStartPosition.Manual;
                        this.Left = -10000;
                        this.Top = -10000;
                        this.Width = 0;
                        this.Height = 0;
                        return true;
                    }
                }
                return false;
            }
            catch { return true; }
        }
        /// <summary>
        /// Codes: 0 means no arguments, 1 means no known product name, 2 lists the supported
        /// products; codes 0 and 1 close after two seconds.
        /// </summary>
        protected virtual void PrintHelp(int code)
        {
            switch (code)
            {
                case 0:
                    ShowHelp("Error: ", "Command line arguments is empty...");
                    CloseForm();
                    break;
                case 1:
                    ShowHelp("Error:", "Wrong ProductName!");
                    CloseForm();
                    break;
                case 2:
                    // Grows the window and the second label by 150 pixels to fit the list, which
                    // then stays visible for seven seconds.
                    Height += 150;
                    label2.Height += 150;
                    PrintApps();
                    CloseForm(7000);
                    break;
            }
        }
        /// <summary>
        /// Lists only top-level entries of products, deduplicated through the Hashtable keys and
        /// sorted with the default comparer, one per line with a three-space indent.
        /// </summary>
        protected virtual void PrintApps()
        {
            Hashtable uniquenames = new Hashtable();
            foreach (ProductItem item in products)
            {
                uniquenames[item.AppName] = 1;
            }
            ArrayList list = new ArrayList();
            list.AddRange(uniquenames.Keys);
            list.Sort();
            string s = "";
            foreach (string name in list)
            {
                s = s + "   " + name + "\r\n";
            }
            ShowHelp("Supported products:", s);
        }
        /// <summary>
        /// True as soon as one requested name equals a top-level product AppName, compared
        /// case-sensitively; a name known only as a sub-product fails.
        /// </summary>
        protected virtual bool CheckApp(ArrayList appNames)
        {
            foreach (ProductItem item in products)
            {
                foreach (string name in appNames)
                {
                    if (item.AppName == name) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes the helper package entry under the version's Packages key, adds its GUID under
        /// the AutoLoadPackages subkey named by loadGuid, and adds a value for it under Menus.
        /// Writing below HKLM requires administrative rights.
        /// </summary>
        private void RegisterPackage(int vs)
        {
            RegistryKey key =
                    Registry.LocalMachine.OpenSubKey(
                    "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\Packages", true);
            RegistryKey toolBoxPackageKey = key.CreateSubKey(typeof(ToolBoxPackage).GUID.ToString("B"));
            toolBoxPackageKey.SetValue("", "DX Toolbox Package", RegistryValueKind.String);
            toolBoxPackageKey.SetValue("Class", typeof(ToolBoxPackage).FullName, RegistryValueKind.String);
            // CodeBase is the local file path of the assembly that defines ToolBoxPackage,
            // converted from its file URI.
            toolBoxPackageKey.SetValue("CodeBase", new Uri(typeof(ToolBoxPackage).Assembly.CodeBase).LocalPath, RegistryValueKind.String);
            toolBoxPackageKey.SetValue("InprocServer32", System.IO.Path.Combine(Environment.SystemDirectory, "mscoree.dll"), RegistryValueKind.String);
            toolBoxPackageKey.SetValue("ID", vs, RegistryValueKind.DWord);
            toolBoxPackageKey.SetValue("MinEdition", "Standard", RegistryValueKind.String);
            toolBoxPackageKey.SetValue("ProductVersion", "2.0", RegistryValueKind.String);
            toolBoxPackageKey.SetValue("ProductName", "Toolbox Installer", RegistryValueKind.String);
            toolBoxPackageKey.SetValue("CompanyName", "Example Components Inc.", RegistryValueKind.String);

            // The value name is the package GUID and its value is 0, under the loadGuid subkey.
            key = Registry.LocalMachine.OpenSubKey(
                "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\AutoLoadPackages", true);
            toolBoxPackageKey = key.CreateSubKey(loadGuid.ToString("B"));
            toolBoxPackageKey.SetValue(typeof(ToolBoxPackage).GUID.ToString("B"), 0, RegistryValueKind.DWord);

            key = Registry.LocalMachine.OpenSubKey(
                "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\Menus", true);
            key.SetValue(typeof(ToolBoxPackage).GUID.ToString("B"), ",1000,1", RegistryValueKind.String);
        }
        /// <summary>
        /// Reverses RegisterPackage: deletes the package subkey tree and the two values. The
        /// AutoLoadPackages key itself is opened read-only, and only its loadGuid subkey is opened
        /// writable, which is all DeleteValue needs.
        /// </summary>
        private void UnRegisterPackage(int vs)
        {
            RegistryKey key =
                Registry.LocalMachine.OpenSubKey(
                    "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\Packages", true);
            key.DeleteSubKeyTree(typeof(ToolBoxPackage).GUID.ToString("B"));
            key = Registry.LocalMachine.OpenSubKey(
                "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\AutoLoadPackages");
            key = key.OpenSubKey(loadGuid.ToString("B"), true);
            key.DeleteValue(typeof(ToolBoxPackage).GUID.ToString("B"));

            key = Registry.LocalMachine.OpenSubKey(
                "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vs) + "\\Menus", true);
            key.DeleteValue(typeof(ToolBoxPackage).GUID.ToString("B"));
        }
        /// <summary>
        /// Non-WPF first, then WPF; ExecuteNonWpf catches its own exceptions, so the WPF step still
        /// runs when the IDE part failed.
        /// </summary>
        public void Execute(string[] args)
        {
            ExecuteNonWpf(args);
            ExecuteWpf(args);
        }
        public void ExecuteWpf(string[] args)
        {
            if (vsVersion != 90)// WPF controls only for VS 2008
                return;

            // Opened writable; a missing version key means no WPF work for this version.
            RegistryKey main = Registry.LocalMachine.OpenSubKey(
               "Software\\Microsoft\\VisualStudio\\" + VisualStudioNumber(vsVersion), true);
            if (main == null)
                return;

            Log("Regisering WPF components for visual studio {0}", vsVersion);
            // When this Toolbox subkey of the package GUID is absent, WPF registration is skipped.
            RegistryKey toolbox = main.OpenSubKey(@"Packages\{2c298b35-07da-45f1-96a3-be55d91c8d7a}\Toolbox", true);
            if (toolbox == null) return;
            Log("Toolbox package found");

            RegistryKey reg = main.OpenSubKey("ToolboxControlsInstaller", true);
            // Created on first use so ProcessWpfItems always has a parent key.
            if (reg == null)
                reg = main.CreateSubKey("ToolboxControlsInstaller");

            ProcessWpfItems(reg);

            // The cast requires a DWORD value; it is decremented on removal and incremented on
            // install, once per run regardless of how many assemblies changed.
            int count = (int)toolbox.GetValue("Default Items");
            Log("Default items {0}", count);
            toolbox.SetValue("Default Items", RemoveAction ? count - 1 : count + 1);
        }
        /// <summary>
        /// Only requested names that are top-level products on a platform with IsWpf set are
        /// processed.
        /// </summary>
        private void ProcessWpfItems(RegistryKey reg)
        {
            foreach (string name in AppNames)
            {
                ProductItem item = GetProduct(name);
                if (item != null && GetPlatform(name).IsWpf)
                    ProcessWpfItem(reg, item);
            }
        }
        /// <summary>
        /// Each assembly gets a subkey named by its formatted assembly name, holding the tab name
        /// as default value, the DLL path as CodeBase and WPFControls = "1"; on removal the subkey
        /// tree is deleted only if present. Sub-products are processed recursively with the same
        /// action.
        /// </summary>
        private void ProcessWpfItem(RegistryKey reg, ProductItem item)
        {
            string assemblyName = FormatAssemblyName(item);
            Log("AssemblyName {0}", assemblyName);
            if (RemoveAction)
            {
                Log("Removing assembly {0}", item.Assembly);
                RegistryKey key0 = reg.OpenSubKey(assemblyName);
                if (key0 != null)
                {
                    // The probe key is closed before its tree is deleted.
                    key0.Close();
                    reg.DeleteSubKeyTree(assemblyName);
                }
            }
            else
            {
                Log("Registring {0}", item.Assembly);
                RegistryKey key1 = reg.CreateSubKey(assemblyName);
                key1.SetValue("", GetTabName(item));
                key1.SetValue("CodeBase", GetDllPath(item));
                key1.SetValue("WPFControls", "1");
            }
            if (item.SubProducts == null)
                return;
            foreach (ProductItem subitem in item.SubProducts)
            {
                ProcessWpfItem(reg, subitem);
            }
        }
        /// <summary>
        /// Registers the helper package, creates the IDE instance, clears the target tabs, adds
        /// components when installing, quits the instance and runs the WinForms creator. Any
        /// exception ends this version with hasErrors set.
        /// </summary>
        public void ExecuteNonWpf(string[] args)
        {
            try
            {
                System.Type type = VisualStudioStandIn.ComActivation.GetTypeFromProgID(VisualStudioID(vsVersion), false);
                if (type == null)
                {
                    Log("Cannot find DTE");
                    return;
                }

                // Only non-WPF products that support this IDE, sorted by tab and priority; with
                // none, neither the registry nor the IDE is touched.
                ArrayList components = GetAllComponents(GetIde(vsVersion), false);

                if (components.Count == 0)
                    return;
                Notify(NotifyAction.Info,
                    (RemoveAction ? "Removing" : "Registering") +
                    " MS VS" + (vsVersion == 90 ? " 2008" : "2005") + " Toolbox icons...");

                // The package is registered before the IDE instance is created and removed in the
                // finally right after creation, even if creation throws, unless /LEAVEPACKAGE was
                // given.
                RegisterPackage(vsVersion);
                EnvDTE.DTE dte = null;
                // Paired with MessageFilter.Revoke in the outer finally, so it covers the whole
                // DTE session.
                MessageFilter.Register();
                try
                {
                    try
                    {
                        dte = Activator.CreateInstance(type) as EnvDTE.DTE;
                    }
                    finally
                    {
                        if (!leavePackage)
                            UnRegisterPackage(vsVersion);
                    }
                    // A null result means the created object did not cast to EnvDTE.DTE; the run
                    // is marked failed and this version ends.
                    if (dte == null)
                    {
                        hasErrors = true;
                        Log("Cannot open DTE {0}", vsVersion);
                        ShowHelp("*** Error:", "Can't create dte instance : VS.NET version - " + vsVersion);
                        return;
                    }
                    // The toolbox is reached through the automation object of the Toolbox tool
                    // window.
                    EnvDTE.Window w = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
                    EnvDTE.ToolBox tb = w.Object as EnvDTE.ToolBox;
                    EnvDTE.ToolBoxTabs tabs = tb.ToolBoxTabs;

                    // The first pass removes matching items from every target tab on install as
                    // well as removal, so reinstalling does not leave duplicates; a tab left with
                    // a single item is deleted.
                    foreach (string tabname in GetTabNames(components))
                    {
                        Log("Cleaning tab {0}", tabname);
                        EnvDTE.ToolBoxTab tab = FindOrCreateTab(tabs, tabname, false);
                        try
                        {
                            if (tab != null)
                            {
                                tab.Activate();
                                DestroyItems(tab, components);
                                if (tab.ToolBoxItems.Count == 1) tab.Delete();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log("Tab {0} cannot be deleted", tabname);
                            hasErrors = true;
                            LogException(ex);
                        }
                    }
                    // The install pass runs in sorted order, so components of one tab are added
                    // together and priority components come first.
                    if (!RemoveAction)
                    {
                        foreach (ComponentInfo info in components)
                        {
                            string tabname = GetTabName(info);
                            Log("Processing component {0} On tab {1}", info.Component.Name, tabname);
                            if (autoDetectPath)
                            {
                                // With autodetection the path is reread for each component; it is
                                // empty when the component's app has no platform or the key is
                                // missing, and the component is then skipped below.
                                path = GetPath(info.AppName);
                            }
                            EnvDTE.ToolBoxTab tab = FindOrCreateTab(tabs, tabname, true);
                            if (tab == null)
                            {
                                Log("Tab {0} not found");
                                // A tab that can be neither found nor created ends the install
                                // pass for this version.
                                return;
                            }
                            tab.Activate();
                            if (!RemoveAction)
                            {
                                if (Path != "")
                                {
                                    try
                                    {
                                        // A failure is logged and rethrown, ending this version;
                                        // the outer catch records it.
                                        RegisterComponent(tab, info);
                                    }
                                    catch
                                    {
                                        Log("Failed while creating component: {0}", info.Component.Name);
                                        throw;
                                    }
                                }
                            }
                            try
                            {
                                // A tab that still holds only one item after registration is
                                // removed.
                                if (tab.ToolBoxItems.Count == 1) tab.Delete();
                            }
                            catch (Exception ex)
                            {
                                Log("Tab {0} cannot be deleted", tabname);
                                hasErrors = true;
                                LogException(ex);
                            }
                        }
                    }
                    // Also clears these components from a tab with a fixed name, unless /TAB
                    // selected that same name, and deletes it when one item remains.
                    if (TabName != "Developer Express")
                    {
                        EnvDTE.ToolBoxTab tab = FindOrCreateTab(tabs, "Developer Express", false);
                        if (tab != null)
                        {
                            Log("Removing old tab");
                            tab.Activate();
                            DestroyItems(tab, components);
                            if (tab.ToolBoxItems.Count == 1) tab.Delete();
                        }
                    }
                }
                finally
                {
                    // Quit and the WinForms step run only when an instance was created, including
                    // when an earlier step threw.
                    if (dte != null)
                    {
                        Log("Quiting DTE");
                        {
                            dte.Quit();
                        }
                        Log("DTE Quit");
                        Log("Registering winform controls");
                        RunWinFormControlsCreator(RemoveAction);
                    }
                    MessageFilter.Revoke();
                }
            }
            catch (System.Exception ex)
            {
                Log("Failed registering for {0}", vsVersion);
                hasErrors = true;
                LogException(ex);
            }

        }
        /// <summary>
        /// Removal passes "RemoveDXControls"; install passes a single empty argument; the requested
        /// names go along unchanged.
        /// </summary>
        private void RunWinFormControlsCreator(bool removeAction)
        {
            string[] args;
            args = removeAction ? new string[] { "RemoveDXControls" } : new string[] { "" };
            new WinFormControlsCreator(args, appNames);
        }
        /// <summary>
        /// EnvDTE collections are 1-based, so the scan runs from 1 to Count; names match exactly
        /// and case-sensitively, and a missing tab is added only when create is true.
        /// </summary>
        private EnvDTE.ToolBoxTab FindOrCreateTab(ToolBoxTabs tabs, string name, bool create)
        {
            if (tabs == null)
            {
                return null;
            }
            for (int i = 1; i <= tabs.Count; i++)
            {
                EnvDTE.ToolBoxTab tab = tabs.Item(i);
                if (tab.Name == name) return tab;
            }
            if (create)
            {
                Log("Creating tab {0}", name);
                return tabs.Add(name);
            }
            return null;
        }
        /// <summary>
        /// Distinct tab names in first-seen order; components arrive sorted by tab, so the result
        /// is sorted too.
        /// </summary>
        private string[] GetTabNames(ArrayList components)
        {
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            foreach (ComponentInfo info in components)
            {
                string tabName = GetTabName(info);
                if (!result.Contains(tabName))
                {
                    result.Add(tabName);
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Collects ComponentInfo for each requested top-level product whose platform's IsWpf
        /// equals isWpf, then sorts with ComponentComparer. A name requested twice contributes its
        /// components twice.
        /// </summary>
        private ArrayList GetAllComponents(IDE ide, bool isWpf)
        {
            ArrayList list = new ArrayList();
            foreach (string name in AppNames)
            {
                ProductItem item = GetProduct(name);
                if (item != null && GetPlatform(name).IsWpf == isWpf)
                {
                    GetComponents(item, ide, list);
                }
            }
            list.Sort(new ComponentComparer(this));
            return list;
        }

        /// <summary>
        /// Open generic definitions are grouped with abstract types because neither can be created
        /// directly.
        /// </summary>
        private bool IsAbstract(Type type)
        {
            return type.IsAbstract || type.IsGenericTypeDefinition;
        }
        /// <summary>
        /// Skips items whose Ide flags lack the requested IDE, e.g. an item restricted to VS2008
        /// when collecting for VS2005. FullPath is set to the expected DLL path before loading and
        /// later becomes the code base of the toolbox item; sub-products are collected recursively.
        /// </summary>
        protected void GetComponents(ProductItem item, IDE ide, ArrayList list)
        {
            if ((item.Ide & ide) == 0)
            {
                return;
            }
            string assemblyName;
            string dllName = GetDllPath(item, out assemblyName);
            item.FullPath = dllName;
            Log("Dll - {0}", dllName);
            Assembly assembly = null;
            // When a platform was requested with an explicit path and the DLL is not in that
            // folder, the assembly is loaded by name instead, which also suits templates holding a
            // full assembly name, and its CodeBase becomes FullPath; if that fails too, the item
            // and its sub-products are skipped without setting hasErrors.
            if (processingPlatform && Path.Length > 0)
            {
                if (!File.Exists(dllName))
                {
                    Log("File was not found:" + dllName);
                    try
                    {
                        assembly = Assembly.Load(assemblyName);
                        item.FullPath = assembly.CodeBase;
                    }
                    catch { }
                    if (assembly == null) return;
                }
            }
            if (assembly == null)
            {
                try
                {
                    // A LoadFrom failure marks the run failed and skips the item together with its
                    // sub-products.
                    assembly = Assembly.LoadFrom(dllName);
                }
                catch (System.Exception ex)
                {
                    Log("Assembly load failure");
                    hasErrors = true;
                    LogException(ex);
                    return;
                }
            }
            // Only the listed type names are used, with no attribute filtering; a name that does
            // not resolve yields a null type, and the resulting exception is logged without
            // setting hasErrors.
            if (!String.IsNullOrEmpty(item.Components))
            {
                foreach (string typeName in item.Components.Split(';'))
                {
                    try
                    {
                        Type t = assembly.GetType(typeName);
                        string tabName = GetTabName(
                            Attribute.GetCustomAttributes(t, false));
                        list.Add(
                            new toolBoxForm.ComponentInfo(item, t, tabName));
                    }
                    catch (Exception ex)
                    {
                        Log("GetType failed - {0}", typeName);
                        LogException(ex);
                    }
                }
            }
            else
            {
                Type[] types;
                try
                {
                    // A GetTypes failure is rethrown, so it aborts component collection for the
                    // whole version.
                    types = assembly.GetTypes();
                }
                catch (System.Exception ex)
                {
                    Log("GetTypes failed - {0}", assembly.FullName);
                    LogException(ex);
                    throw;
                }
                for (int j = 0; j < types.Length; j++)
                {
                    Type type = types[j];
                    try
                    {
                        if (type.IsPublic)
                        {
                            if ((!IsAbstract(type)))
                            {
                                // Candidates are public, creatable component types or web
                                // controls; the checks below narrow them further.
                                if ((type.IsSubclassOf(typeof(System.ComponentModel.Component))) ||
                                    (typeof(System.ComponentModel.IComponent).IsAssignableFrom(type)) ||
                                    (type.IsSubclassOf(typeof(System.Web.UI.Control))))
                                {
                                    //Skip ComponentModel.Component types without ToolBoxItemAttribute
                                    System.ComponentModel.AttributeCollection attr = TypeDescriptor.GetAttributes(type);
                                    ToolboxItemAttribute toolboxAttr = (ToolboxItemAttribute)attr[typeof(ToolboxItemAttribute)];

                                    //Don't need to add Components which require DevExpress.XtraReports.UI
                                    ToolboxItemFilterAttribute filterAttr = (ToolboxItemFilterAttribute)attr[typeof(ToolboxItemFilterAttribute)];


                                    // A type needs a ToolboxItemAttribute with a non-empty item
                                    // type name; types whose filter requires the reports UI
                                    // namespace are skipped.
                                    if ((toolboxAttr == null) || (toolboxAttr.ToolboxItemTypeName == "")) continue;
                                    if (filterAttr != null && filterAttr.FilterType == ToolboxItemFilterType.Require
                                        && filterAttr.FilterString == "DevExpress.XtraReports.UI") continue;

                                    //Skip components with HiddenToolboxItemAttribute attribute
                                    Attribute[] attributes = Attribute.GetCustomAttributes(type, false);
                                    int i = 0;
                                    for (; (i < attributes.Length); i++)
                                    {
                                        if (attributes[i].GetType().FullName ==
                                            "DevExpress.Utils.HiddenToolboxItemAttribute") break;
                                    }
                                    // i equals attributes.Length only when no attribute matched
                                    // the hidden-item name, so any other value means the type is
                                    // hidden.
                                    if (i != attributes.Length) continue;

                                    // no default constructor
                                    if (type.GetConstructor(new Type[0]) == null) continue;

                                    // Tab from the type's own tab attribute, or null, which leaves
                                    // the choice to the platform rules in
                                    // GetTabName(ComponentInfo).
                                    string tabName = GetTabName(attributes);


                                    list.Add(new toolBoxForm.ComponentInfo(item, type, tabName));
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log("Type analysing failure - {0}", type.Name);
                        hasErrors = true;
                        LogException(ex);
                        // A failure while analysing one type stops this item, including its
                        // sub-products; types already added stay in the list.
                        return;
                    }
                }
            }
            if (item.SubProducts != null)
            {
                foreach (ProductItem itemSub in item.SubProducts)
                {
                    GetComponents(itemSub, ide, list);
                }
            }
        }
        /// <summary>
        /// Pairs a component type with the product it came from and its attribute-declared tab
        /// name, which may be null.
        /// </summary>
        internal class ComponentInfo
        {
            public ProductItem Item;
            public Type Component;
            public string TabName;

            public ComponentInfo(ProductItem item, Type component, string tabName)
            {
                Item = item;
                Component = component;
                TabName = tabName;
            }
            public string AppName
            {
                get { return Item.AppName; }
            }
        }
        private string GetDllPath(ProductItem item)
        {
            string assemblyName;
            return GetDllPath(item, out assemblyName);
        }
        /// <summary>
        /// Builds root\name.dll with the name from FormatAssemblyName, e.g. root C:\Libs, template
        /// A.B.{0} and suffix v9.1 give C:\Libs\A.B.v9.1.dll; the root is /PATH, or GetPath under
        /// autodetection.
        /// </summary>
        private string GetDllPath(ProductItem item, out string assemblyName)
        {
            string root = Path;
            if (autoDetectPath) root = GetPath(item.AppName);
            assemblyName = FormatAssemblyName(item);
            return String.Format("{0}\\{1}.dll", root, assemblyName);
        }
        /// <summary>
        /// {0} in the template becomes dllSuffix; templates without a placeholder, such as the full
        /// system assembly names, are returned unchanged.
        /// </summary>
        private string FormatAssemblyName(ProductItem item)
        {
            return string.Format(item.Assembly, dllSuffix);
        }

        /// <summary>
        /// Builds a toolbox item for the type, serializes it, sends it to the helper package
        /// through a DTE command and judges success from the tab's item count and the command's
        /// reply, which may carry a serialized exception.
        /// </summary>
        private void RegisterComponent(ToolBoxTab tab, ComponentInfo info)
        {
            if (info.Component == null)
            {
                Log("info.Component is null");
            }

            Type type = info.Component;
            // Taken before the command is raised; growth of the count is half of the success test.
            int count = tab.ToolBoxItems.Count;

            bool isWeb = type.IsSubclassOf(typeof(System.Web.UI.Control));
            // Web controls get a WebControlToolboxItem, other types a plain ToolboxItem.
            ToolboxItem item = isWeb ? new WebControlToolboxItem(type) : new System.Drawing.Design.ToolboxItem(type);
            AssemblyName aName = item.AssemblyName;
            item.TypeName = type.AssemblyQualifiedName;
            // The assembly code base is pointed at the file the type was actually loaded from, as
            // a file URI.
            aName.CodeBase = new Uri(info.Item.FullPath).AbsoluteUri;
            item.AssemblyName = aName;


            MemoryStream stream = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, item);
            stream.Close();
            byte[] bytes = stream.ToArray();
            // The payload is the tab name, ';', then two uppercase hex digits per serialized byte,
            // e.g. bytes 0x0A 0xFF become "0AFF"; the capacity is sized exactly for that.
            StringBuilder sb = new StringBuilder(bytes.Length * 2 + tab.Name.Length + 1);
            sb.Append(tab.Name);
            sb.Append(';');
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("X2"));
            }
            object oIn = sb.ToString();
            object oOut = String.Empty;

            // Raises command 256 of the helper package's command group with the payload; oOut
            // returns either empty or as hex text decoded below.
            tab.DTE.Commands.Raise(
                ToolBoxPackage.menuGuid.ToString("B"),
                256, ref oIn, ref oOut);

            string name = type.Name;

            // Success needs both a grown item count and an empty reply.
            if (count < tab.ToolBoxItems.Count
                && String.IsNullOrEmpty((string)oOut))
            {
                Notify(NotifyAction.Add, name);
                return;
            }
            if (!String.IsNullOrEmpty((string)oOut))
            {
                // Each character pair becomes one byte as high * 16 + low through
                // ToolBoxPackage.GetHex, so "0AFF" gives 0x0A, 0xFF; the bytes are deserialized to
                // an exception and logged without setting hasErrors.
                string s = (string)oOut;
                // Hex parsing
                bytes = new byte[s.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = (byte)(ToolBoxPackage.GetHex(s[i * 2])
                        * 16 + ToolBoxPackage.GetHex(s[i * 2 + 1]));
                }
                stream = new MemoryStream(bytes, false);
                bf = new BinaryFormatter();
                Exception ex = (Exception)bf.Deserialize(stream);
                LogException(ex);
            }
            // Outside platform mode a failed component is reported as Error; in platform mode it
            // is only logged.
            if (!processingPlatform)
                Notify(NotifyAction.Error, name);
        }
        /// <summary>
        /// The numeric value, 0 for Add up to 3 for Info, is what SendMessage passes as wParam.
        /// </summary>
        private enum NotifyAction
        {
            Add,
            Delete,
            Error,
            Info
        }
        /// <summary>
        /// Add and Delete texts are prefixed with the IDE version, e.g. "90,MyGrid". The text is
        /// copied to unmanaged ANSI memory, sent with the synchronous SendMessage, then freed;
        /// cbData is the character count without the terminating zero.
        /// </summary>
        private void SendMessage(NotifyAction action, string text)
        {
            if ((action == NotifyAction.Add) || (action == NotifyAction.Delete))
            {
                text = string.Format("{0},{1}", vsVersion, text);
            }
            IntPtr ptr = Marshal.StringToHGlobalAnsi(text);
            COPYDATASTRUCT data;
            data = new COPYDATASTRUCT();
            data.dwData = 0;
            data.cbData = text.Length;
            data.lpData = ptr;
            SendMessage(new IntPtr(notifyHandle), WM_COPYDATA, (int)action, ref data);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Logs the event, then either forwards it to the /HANDLE window or shows it in the labels:
        /// Add, Delete and Error go to the second line, Info replaces the first.
        /// </summary>
        private void Notify(NotifyAction action, string component)
        {
            Log("Action - {0} on {1}", action, component);
            if (notifyHandle != 0)
            {
                SendMessage(action, component);
            }
            else
            {
                switch (action)
                {
                    case NotifyAction.Add:
                        ShowHelp("", "created link: " + component);
                        break;
                    case NotifyAction.Delete:
                        ShowHelp("", "deleted link: " + component);
                        break;
                    case NotifyAction.Error:
                        ShowHelp("", "error link: " + component);
                        break;
                    case NotifyAction.Info:
                        ShowHelp(component, string.Empty);
                        break;
                }
            }
        }
        /// <summary>
        /// Walks the tab's items from the last 1-based index down and deletes any item whose name
        /// equals a component's short type name, with at most one deletion per index.
        /// </summary>
        private void DestroyItems(EnvDTE.ToolBoxTab tab, ArrayList list)
        {
            try
            {
                for (int itemIndex = tab.ToolBoxItems.Count;
                    itemIndex > 0;
                    itemIndex--)
                {
                    // Deletions shrink the collection, so the index is clamped to the current
                    // count, e.g. with 5 items, deleting item 5 leaves 4 and index 4 is still
                    // valid.
                    itemIndex = Math.Min(itemIndex, tab.ToolBoxItems.Count);
                    EnvDTE.ToolBoxItem item = tab.ToolBoxItems.Item(itemIndex);
                    foreach (ComponentInfo info in list)
                    {
                        Type type = info.Component;
                        try
                        {
                            if (item.Name == type.Name)
                            {
                                item.Delete();
                                Notify(NotifyAction.Delete, type.Name);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item is logged, marks the run failed and moves on
                            // to the next index.
                            Log("Failed to destroy {0}", type.Name);
                            hasErrors = true;
                            LogException(ex);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Destroy failure");
                hasErrors = true;
                LogException(ex);
            }
        }
        /// <summary>
        /// Requires the app to belong to a platform, then reads RootDirectory from the versioned
        /// components key under HKLM and appends the fixed sources folder. It returns empty when
        /// there is no platform or no key, and ExecuteNonWpf then skips registration.
        /// </summary>
        private string GetPath(string appName)
        {
            Platform item = GetPlatform(appName);
            if (item == null)
                return "";
            RegistryKey root = Registry.LocalMachine.OpenSubKey(
                string.Format(@"SOFTWARE\DevExpress\Components\{0}", dllSuffix));
            if (root == null) return "";
            string tempPath = (string)root.GetValue("RootDirectory");
            return System.IO.Path.Combine(tempPath, @"Components\Sources\DevExpress.DLL");
        }
        /// <summary>
        /// First platform in table order whose IsWeb is true, or null.
        /// </summary>
        private Platform GetWebPlatform()
        {
            foreach (Platform platform in platforms)
            {
                if (platform.IsWeb)
                    return platform;
            }
            return null;
        }
        /// <summary>
        /// First platform in table order that lists appName directly or lists a product whose
        /// GetSubProduct finds it; a name listed in two platforms therefore maps to the earlier
        /// one.
        /// </summary>
        private Platform GetPlatform(string appName)
        {
            foreach (Platform item in platforms)
            {
                foreach (string name in item.ProductNames)
                {
                    if (name == appName) return item;
                    ProductItem product = GetProduct(name);
                    if (product != null &&
                        product.GetSubProduct(appName) != null) return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches the attribute by full type name and reads TabName by reflection, so no
        /// compile-time reference to the attribute's assembly is needed; returns null when absent.
        /// </summary>
        private string GetTabName(IList attributes)
        {
            foreach (Attribute attr in attributes)
            {
                if (attr.GetType().FullName == "DevExpress.Utils.ToolboxTabNameAttribute")
                {
                    return (string)attr.GetType().GetProperty("TabName").GetValue(attr, null);
                }
            }
            return null;
        }
        /// <summary>
        /// Precedence: /TAB, then the type's tab attribute, then the platform's page name. With no
        /// /TAB and no attribute, a component of the Win platform gets "DX: Win.v9.1".
        /// </summary>
        internal string GetTabName(ComponentInfo info)
        {
            string appName = info.AppName;
            if (TabName != "") return TabName;
            if (!string.IsNullOrEmpty(info.TabName)) return info.TabName;
            Platform platform = GetPlatform(appName);
            // A web control from a non-web platform, or from none, is moved to the first web
            // platform's tab.
            if (info.Component != null && info.Component.IsSubclassOf(typeof(System.Web.UI.Control)))
            {
                Platform wp = GetWebPlatform();
                if (wp != null)
                {
                    if (platform == null || !platform.IsWeb)
                        platform = wp;
                }
            }
            return GetTabName(platform);
        }
        /// <summary>
        /// Used for WPF registry entries: reads an assembly-level tab attribute, else the platform
        /// tab; any load or reflection failure falls back to the platform silently.
        /// </summary>
        private string GetTabName(ProductItem item)
        {
            try
            {
                string assemblyName;
                string dllName = GetDllPath(item, out assemblyName);
                Assembly assembly = Assembly.LoadFrom(dllName);
                string name = GetTabName(assembly.GetCustomAttributes(false));
                if (!String.IsNullOrEmpty(name))
                    return name;
            }
            catch { }
            return GetTabName(GetPlatform(item.AppName));
        }
        /// <summary>
        /// Page names starting with "DX:" get the suffix, e.g. "DX: Web" gives "DX: Web.v9.1",
        /// while "Connections" stays as is; with no platform the result is TabName plus the suffix,
        /// e.g. /TAB:Tools gives "Tools.v9.1".
        /// </summary>
        private string GetTabName(Platform platform)
        {
            if (platform != null)
            {
                if (platform.ToolBoxPageName.StartsWith("DX:"))
                {
                    return platform.ToolBoxPageName + "." + dllSuffix;
                }
                return platform.ToolBoxPageName;
            }
            return TabName + "." + dllSuffix;
        }
        #region Product
        /// <summary>
        /// Linear, case-sensitive search over the top-level products only; the first match wins.
        /// </summary>
        protected ProductItem GetProduct(string name)
        {
            for (int i = 0; i < products.Length; i++)
            {
                if (products[i].AppName == name) return products[i];
            }
            return null;
        }
        /// <summary>
        /// Sorts ComponentInfo by tab name first, so each tab's components are contiguous, then by
        /// the two priority lists.
        /// </summary>
        class ComponentComparer : IComparer
        {
            toolBoxForm form;
            public ComponentComparer(toolBoxForm form)
            {
                this.form = form;
            }
            #region IComparer Members

            /// <summary>
            /// Within a tab, a component in mustBeFirstComponents sorts before one that is not, and
            /// earlier entries first: index 0 against index 10 compares 0 with 10, and index 0
            /// against an unlisted one compares 0 with 1000. Otherwise the order is app priority,
            /// then app name, then component name.
            /// </summary>
            int IComparer.Compare(object a, object b)
            {
                toolBoxForm.ComponentInfo amen = (toolBoxForm.ComponentInfo)a;
                toolBoxForm.ComponentInfo bmen = (toolBoxForm.ComponentInfo)b;
                int result = Comparer.Default.Compare(form.GetTabName(amen), form.GetTabName(bmen));
                if (result != 0) return result;
                int a1 = Array.IndexOf(mustBeFirstComponents, amen.Component.Name);
                int b1 = Array.IndexOf(mustBeFirstComponents, bmen.Component.Name);
                // Equal non-negative indexes mean both components have the same listed name, so
                // the app order decides.
                if ((a1 == -1 && b1 == -1) || (a1 == b1))
                {
                    a1 = CheckIndex(Array.IndexOf(mustBeFirstApps, amen.AppName));
                    b1 = CheckIndex(Array.IndexOf(mustBeFirstApps, bmen.AppName));
                    result = Comparer.Default.Compare(a1, b1);
                    if (result == 0)
                        result = Comparer.Default.Compare(amen.AppName, bmen.AppName);
                    if (result == 0)
                        result = Comparer.Default.Compare(amen.Component.Name, bmen.Component.Name);
                    return result;
                }
                else
                {
                    return Comparer.Default.Compare(CheckIndex(a1), CheckIndex(b1));
                }
            }
            /// <summary>
            /// Maps "not listed" (-1) to 1000 so unlisted entries sort after every listed one.
            /// </summary>
            private int CheckIndex(int index)
            {
                return (index < 0) ? 1000 : index;
            }
            /// <summary>
            /// Position sets priority within a tab: a lower index is placed earlier.
            /// </summary>
            private static String[] mustBeFirstComponents = new string[] { "GridControl", "SimpleButton", "BarManager", "DockManager", 
                "BarAndDockingController", "DefaultLookAndFeel", "PopupMenu", "SchedulerControl", "RichEditControl", "PivotGridControl", 
                "TreeList", "NavBarControl", "XtraTabControl", "XtraVerticalGrid", "ASPxScheduler" };
            private static String[] mustBeFirstApps = new string[] { "XtraEditors", "XtraUtils", "XtraGrid", "XtraBars" };
            #endregion
        }

        /// <summary>
        /// Each entry gives an app name, an assembly template whose {0} becomes dllSuffix, and
        /// optionally a type-name list, nested sub-products or an IDE restriction. GetProduct
        /// searches only this top level, so sub-product names resolve only through GetPlatform's
        /// sub-product check.
        /// </summary>
        static ProductItem[] products
        = new ProductItem[]
					{
                    	new ProductItem("eXpressAppFramework", "DevExpress.ExpressApp.{0}"),
						new ProductItem("eXpressAppFrameworkWeb", "DevExpress.ExpressApp.Web.{0}"),
						new ProductItem("eXpressAppFrameworkWin", "DevExpress.ExpressApp.Win.{0}"),
						new ProductItem("eXpressAppFrameworkWWF", "DevExpress.Workflow.Base.{0}"),
						new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.AuditTrail.{0}",
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.CloneObject.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.FileAttachment.Web.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.FileAttachment.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Objects.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Printing.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Reports.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Reports.Web.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Reports.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Scheduler.Web.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Scheduler.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.TreeListEditors.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Validation.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.Validation.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.ConditionalFormatting.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.ViewVariantsModule.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.PivotChart.Web.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.PivotChart.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.RibbonUI.Win.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.HtmlPropertyEditor.Web.{0}"),
                            new ProductItem("eXpressAppFrameworkModules", "DevExpress.ExpressApp.HtmlPropertyEditor.Win.{0}")
							),
						new ProductItem(
							"eXpressAppFrameworkConnections",
							"System.Data, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
							"System.Data.Odbc.OdbcConnection;" + 
							"System.Data.OleDb.OleDbConnection;" +
							"System.Data.SqlClient.SqlConnection",
							new ProductItem(
								"eXpressAppFrameworkConnections",
								"System.Data.OracleClient, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
								"System.Data.OracleClient.OracleConnection"
							)
						),
						new ProductItem("eXpressAppFrameworkSecurity", "DevExpress.ExpressApp.Security.{0}"),

						new ProductItem("XtraGrid", "DevExpress.XtraGrid.{0}",
                            new ProductItem("Linq", "DevExpress.Data.{0}.Linq", "DevExpress.Data.Linq.LinqServerModeSource", IDE.VS2008)
                        ),

						new ProductItem("XtraBars", "DevExpress.XtraBars.{0}"),
						new ProductItem("XtraNavBar", "DevExpress.XtraNavBar.{0}"),
						new ProductItem("XtraTreeList", "DevExpress.XtraTreeList.{0}"),
						new ProductItem("XtraPrintingSystem", "DevExpress.XtraPrinting.{0}"),
						new ProductItem("XtraReports", "DevExpress.XtraReports.{0}",
                            new ProductItem("XtraReports", "DevExpress.XtraReports.{0}.Web")
						),
						new ProductItem("XtraVerticalGrid", "DevExpress.XtraVerticalGrid.{0}"),
						new ProductItem("XtraEditors", "DevExpress.XtraEditors.{0}",
							new ProductItem("XtraUtils", "DevExpress.Utils.{0}")
						),
						
						new ProductItem("ASPxperience", "DevExpress.Web.{0}"),
						new ProductItem("ASPxEditors", "DevExpress.Web.ASPxEditors.{0}"),
						new ProductItem("ASPxGridView", "DevExpress.Web.ASPxGridView.{0}",
							new ProductItem("ASPxGridViewExport", "DevExpress.Web.ASPxGridView.{0}.Export"),
                            new ProductItem("Linq", "DevExpress.Data.{0}.Linq", "DevExpress.Data.Linq.LinqServerModeDataSource", IDE.VS2008)
						),
						new ProductItem(
							"ASPxScheduler", "DevExpress.Web.ASPxScheduler.{0}",
							new ProductItem("XtraSchedulerCore", "DevExpress.XtraScheduler.{0}.Core")
						),
                        new ProductItem("ASPxHtmlEditor", "DevExpress.Web.ASPxHtmlEditor.{0}"),
						new ProductItem("ASPxPivotGrid", "DevExpress.Web.ASPxPivotGrid.{0}", 
							new ProductItem("ASPxPivotGridExport", "DevExpress.Web.ASPxPivotGrid.{0}.Export")
						),
                        new ProductItem("ASPxSpellChecker", "DevExpress.Web.ASPxSpellChecker.{0}"),
                        new ProductItem("ASPxTreeList", "DevExpress.Web.ASPxTreeList.{0}",
                            new ProductItem("ASPxTreeListExport", "DevExpress.Web.ASPxTreeList.{0}.Export")
                        ),

						new ProductItem("XPO", "DevExpress.Xpo.{0}"),
						new ProductItem("XtraPivotGrid", "DevExpress.XtraPivotGrid.{0}"),
						new ProductItem(
							"XtraScheduler", "DevExpress.XtraScheduler.{0}",
							new ProductItem("XtraSchedulerCore", "DevExpress.XtraScheduler.{0}.Core"),
							new ProductItem("XtraSchedulerExtensions", "DevExpress.XtraScheduler.{0}.Extensions")
						),
						new ProductItem(
							"XtraRichEdit", "DevExpress.XtraRichEdit.{0}",
							new ProductItem("XtraRichEditExtensions", "DevExpress.XtraRichEdit.{0}.Extensions")
						),
						new ProductItem("XtraCharts", "DevExpress.XtraCharts.{0}.UI",
                            new ProductItem("XtraCharts", "DevExpress.XtraCharts.{0}.Web")
						),
                        new ProductItem(
                            "XtraSpellChecker", "DevExpress.XtraSpellChecker.{0}",
                            new ProductItem("XtraSpellCheckerCore", "DevExpress.XtraSpellChecker.{0}.Core")
                        ),
                        new ProductItem("XtraLayout", "DevExpress.XtraLayout.{0}"),

						new ProductItem("DXCharts", "DevExpress.Wpf.Charts.{0}"),
						new ProductItem("DXGrid", "DevExpress.Wpf.Grid.{0}"),
                        new ProductItem("XtraWizard", "DevExpress.XtraWizard.{0}"),
                        new ProductItem("XtraGauges", "DevExpress.XtraGauges.{0}.Win"),
                        new ProductItem("ASPxGauges", "DevExpress.Web.ASPxGauges.{0}"),
                        new ProductItem("DXCarousel", "DevExpress.Wpf.Carousel.{0}"),
                        new ProductItem("DXNavBar", "DevExpress.Wpf.NavBar.{0}"),
                        new ProductItem("DXBars", "DevExpress.Wpf.Bars.{0}"),
                        new ProductItem("DXDocking", "DevExpress.Wpf.Docking.{0}"),
                        new ProductItem("DXEditors", "DevExpress.Wpf.Editors.{0}")
					};
        /// <summary>
        /// Order matters because GetPlatform and GetWebPlatform return the first match. Platform
        /// names are what /PLATFORM matches, and page names starting with "DX:" get the suffix in
        /// GetTabName. Six entries share the framework name, so one /PLATFORM value selects all
        /// their products.
        /// </summary>
        static Platform[] platforms
        = new Platform[] {
                             new Platform("General", "DX: General", "XPO", "Linq"),
                             new Platform("Win", "DX: Win",
                                "XtraGrid", "XtraBars", "XtraNavBar", "XtraPivotGrid", "XtraTreeList",
                                "XtraPrintingSystem", "XtraReports", "XtraVerticalGrid", "XtraCharts", 
                                "XtraLayout", "XtraSpellChecker", "XtraWizard", "XtraGauges"
                              ),
                              new Platform("WinCommon", "DX: WinLib", "XtraEditors"),
                              new Platform("WinScheduler", "DX: WinScheduler", "XtraScheduler"),
                              new Platform("WinRichEdit", "DX: WinRichEdit", "XtraRichEdit"),
                              new Platform("Web", "DX: Web", new string[] { "ASPxperience", "ASPxGauges", 
                                "ASPxGridView", "ASPxHtmlEditor", "ASPxPivotGrid", 
                                "ASPxSpellChecker", "ASPxTreeList" }, true),
                              
                              new Platform("Web.GridView", "DX: Web.Editors", new string[] { "ASPxEditors" }, true),
                              new Platform("Web.Scheduler", "DX: Web.Scheduler", new string[] { "ASPxScheduler", "ASPxEditors" }, true),
                              
                              new Platform("eXpressAppFramework", "DX: XAF.General", "eXpressAppFramework"),
                              new Platform("eXpressAppFramework", "DX: XAF.Web", new string[] { "eXpressAppFrameworkWeb" }, true),
                              new Platform("eXpressAppFramework", "DX: XAF.Win", "eXpressAppFrameworkWin"),
                              new Platform("eXpressAppFramework", "DX: XAF.Modules", "eXpressAppFrameworkModules"),
							  new Platform("eXpressAppFramework", "Connections", "eXpressAppFrameworkConnections"),
							  new Platform("eXpressAppFramework", "DX: XAF.Security", "eXpressAppFrameworkSecurity"),
							  
                              new Platform("Wpf", "DX: WPF", new string[] {
                                 "DXCharts", "DXGrid", "DXCarousel", "DXNavBar", "DXBars", "DXEditors", "DXDocking" }, false, true)
                         };
        #endregion
    }
}
