/*
 * Builds a rich editor inside the application's startup handler. Its two toolbars are filled with
 * items whose Tag names a command. The editor, the menus and the command types are then registered
 * with Actions. The saved toolbar customization is loaded before UpdateMenuItems first runs. The
 * page is shown last, and focus moves into the editor through a delayed call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;
using DevExpress.AgMenu;
using DevExpress.AgRichEdit.Extensions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace RichEditExample {
	// What the Silverlight page hosting the editor does: fills the editor's two toolbars, binds their
	// items to commands by Tag, restores the toolbar customization and makes the page the root visual.
	static class Program {
		[STAThread]
		static void Main() {
			Application app = new Application();
			app.Startup += delegate {
				RichEdit editor = new RichEdit();
				AgMenu standard = editor.ToolBarMenu, formatting = editor.ToolBar2Menu;
				standard.Name = "Standard"; standard.Tag = "Standard";
				formatting.Name = "Editor"; formatting.Tag = "Editor";
				// The Tag, not the header, is the key matched by RegisterAction below, so the Load
				// item runs LoadSandBoxCommand.
				Add(standard, "Save", "Save");
				Add(standard, "Load", "LoadSandBox");
				Add(standard, "Keep", "SaveSandBox");
				Add(standard, "Spelling", "SpellCheck");
				Add(standard, "Symbol", "InsertSymbol");
				Add(standard, "Clipboard", "ShowClipboard");
				standard.Items.Add(new AgMenuSeparator());
				// A null Tag gives Customize no command; the item is passed to
				// ToolBarCustomization as its CustomizationItem.
				AgMenuItem customize = Add(standard, "Customize", null);

				AgComboBox fonts = new AgComboBox { Width = 120 };
				foreach(string name in new[] { "Arial", "Courier New", "Times New Roman", "Verdana" })
					fonts.Items.Add(name);
				Add(formatting, fonts, "FontFamilyName");
				EditableComboBox sizes = new EditableComboBox { Width = 50 };
				foreach(int size in new[] { 8, 10, 12, 14, 18, 24 })
					sizes.Items.Add(size);
				Add(formatting, sizes, "FontSize");
				AgComboBox styles = new AgComboBox { Width = 90 };
				foreach(string name in new[] { "Normal", "Heading 1", "Heading 2" })
					styles.Items.Add(name);
				Add(formatting, styles, "StyleName");
				ZoomComboBox zoom = new ZoomComboBox();
				foreach(string z in new[] { "50%", "100%", "150%", "200%" })
					zoom.Items.Add(new ComboBoxItem { Content = z });
				// The entered percentage is divided by 100 to get the scale factor, so 200 gives 2
				// on both axes.
				zoom.ZoomEntered += (s, e) => editor.RichControl.LayoutTransform = new System.Windows.Media.ScaleTransform(zoom.Zoom / 100, zoom.Zoom / 100);
				Add(formatting, zoom, "Zoom");
				AgColumnCountPicker columns = new AgColumnCountPicker { Content = "Columns" };
				columns.Accept += (s, e) => MessageBox.Show("Columns: " + e.ColumnCount);
				Add(formatting, columns, "Columns");
				// Command state reaches top-level items only, so the toolbar switches stand on a toolbar.
				formatting.Items.Add(new AgMenuSeparator());
				formatting.Items.Add(new AgMenuItem { Header = "Standard", Tag = "StandardToolbar", IsCheckable = true });
				formatting.Items.Add(new AgMenuItem { Header = "Editor", Tag = "EditorToolbar", IsCheckable = true });

				// The editor and both menus are registered before the Tag-to-command pairs they
				// are matched against.
				Actions actions = new Actions();
				actions.RegisterRich(editor);
				actions.RegisterMenu(standard);
				actions.RegisterMenu(formatting);
				actions.RegisterAction("Save", typeof(SaveCommand));
				actions.RegisterAction("LoadSandBox", typeof(LoadSandBoxCommand));
				actions.RegisterAction("SaveSandBox", typeof(SaveSandBoxCommand));
				actions.RegisterAction("SpellCheck", typeof(SpellCheckCommand));
				actions.RegisterAction("InsertSymbol", typeof(InsertSymbolCommand));
				actions.RegisterAction("ShowClipboard", typeof(ShowClipboardCommand));
				actions.RegisterAction("StandardToolbar", typeof(StandardToolbarVisibilityCommand));
				actions.RegisterAction("EditorToolbar", typeof(EditorToolbarVisibilityCommand));

				ToolBarCustomization customization = new ToolBarCustomization { Name = "RichEditExample", CustomizationItem = customize };
				customization.RegisterToolBar(standard);
				customization.RegisterToolBar(formatting);
				// Loaded only after both toolbars are registered; the customization menu is built
				// after loading.
				customization.LoadCustomization();
				customization.CreateCustomizationMenu();
				// Runs once the toolbars and the customization are complete, so each tagged item
				// gets its command's state.
				actions.UpdateMenuItems();

				app.RootVisual = editor;
				app.MainWindow.Title = "Rich edit extensions";
				app.MainWindow.Show();
				// Focus is set through a delayed call rather than at once, after the window has
				// been shown.
				new ShiftedExecute(() => editor.RichControl.Focus(), 100);
			};
			app.Run();
		}
		/// <summary>
		/// Header may be text or a control, as with the combo boxes. The item is returned so a
		/// caller can keep it, as Customize does.
		/// </summary>
		static AgMenuItem Add(AgMenuBase menu, object header, string tag) {
			AgMenuItem item = new AgMenuItem { Header = header, Tag = tag };
			menu.Items.Add(item);
			return item;
		}
	}
}
