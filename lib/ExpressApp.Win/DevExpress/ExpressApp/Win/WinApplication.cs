/*
 * Runs the application on WinForms. Each window's template comes from a replaceable frame template
 * factory and is shown as a form whose closing is tied to the window's in both directions. Start
 * runs the main form's message loop, saves model changes when the form closes and sends thread
 * exceptions to HandleException, which shows a message box. Editors are also chosen here: a grid
 * for every list view, and a property editor picked by the member's type.
 */
using System;
using System.Windows.Forms;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Win.Editors;
using DevExpress.ExpressApp.Win.Templates;

namespace DevExpress.ExpressApp.Win {
	// The WinForms application: windows are forms made by the frame template factory, list views
	// show in a grid, properties in text boxes, pickers, check boxes and combo boxes.
	public class WinApplication : XafApplication {
		private IFrameTemplateFactory frameTemplateFactory = new DefaultFrameTemplateFactory();
		public WinApplication() { }
		public IFrameTemplateFactory FrameTemplateFactory {
			get { return frameTemplateFactory; }
			set { frameTemplateFactory = value; }
		}
		protected override ApplicationModulesManager CreateModulesManager() {
			ApplicationModulesManager result = new ApplicationModulesManager();
			// The two system modules are added before the application's own modules.
			result.AddModule(new DevExpress.ExpressApp.SystemModule.SystemModule());
			result.AddModule(new DevExpress.ExpressApp.Win.SystemModule.SystemWindowsFormsModule());
			foreach(ModuleBase module in Modules) {
				result.AddModule(module);
			}
			return result;
		}
		protected override IFrameTemplate CreateTemplate(TemplateContext context, bool isMain) {
			// Only the ApplicationWindow context gets the application window template. Every other
			// context gets the view template, and isMain is not consulted.
			return context == TemplateContext.ApplicationWindow ? frameTemplateFactory.CreateApplicationWindowTemplate() : frameTemplateFactory.CreateViewTemplate();
		}
		protected override void ShowWindow(Window window, bool isModal) {
			// The template must be a Form, or this cast throws.
			Form form = (Form)window.Template;
			// Settings are read once the template holds the window's actions, whose items they name.
			ISupportStoreSettings settings = form as ISupportStoreSettings;
			if(settings != null) {
				// Settings are read from the Template node under Templates whose ID is the window
				// context's name. They are saved as the form starts closing.
				settings.SetSettings(Info.GetChildNode("Templates").GetChildNode("Template", "ID", window.Context.Name));
				form.FormClosing += delegate { settings.SaveSettings(); };
			}
			// Closing either side closes the other. The IsDisposed and Disposing checks stop the
			// second close from looping back into the first.
			form.FormClosed += delegate {
				if(!window.IsDisposed) {
					window.Close();
				}
			};
			window.Closed += delegate {
				if(!form.IsDisposed && !form.Disposing) {
					form.Close();
				}
			};
			if(isModal) {
				// A modal form is owned by the main form when one exists.
				form.ShowDialog(MainWindow != null ? (Form)MainWindow.Template : null);
			}
			else {
				form.Show();
			}
		}
		public Form MainForm {
			get { return MainWindow != null ? (Form)MainWindow.Template : null; }
		}
		// Opens the main window and runs the message loop until it closes; an exception handed to the
		// loop (the ribbon hands on an action's) is handled by the application.
		public void Start() {
			ShowMainWindow();
			// This is hooked after ShowMainWindow because MainForm is null until the main window
			// exists.
			MainForm.FormClosed += delegate { SaveModelChanges(); };
			System.Threading.ThreadExceptionEventHandler handler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { HandleException(e.Exception); };
			System.Windows.Forms.Application.ThreadException += handler;
			System.Windows.Forms.Application.Run(MainForm);
			// The handler is removed once the loop ends, so later thread exceptions no longer
			// reach this application.
			System.Windows.Forms.Application.ThreadException -= handler;
		}
		protected override ListEditor CreateListEditorCore(DictionaryNode info, Type objectType) {
			return new GridListEditor(info);
		}
		protected override PropertyEditor CreatePropertyEditorCore(Type objectType, IMemberInfo memberInfo, DictionaryNode itemInfo) {
			// The checks run in order and the first match wins. Nullable types are unwrapped
			// first, so int? gets the numeric editor and bool? the boolean one. Strings skip the
			// type lookup, persistent classes get a lookup editor, and anything else falls back to
			// the string editor.
			if(memberInfo.IsList) {
				return new ListPropertyEditor(objectType, itemInfo);
			}
			Type type = Nullable.GetUnderlyingType(memberInfo.MemberType) ?? memberInfo.MemberType;
			if(type == typeof(bool)) {
				return new BooleanPropertyEditor(objectType, itemInfo);
			}
			if(type == typeof(DateTime)) {
				return new DatePropertyEditor(objectType, itemInfo);
			}
			if(type.IsEnum) {
				return new EnumPropertyEditor(objectType, itemInfo);
			}
			if(type.IsPrimitive || type == typeof(decimal)) {
				return new NumericPropertyEditor(objectType, itemInfo);
			}
			if(type != typeof(string) && TypesInfo.FindTypeInfo(type).IsPersistent) {
				return new LookupPropertyEditor(objectType, itemInfo);
			}
			return new StringPropertyEditor(objectType, itemInfo);
		}
		protected override LayoutManager CreateLayoutManager() {
			return new WinLayoutManager();
		}
		public override void HandleException(Exception e) {
			// Ignored types are matched exactly by GetType, so an exception of a derived type is
			// still shown.
			if(IgnoredExceptions.Contains(e.GetType())) {
				return;
			}
			MessageBox.Show(e.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
