/*
 * Extends the partial controls: PanelControl's BeginInit and EndInit suspend and resume layout
 * around initialization, and each SimpleButton owns one look-and-feel object, exposed read-only.
 */
using System;
using System.ComponentModel;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors {
	public partial class PanelControl : ISupportInitialize {
		public void BeginInit() {
			SuspendLayout();
		}
		public void EndInit() {
			ResumeLayout();
		}
	}
	public partial class SimpleButton {
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		public UserLookAndFeel LookAndFeel {
			get { return lookAndFeel; }
		}
	}
}
