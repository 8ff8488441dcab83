using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls {
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
}
namespace DevExpress.XtraEditors {
	using DevExpress.XtraEditors.Controls;
	public class PanelControl : Panel {
		private BorderStyles borderStyle = BorderStyles.Default;
		public PanelControl() { }
		public new BorderStyles BorderStyle {
			get { return borderStyle; }
			set {
				borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}
	}
	public class SimpleButton : Button {
		public SimpleButton() { }
	}
}
