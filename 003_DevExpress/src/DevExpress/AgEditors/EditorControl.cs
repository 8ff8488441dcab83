/*
 * A non-focusable control that hosts an editor's template; once its template is applied it
 * notifies the owning BaseEdit, which can then fetch named parts through GetTemplateChildCore.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.WPFToSLUtils;
namespace DevExpress.AgEditors {
    public class EditorControl : SLControl {
        internal BaseEdit Edit { get; set; }
        public EditorControl() {
            Focusable = false;
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            if (Edit != null)
                Edit.OnApplyContentTemplate(this);
        }
        /// <summary>
        /// Exposes the protected GetTemplateChild to code in the same assembly.
        /// </summary>
        internal DependencyObject GetTemplateChildCore(string childName) {
            return base.GetTemplateChild(childName);
        }
    }
}
