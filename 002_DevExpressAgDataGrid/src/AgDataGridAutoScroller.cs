using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.AgCore;
using DevExpress.AgCore.Native;
#if SILVERLIGHT
using DevExpress.AgEditors;
#else
using System.Windows.Automation.Peers;
#endif
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.AgDataGrid.UIAutomation;

namespace DevExpress.AgDataGrid
{
    public class AgDataGridAutoScroller : AutoScroller
    {
        public AgDataGridAutoScroller(AgDataGridMouseHandler mouseHandler)
            : base(mouseHandler)
        {
        }

        public new AgDataGridMouseHandler MouseHandler { get { return (AgDataGridMouseHandler)base.MouseHandler; } }
        protected override void PopulateHotZones()
        {
        }
    }
}
