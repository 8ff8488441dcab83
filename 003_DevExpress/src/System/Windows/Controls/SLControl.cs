/*
 * Tracks whether keyboard focus is on this control or anywhere inside it, and raises
 * IsFocusedChanged when that state changes. Focus events recompute the state by asking the focus
 * manager for the focused element and walking up its parents until this control or the root is
 * reached. The result is stored in the read-only IsFocused dependency property, whose change
 * callback fires the event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.WPFToSLUtils;

namespace System.Windows.Controls {
    public class SLControl : Control {
        public static readonly DependencyProperty IsFocusedProperty = DependencyPropertyManager.Register("IsFocused",
            typeof(bool), typeof(SLControl), new SLPropertyMetadata(false, new SLPropertyChangedCallback(delegate(DependencyObject d,
            SLDependencyPropertyChangedEventArgs e)
            {
                ((SLControl)d).PropertyChangedIsFocused();
            })));

        /// <summary>
        /// Alias for IsTabStop, so setting it only controls whether the control takes tab focus.
        /// </summary>
        public bool Focusable {
            get { return IsTabStop; }
            set { IsTabStop = value; }
        }
        public bool IsFocused {
            get { return (bool)GetValue(IsFocusedProperty); }
        }

        event EventHandler isFocusedChanged;
        public event EventHandler IsFocusedChanged {
            add { isFocusedChanged += value; }
            remove { isFocusedChanged -= value; }
        }

        protected FrameworkElement GetElementParent(FrameworkElement element) {
            // Visual parent is preferred; the logical Parent is used when the element has no
            // visual parent.
            return (FrameworkElement)(VisualTreeHelper.GetParent(element) ?? element.Parent);
        }
        protected virtual void ElementFocusChanged(Object sender, RoutedEventArgs e) {
            // Gaining and losing focus both recompute the state from the focus manager instead of
            // reading the event.
            SetValue(IsFocusedProperty, IsReallyFocused());
        }
        protected virtual bool IsReallyFocused() {
            FrameworkElement focusedElement = FocusManager.GetFocusedElement() as FrameworkElement;
            bool isFocused = (focusedElement != null && (focusedElement == this || IsChild(this, focusedElement)));
            return isFocused;
        }
        protected override void OnGotFocus(RoutedEventArgs e) {
            ElementFocusChanged(this, e);
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(RoutedEventArgs e) {
            ElementFocusChanged(this, e);
            base.OnLostFocus(e);
        }
        protected virtual void PropertyChangedIsFocused() {
            if (isFocusedChanged != null)
                isFocusedChanged(this, EventArgs.Empty);
        }

        bool IsChild(DependencyObject parent, FrameworkElement element) {
            // The walk starts at the element's parent and ends at this control or at null past the
            // root, where the result is false.
            do {
                element = GetElementParent(element);
            }
            while (element != parent && element != null);
            return element == parent;
        }
    }
}
