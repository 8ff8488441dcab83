/*
 * A combo box keeps a numeric zoom percentage in step with an editable text box from its template
 * and a list of preset items. Picking an item or pressing Enter in the editor both go through
 * AssignZoom, which stores the value and raises ZoomEntered with whether it differed. Setting Zoom
 * rewrites the editor text as a whole-number percent. Opening the drop-down selects the matching
 * preset while a flag stops the selection handler from reassigning the zoom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace DevExpress.AgRichEdit.Extensions {
    public class ZoomComboBoxZoomEnteredEventArgs : EventArgs {
        public ZoomComboBoxZoomEnteredEventArgs(bool isZoomChanged) {
            IsZoomChanged = isZoomChanged;
        }

        /// <summary>
        /// The event is raised even when this is false, so handlers learn of every confirmed entry.
        /// </summary>
        public bool IsZoomChanged { get; private set; }
    }

    public delegate void ZoomComboBoxZoomEnteredEventHandler(object sender, ZoomComboBoxZoomEnteredEventArgs e);

    public class ZoomComboBox : ComboBox {
        /// <summary>
        /// Set only while OnDropDownOpened changes SelectedIndex itself, so
        /// OnComboBoxSelectionChanged ignores that change.
        /// </summary>
        private bool isComboBoxSelectionChangedLocked;
        private double zoom;

        public double Zoom {
            get { return zoom; }
            set {
                if(value == zoom) {
                    return;
                }
                zoom = value;
                SynchronizeEditor();
            }
        }
        public TextBox Editor { get; private set; }

        public ZoomComboBox() {
            DefaultStyleKey = typeof(ZoomComboBox);
            SelectionChanged += OnComboBoxSelectionChanged;
            // Editor is still null here, so OnApplyTemplate syncs the text again once the template
            // part exists.
            Zoom = 100.0;
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            Editor = GetTemplateChild("Editor") as TextBox;
            if(Editor != null) {
                Editor.LostFocus += OnEditorLostFocus;
            }
            SynchronizeEditor();
        }

        protected virtual void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (isComboBoxSelectionChangedLocked)
                return;
            // Drops the last character of the item text and parses the rest, e.g. "150%" gives
            // 150.
            AssignZoom(StringToZoom((SelectedItem as ComboBoxItem).Content.ToString()));
        }
        protected override void OnDropDownOpened(EventArgs e) {
            base.OnDropDownOpened(e);
            if(Editor != null) {
                isComboBoxSelectionChangedLocked = true;
                try {
                    // GetZoomIndex gives -1 when no preset text matches, which clears the
                    // selection.
                    SelectedIndex = GetZoomIndex(Zoom);
                } finally {
                    isComboBoxSelectionChangedLocked = false;
                }
            }
        }
        protected virtual void OnEditorLostFocus(object sender, RoutedEventArgs e) {
            // If the text was never confirmed with Enter, leaving the editor reverts it to the
            // current Zoom.
            if(!IsDropDownOpen) {
                SynchronizeEditor();
            }
        }
        protected override void OnGotFocus(RoutedEventArgs e) {
            base.OnGotFocus(e);
            if(!IsDropDownOpen && Editor != null) {
                Editor.Focus();
                Editor.SelectAll();
            }
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            if(e.Key == Key.Enter && !IsDropDownOpen && Editor != null) {
                e.Handled = true;
                AssignZoom(GetZoomFromEditor());
            } else if(e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.PageDown || e.Key == Key.PageUp) {
                // Up, Down, PageUp and PageDown are kept from the base handler.
                e.Handled = true;
            } else
                base.OnKeyDown(e);
        }

        public event ZoomComboBoxZoomEnteredEventHandler ZoomEntered;

        protected virtual void RaiseZoomEntered(bool isZoomChanged) {
            if(ZoomEntered != null) {
                ZoomEntered(this, new ZoomComboBoxZoomEnteredEventArgs(isZoomChanged));
            }
        }
        protected virtual double StringToZoom(string s) {
            return double.Parse(s.Remove(s.Length - 1));
        }
        protected virtual string ZoomToString(double zoom) {
            return String.Format("{0:F0}%", zoom);
        }

        void AssignZoom(double value) {
            // Compared before assigning, since afterwards the two values would always be equal.
            bool isZoomChanged = value != Zoom;
            Zoom = value;
            RaiseZoomEntered(isZoomChanged);
        }
        double GetZoomFromEditor() {
            string s = Editor.Text;
            // Both "150%" and "150" give 150; text that fails to parse gives 0, which AssignZoom
            // then stores.
            if(s.EndsWith("%")) {
                s = s.Remove(s.Length - 1);
            }
            double d;
            if(!double.TryParse(s, out d)) {
                return 0;
            }
            return d;
        }
        int GetZoomIndex(double zoom) {
            // Matching is by formatted text, so 99.6 becomes "100%" and selects a "100%" item.
            string stringZoom = ZoomToString(zoom);
            foreach(ComboBoxItem item in Items) {
                if(((ComboBoxItem)item).Content.ToString() == stringZoom) {
                    return Items.IndexOf(item);
                }
            }
            return -1;
        }
        void SynchronizeEditor() {
            if(Editor != null) {
                Editor.Text = ZoomToString(Zoom);
            }
        }
    }
}
