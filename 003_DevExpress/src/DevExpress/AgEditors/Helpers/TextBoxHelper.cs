/*
 * Decides whether an SLTextBox should keep a navigation key for itself instead of letting it go.
 * For arrow, Home, End, PageUp and PageDown keys, the answer depends on whether the caret can
 * still move that way and whether the box is editable. Every other key is always kept.
 */
using DevExpress.AgEditors.Controls;
using System.Windows.Input;

namespace DevExpress.AgEditors.Helpers {
    public static class TextBoxHelper {
        public static bool NeedKey(SLTextBox textBox, Key key) {
            switch(key) {
                case Key.Home: 
                case Key.Left: 
                    // Left or Home is still needed when a selection starts at 0 but is not empty;
                    // for example, with SelectionStart 0 and SelectionLength 3 the result is true.
                    return (textBox.SelectionStart != 0 || textBox.SelectionLength != 0) && !textBox.IsReadOnly;
                case Key.End: 
                case Key.Right: 
                    return textBox.SelectionStart != textBox.Text.Length && !textBox.IsReadOnly;
                case Key.PageUp: 
                case Key.Up: 
                    return textBox.GetLineIndexFromCharacterIndex(textBox.SelectionStart) != 0 && !textBox.IsReadOnly;
                case Key.PageDown: 
                case Key.Down: 
                    // Line indexes start at 0, so the last line is LineCount - 1; on a one-line
                    // box both Up and Down give false.
                    return textBox.GetLineIndexFromCharacterIndex(textBox.SelectionStart) != textBox.LineCount - 1 && !textBox.IsReadOnly;
                default: return true;
            }
        }
    }

}
