// Stand-in for the Silverlight rich-text editor's host control (RichEdit): two toolbars over a
// RichEditControl. Picking a font, size or style in a toolbar combo box (an item tagged
// FontFamilyName, FontSize or StyleName), or typing a size and pressing Enter, applies it to the
// selection, unless the UI state elements are locked while the combo boxes are being brought up
// to date.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.AgCore;
using DevExpress.AgMenu;
using DevExpress.AgMenu.Utils;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit {
	public class RichEdit : ContentControl {
		int uiStateLockCount;
		public RichEdit() {
			ToolBarMenu = new AgMenu.AgMenu();
			ToolBar2Menu = new AgMenu.AgMenu();
			RichControl = new RichEditControl();
			DockPanel panel = new DockPanel();
			DockPanel.SetDock(ToolBarMenu, Dock.Top);
			DockPanel.SetDock(ToolBar2Menu, Dock.Top);
			panel.Children.Add(ToolBarMenu);
			panel.Children.Add(ToolBar2Menu);
			panel.Children.Add(RichControl);
			Content = panel;
			AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnToolBarSelectionChanged));
			AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(OnToolBarKeyDown), true);
		}
		public RichEditControl RichControl { get; private set; }
		public AgMenu.AgMenu ToolBarMenu { get; private set; }
		public AgMenu.AgMenu ToolBar2Menu { get; private set; }
		public bool IsReadOnly {
			get { return RichControl.IsReadOnly; }
			set { RichControl.IsReadOnly = value; }
		}
		/// <summary>
		/// Calls nest: each lock needs its unlock.
		/// </summary>
		public void LockUIStateElements(bool lockElements) {
			uiStateLockCount += lockElements ? 1 : -1;
		}
		/// <summary>
		/// Enter in the size box's text (EditableComboBox has taken the typed value by then).
		/// </summary>
		void OnToolBarKeyDown(object sender, KeyEventArgs e) {
			FrameworkElement textBox = e.OriginalSource as FrameworkElement;
			EditableComboBox comboBox = textBox != null ? textBox.TemplatedParent as EditableComboBox : null;
			if(e.Key == Key.Enter && comboBox != null && uiStateLockCount == 0)
				Apply(comboBox, comboBox.Text);
		}
		void OnToolBarSelectionChanged(object sender, SelectionChangedEventArgs e) {
			ComboBox comboBox = e.OriginalSource as ComboBox;
			if(uiStateLockCount > 0 || comboBox == null || comboBox.SelectedItem == null)
				return;
			object selected = comboBox.SelectedItem;
			Apply(comboBox, selected is TextBlock ? ((TextBlock)selected).Text : selected.ToString());
		}
		void Apply(ComboBox comboBox, string text) {
			AgMenuItem item = comboBox.FindParent(typeof(AgMenuItem)) as AgMenuItem;
			if(item == null)
				return;
			Command command = null;
			switch(item.Tag as string) {
				case "FontFamilyName":
					command = new ChangeFontNameCommand(RichControl, text);
					break;
				case "FontSize":
					if(comboBox is EditableComboBox)
						command = new ChangeFontSizeCommand(RichControl, (int)((EditableComboBox)comboBox).Value);
					break;
				case "StyleName":
					command = new ChangeFormattingCommand(RichControl, new RichEditFormatting(text));
					break;
			}
			if(command != null) {
				command.Execute();
				RichControl.Focus();
			}
		}
	}
}
