using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.Data.Helpers;
using DevExpress.Serialization;
using DevExpress.AgCore;
using DevExpress.AgCore.Native;
using DevExpress.AgCore.TypeConverters;
#if SILVERLIGHT
using DevExpress.AgEditors;
#else
using System.Windows.Automation.Peers;
#endif
using DevExpress.Data;
using DevExpress.Data.Mouse;
using DevExpress.Utils;
using DevExpress.Xpf.Utils;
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
