/*
 * Builds a customization submenu listing every registered toolbar, each with a "Visible" check
 * item and one check item per menu item, and applies the toggles to the toolbars. Each toggle is
 * saved to the application's isolated storage in one file per toolbar, named
 * Name.menuName.customization. The file holds one byte for the toolbar's visibility and then one
 * per item, separators included, and LoadCustomization reads the same layout back. Toolbars must
 * be registered, and CustomizationItem set, before CreateCustomizationMenu runs.
 */
using System;
using System.Windows;
using DevExpress.AgMenu;
using System.Collections.Generic;
using DevExpress.AgMenu.Utils;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Controls;

namespace DevExpress.AgRichEdit.Extensions {
    public class ToolBarCustomization {
        List<AgMenuBase> menus = new List<AgMenuBase>();

        public string Name { get; set; }

        private AgMenuItem customizationItem;
        public AgMenuItem CustomizationItem {
            get { return customizationItem; }
            // Setting a new item rebuilds nothing; CreateCustomizationMenu must be called
            // afterwards.
            set {
                if (value == CustomizationItem)
                    return;
                customizationItem = value;
            }
        }

        public void RegisterToolBar(AgMenuBase menu) {
            menus.Add(menu);
        }

        /// <summary>
        /// Each call appends new entries under CustomizationItem, so calling it twice lists every
        /// toolbar twice.
        /// </summary>
        public void CreateCustomizationMenu() {
            if (CustomizationItem == null)
                return;
            foreach (AgMenuBase menu in menus) {
                AgMenuItem menuItem = new AgMenuItem() { Header = menu.Tag, Tag = menu.Tag };
                CustomizationItem.Items.Add(menuItem);

                AgMenuItem allItem = new AgMenuItem() { Header = "Visible", Tag = menu.Tag, IsCheckable = true, ClosePopupOnClick = false };
                allItem.IsChecked = menu.Visibility == System.Windows.Visibility.Visible;
                allItem.Click += new System.EventHandler(visibility_Click);
                menuItem.Items.Add(allItem);
                menuItem.Items.Add(new AgMenuSeparator());

                foreach (AgMenuItemBase subItem in menu.Items) {
                    if (subItem is AgMenuItem) {
                        // The "Visibility" suffix keeps these tags apart from the toolbar items'
                        // own tags; entries that are not AgMenuItem, such as separators, get no
                        // check item.
                        AgMenuItem subsubItem = new AgMenuItem() { Header = subItem.Tag, Tag = subItem.Tag + "Visibility", IsCheckable = true, ClosePopupOnClick = false };
                        subsubItem.IsChecked = subItem.GetVisible();
                        subsubItem.Click += new System.EventHandler(subitemVisibility_Click);
                        menuItem.Items.Add(subsubItem);
                    }
                }
            }
        }

        private IsolatedStorageFileStream OpenWriteIsolatedStorageFileStream(string name) {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (isoStore.FileExists(name)) {
                isoStore.DeleteFile(name);
            }
            // Any existing file is deleted first, so the stream starts empty.
            return new IsolatedStorageFileStream(name, FileMode.Create, isoStore);
        }

        private void SaveCustomization() {
            if (string.IsNullOrEmpty(Name))
                return;

            foreach (AgMenuBase menu in menus) {
                // A toolbar without a Name ends the whole save, so toolbars after it are not
                // written either.
                if (string.IsNullOrEmpty(menu.Name))
                    return;
                string fileName = this.Name + "." + menu.Name + ".customization";
                using (IsolatedStorageFileStream stream = OpenWriteIsolatedStorageFileStream(fileName)) {
                    stream.WriteByte((byte)(menu.GetVisible() ? 1 : 0));
                    foreach (AgMenuItemBase subItem in menu.Items)
                        stream.WriteByte((byte)(subItem.GetVisible() ? 1 : 0));
                }
            }
        }

        public void LoadCustomization() {
            if (string.IsNullOrEmpty(Name))
                return;

            foreach (AgMenuBase menu in menus) {
                if (string.IsNullOrEmpty(menu.Name))
                    return;
                string fileName = this.Name + "." + menu.Name + ".customization";
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                if (!isoStore.FileExists(fileName))
                    continue;
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(fileName, FileMode.Open, isoStore)) {
                    // Bytes are read in the order SaveCustomization wrote them; if the file holds
                    // fewer bytes than items, ReadByte returns -1, which counts as visible.
                    menu.SetVisible(stream.ReadByte() != 0);
                    foreach (AgMenuItemBase subItem in menu.Items)
                        subItem.SetVisible(stream.ReadByte() != 0);
                }
            }
        }

        void subitemVisibility_Click(object sender, EventArgs e) {
            AgMenuItem subItem = sender as AgMenuItem;
            // Strips the suffix, so "XVisibility" becomes "X"; the parent entry's Tag names the
            // toolbar whose matching items are changed.
            string realTag = ((string)subItem.Tag).Substring(0, ((string)subItem.Tag).Length - "Visibility".Length);
            if (subItem == null)
                return;
            foreach (AgMenuBase menu in menus) {
                if ((string)menu.Tag == (string)subItem.ParentItem.Tag) {
                    foreach (AgMenuItemBase item in menu.Items) {
                        if ((string)item.Tag == realTag) {
                            item.SetVisible(subItem.IsChecked);
                        }
                    }
                    UpdateSeparatorVisibility(menu);
                }
            }
            SaveCustomization();
        }

        /// <summary>
        /// A separator stays visible only if a visible AgMenuItem occurs since the previous
        /// separator, and a separator left as the last visible entry is hidden. For hidden A,
        /// separator S1, visible B, separator S2 and hidden C, S1 is hidden, while S2 is first
        /// shown and then hidden as the last visible entry.
        /// </summary>
        public static void UpdateSeparatorVisibility(AgMenuBase menu) {
            bool realVisible = false;
            AgMenuItemBase lastVisibleMenupItem = null;
            foreach (AgMenuItemBase item in menu.Items) {
                if (item is AgMenuItem && item.GetVisible())
                    realVisible = true;
                if (item is AgMenuSeparator) {
                    item.SetVisible(realVisible);
                    realVisible = false;
                }
                if (item.GetVisible())
                    lastVisibleMenupItem = item;
            }

            if (lastVisibleMenupItem is AgMenuSeparator)
                lastVisibleMenupItem.SetVisible(false);
        }

        /// <summary>
        /// The "Visible" entry carries the toolbar's Tag, so every toolbar with that Tag takes the
        /// entry's checked state before the layout is saved.
        /// </summary>
        void visibility_Click(object sender, EventArgs e) {

            AgMenuItem item = sender as AgMenuItem;
            if (item == null)
                return;
            foreach (AgMenuBase menu in menus) {
                if ((string)menu.Tag == (string)item.Tag) {
                    menu.SetVisible(item.IsChecked);
                }
            }
            SaveCustomization();
        }
    }
}
