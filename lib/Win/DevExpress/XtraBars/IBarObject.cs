/*
 * Gives access to the bar manager behind a control, as RibbonControl does.
 */
using System;

namespace DevExpress.XtraBars.Controls {
	public interface IBarObject {
		BarManager Manager { get; }
	}
}
