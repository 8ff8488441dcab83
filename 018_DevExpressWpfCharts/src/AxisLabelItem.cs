/*
 * Pairs an axis label with one piece of label text, holding the label only through a weak
 * reference so the item does not keep it alive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Charts.Native;
using System.Windows.Controls.Primitives;

namespace DevExpress.Wpf.Charts {
    public class AxisLabelItem {
        WeakReference label;
        string text;
        /// <summary>
        /// Returns null once the label has been garbage collected.
        /// </summary>
        public AxisLabel Label { get { return label.Target as AxisLabel; } }
        public string Text { get { return text; } }

        public AxisLabelItem(AxisLabel label, string text) {
            this.label = new WeakReference(label);
            this.text = text;
        }
    }    
}
