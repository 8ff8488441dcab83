// Stand-in for the Silverlight rich-text editor's host control (RichEdit): two toolbars over a
// RichEditControl. Picking a font, size or style in a toolbar combo box (an item tagged
// FontFamilyName, FontSize or StyleName) applies it to the selection, unless the UI state
// elements are locked while the combo boxes are being brought up to date.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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
		void OnToolBarSelectionChanged(object sender, SelectionChangedEventArgs e) {
			ComboBox comboBox = e.OriginalSource as ComboBox;
			if(uiStateLockCount > 0 || comboBox == null || comboBox.SelectedItem == null)
				return;
			AgMenuItem item = comboBox.FindParent(typeof(AgMenuItem)) as AgMenuItem;
			if(item == null)
				return;
			object selected = comboBox.SelectedItem;
			string text = selected is TextBlock ? ((TextBlock)selected).Text : selected.ToString();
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
