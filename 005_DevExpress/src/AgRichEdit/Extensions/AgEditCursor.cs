/*
 * Draws a caret control that is placed from the top-left, ignores hit testing so clicks reach what
 * lies beneath, and starts the template's "Animate" storyboard, if any, once the template is
 * applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.AgRichEdit.Extensions {
    public class AgEditCursor : System.Windows.Controls.Control {
        public AgEditCursor() {
            this.DefaultStyleKey = typeof(AgEditCursor);
            this.VerticalAlignment = VerticalAlignment.Top;
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.IsHitTestVisible = false;
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            System.Windows.Media.Animation.Storyboard storyBoard = GetTemplateChild("Animate") as System.Windows.Media.Animation.Storyboard;
            if (storyBoard != null) storyBoard.Begin();
        }
    }
}
