/*
 * TextBox that, on every size change, clips itself to the bounds of its nearest BaseEdit ancestor,
 * so any part extending outside the editor is not drawn. The ancestor is found by walking visual
 * parents and falling back to logical parents.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.AgEditors.Controls {
  public class SLTextBox : TextBox {
    public SLTextBox() {
      SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
    }

    public int LineCount { get { return 0; } }

    public void Clear() { Text = ""; }
    public int GetCharacterIndexFromLineIndex(int lineIndex) { return -1; }
    public int GetCharacterIndexFromPoint(Point point, bool snapToText) { return -1; }
    public int GetFirstVisibleLineIndex() { return 0; }
    public int GetLastVisibleLineIndex() { return 0; }
    public int GetLineIndexFromCharacterIndex(int charIndex) { return 0; }
    public int GetLineLength(int lineIndex) { return Text.Length; }
    public string GetLineText(int lineIndex) { return Text; }

    protected virtual void OnSizeChanged(object sender, SizeChangedEventArgs e) {
      BaseEdit edit = FindEdit();
      // With no BaseEdit above it, the clip is left unchanged.
      if (edit == null)
        return;
      // Position of this box's top-left corner in the editor's coordinates.
      Point bounds = this.TransformToVisual(edit).Transform(new Point());
      Rect rect = new Rect();
      rect.X = Math.Max(0, -bounds.X);
      rect.Y = Math.Max(0, -bounds.Y);
      // Example: at x = -5 with width 100 inside an editor 80 wide, X is 5, the right overflow is
      // -5 + 100 - 80 = 15, and the clip width is 100 - 5 - 15 = 80.
      rect.Width = this.ActualWidth - rect.X - Math.Max(0, bounds.X + this.ActualWidth - edit.ActualWidth);
      rect.Height = this.ActualHeight - rect.Y - Math.Max(0, bounds.Y + this.ActualHeight - edit.ActualHeight);
      Clip = new RectangleGeometry() { Rect = rect };
    }

    BaseEdit FindEdit() {
      FrameworkElement element = this;
      // Starts at the parent, so this box itself is never returned, and stops at the first
      // BaseEdit or at the root.
      do
        element = GetElementParent(element);
      while (element != null && !(element is BaseEdit));
      return element as BaseEdit;
    }
    FrameworkElement GetElementParent(FrameworkElement element) {
      // The visual parent is preferred, and the logical Parent is used when there is none.
      return (FrameworkElement)(VisualTreeHelper.GetParent(element) ?? element.Parent);
    }
  }
}
