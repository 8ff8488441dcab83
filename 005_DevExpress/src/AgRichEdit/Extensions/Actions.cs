/*
 * Connects rich-edit commands to menu items by tag. A menu item's string Tag is looked up in a
 * name-to-command-type table, and a click builds that command by reflection against the registered
 * editor and executes it. After each click and on every editor selection or content change, the
 * registered menus are refreshed: items are enabled, checked or collapsed from the commands' UI
 * state and a hidden-tag list. Combo boxes in items tagged "FontFamilyName", "FontSize" and
 * "StyleName" are synced with the current formatting. RegisterRich must run before any refresh or
 * click, since both read Editor.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.AgMenu;
using DevExpress.AgCore;
using System.Reflection;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;
using DevExpress.AgMenu.Utils;
using DevExpress.Utils;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.AgRichEdit.Extensions {
    public class Actions {
        RichEdit Editor { get; set; }
        /// <summary>
        /// Tags of items to collapse, which take effect only while
        /// OverrideDefaultMenuItemsVisibility is true; a tag can be listed more than once, and
        /// ShowMenuItem removes just one occurrence.
        /// </summary>
        List<string> hidden = new List<string>();
        List<AgMenuBase> menus = new List<AgMenuBase>();
        /// <summary>
        /// Maps a menu item's Tag to a command type, which needs a public constructor taking
        /// RichEdit or RichEditControl for CreateHandlerCommand to build it.
        /// </summary>
        Dictionary<string, Type> actions = new Dictionary<string, Type>();

        /// <summary>
        /// When false, UpdateMenuItems never touches item Visibility, so the hide and show methods
        /// only record tags.
        /// </summary>
        public bool OverrideDefaultMenuItemsVisibility { get; set; }

        public void RegisterRich(RichEdit editor) {
            Editor = editor;
            // Both events go to the same handler, so edits as well as caret moves re-evaluate
            // every item's enabled and checked state.
            Editor.RichControl.SelectionChanged += RichEdit_SelectionChanged;
            Editor.RichControl.ContentChanged += RichEdit_SelectionChanged;
        }

        public void RegisterMenu(AgMenuBase menu) {
            menus.Add(menu);
            menu.ItemClick += new AgMenuItemEventHandler(menu_ItemClick);
        }

        public void UnregisterMenu(AgMenuBase menu) {
            menus.Remove(menu);
        }

        public void HideMenuItem(string item) {
            hidden.Add(item);
            UpdateMenuItems();
        }

        public void ShowMenuItem(string item) {
            hidden.Remove(item);
            UpdateMenuItems();
        }

        /// <summary>
        /// Rebuilds the hidden list from the Tags of the top-level items of every registered menu;
        /// items inside submenus are not added.
        /// </summary>
        public void HideAllItems() {
            hidden.Clear();
            foreach (AgMenuBase menu in menus) {
                foreach (AgMenuItemBase item in menu.Items) {
                    hidden.Add((string)item.Tag);
                }
            }
            UpdateMenuItems();
        }

        public void ShowAllItems() {
            hidden.Clear();
            UpdateMenuItems();
        }

        /// <summary>
        /// Registering an existing name replaces its command type instead of throwing as
        /// Dictionary.Add would.
        /// </summary>
        public void RegisterAction(string name, Type command) {
            if(actions.ContainsKey(name))
                actions[name] = command;
            else
                actions.Add(name, command);
        }

        public void UnregisterAction(string name) {
            if(actions.ContainsKey(name))
                actions.Remove(name);
        }

        private void menu_ItemClick(object sender, AgMenuEventEventArgs e) {
            // Untagged items are ignored, and tagged items with no registered action do nothing.
            if(e.Item.Tag == null)
                return;
            Type commandType;
            if(actions.TryGetValue((string)e.Item.Tag, out commandType)) {
                // A new command instance is built for every click; the refresh afterwards lets
                // checked and enabled states reflect the executed command.
                Command command = CreateHandlerCommand(commandType);
                command.Execute();
                UpdateMenuItems();
            }
        }

        /// <summary>
        /// Tries a constructor taking RichEdit first, then one taking RichEditControl, which is
        /// given Editor.RichControl; a type with neither gets null back.
        /// </summary>
        public Command CreateHandlerCommand(Type handlerType) {
            ConstructorInfo constructor;
            constructor = handlerType.GetConstructor(new Type[] { typeof(RichEdit) });
            if(constructor != null)
                return (Command)constructor.Invoke(new object[] { Editor });
            constructor = handlerType.GetConstructor(new Type[] { typeof(RichEditControl) });
            if(constructor != null)
                return (Command)constructor.Invoke(new object[] { Editor.RichControl });
            return null;
        }

        private void RichEdit_SelectionChanged(object sender, EventArgs e) {
            // When the event arrives off the UI thread, the refresh is queued on the editor's
            // Dispatcher, because Silverlight elements may only be changed on their own thread.
            if (!Editor.Dispatcher.CheckAccess()) {
                Editor.Dispatcher.BeginInvoke(() => {
                    UpdateMenuItems();
                });
                return;
            }
            UpdateMenuItems();
        }

        /// <summary>
        /// Depth-first search through items and their SubMenu trees that returns the first
        /// AgMenuItem whose Tag equals tag, or null; entries that are not AgMenuItem are skipped.
        /// </summary>
        private AgMenuItem FindItem(AgMenuBase menu, string tag) {
            foreach (var item in menu.Items) {
                AgMenuItem menuItem = item as AgMenuItem;
                if(menuItem != null) {
                    if((string)menuItem.Tag == tag)
                        return menuItem;
                    if(menuItem.SubMenu != null) {
                        AgMenuItem subItem = FindItem(menuItem.SubMenu, tag);
                        if(subItem != null)
                            return subItem;
                    }
                }
            }
            return null;
        }

        public void UpdateMenuItems() {
            // This pass covers only each menu's top-level items; items in submenus get no
            // visibility, enabled or checked update here.
            foreach (var menu in menus) {
                foreach (var item in menu.Items) {
                    AgMenuItem menuItem = item as AgMenuItem;
                    if(menuItem == null)
                        continue;
                    // Visibility is applied before the Tag null check, so untagged items are also
                    // shown or collapsed in override mode.
                    if(OverrideDefaultMenuItemsVisibility)
                        if(hidden.Contains((string)menuItem.Tag))
                            menuItem.Visibility = Visibility.Collapsed;
                        else
                            menuItem.Visibility = Visibility.Visible;
                    if (menuItem.Tag == null)
                        continue;
                    Type commandType;
                    actions.TryGetValue((string)menuItem.Tag, out commandType);
                    if (commandType == null)
                        continue;
                    // A fresh command is built per tagged item on every refresh, and its
                    // UpdateUIState fills this state; only Checked and Enabled are read back.
                    DefaultValueBasedCommandUIState<MergedCharacterProperties> state = new DefaultValueBasedCommandUIState<MergedCharacterProperties>();
                    CreateHandlerCommand(commandType).UpdateUIState(state);
                    // Items that are not checkable keep their IsChecked value.
                    if(menuItem.IsCheckable)
                        menuItem.IsChecked = state.Checked;
                    menuItem.IsEnabled = state.Enabled;
                }
            }

            // This pass searches each menu's whole tree, so the combo hosts may sit inside
            // submenus; their Header must be the control type cast here.
            foreach (var menu in menus) {
                AgMenuItem fontFamilyItem = FindItem(menu, "FontFamilyName");
                if(fontFamilyItem != null)
                    UpdateFontFamilyComboBox((AgComboBox)fontFamilyItem.Header);

                AgMenuItem fontSizeItem = FindItem(menu, "FontSize");
                if(fontSizeItem != null)
                    UpdateFontSizeComboBox((ComboBox)fontSizeItem.Header);

                AgMenuItem styleNameItem = FindItem(menu, "StyleName");
                if(styleNameItem != null)
                    UpdateStyleComboBox((AgComboBox)styleNameItem.Header);
            }
        }

        private void UpdateStyleComboBox(AgComboBox comboBox) {
            DefaultValueBasedCommandUIState<IXtraRichEditFormatting> state = new DefaultValueBasedCommandUIState<IXtraRichEditFormatting>();
            new ChangeFormattingCommand(Editor.RichControl, null).UpdateUIState(state);
            IXtraRichEditFormatting value = state.Value;
            // The lock is held while SelectedIndex is set and is released in finally, even if
            // setting it throws.
            Editor.LockUIStateElements(true);
            try {
                // Items are matched against the Caption of the current formatting value.
                int index = GetComboBoxItemIndex(comboBox.Items, value.Caption);
                comboBox.SelectedIndex = index;
            } finally {
                Editor.LockUIStateElements(false);
            }
        }

        private void UpdateFontFamilyComboBox(AgComboBox comboBox) {
            DefaultValueBasedCommandUIState<string> state = new DefaultValueBasedCommandUIState<string>();
            new ChangeFontNameCommand(Editor.RichControl, "").UpdateUIState(state);
            string value = state.Value;
            Editor.LockUIStateElements(true);
            try {
                int index = GetComboBoxItemIndex(comboBox.Items, value);
                // When the current font name is not listed, the "Arial" item is selected; if that
                // is absent too, -1 is assigned.
                if (index < 0)
                    index = GetComboBoxItemIndex(comboBox.Items, "Arial");
                comboBox.SelectedIndex = index;
            } finally {
                Editor.LockUIStateElements(false);
            }
        }

        private void UpdateFontSizeComboBox(ComboBox comboBox) {
            DefaultValueBasedCommandUIState<int> state = new DefaultValueBasedCommandUIState<int>();
            // The command is never executed; only its UpdateUIState is used, to read the current
            // size.
            new ChangeFontSizeCommand(Editor.RichControl, 0).UpdateUIState(state);
            int value = state.Value;
            Editor.LockUIStateElements(true);
            // The ComboBox is cast through object to EditableComboBox and given the numeric size
            // via Value rather than by index.
            try {
                ((EditableComboBox)(object)comboBox).Value = value;
            } finally {
                Editor.LockUIStateElements(false);
            }
        }

        /// <summary>
        /// Compares a TextBlock item's Text, or any other item's ToString(), with itemContent by
        /// ordinal, case-sensitive equality and returns its zero-based position, or -1. For
        /// example, items "Arial" and "Tahoma" searched for "Tahoma" give 1.
        /// </summary>
        private int GetComboBoxItemIndex(IEnumerable comboBoxItems, string itemContent) {
            int i = 0;
            foreach (object item in comboBoxItems) {
                string itemStringContent;
                if (item is TextBlock)
                    itemStringContent = ((TextBlock)item).Text;
                else
                    itemStringContent = item.ToString();

                if (itemStringContent == itemContent)
                    return i;
                i++;
            }
            return -1;
        }
    }
}
