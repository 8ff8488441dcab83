/*
 * Base automation peer that keeps the wrapped element and reports its runtime type name as both
 * the class name and the localized control type. It always reports that the element is not a
 * password field.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation.Peers;

namespace DevExpress.AgDataGrid.UIAutomation {
    public class AgFrameworkElementAutomationPeer : FrameworkElementAutomationPeer {
        private FrameworkElement elem;
        public AgFrameworkElementAutomationPeer(FrameworkElement elem)
            : base(elem) {
            this.elem = elem;
        }
        protected FrameworkElement Elem { get { return elem; } }

        protected override string GetClassNameCore() {
            return Elem.GetType().Name;
        }
        protected override string GetLocalizedControlTypeCore() {
            return GetClassNameCore();
        }
        protected override bool IsPasswordCore() {
            return false;
        }
    }
}
