/*
 * Provides the default layout calculator: the interface calls go straight to virtual methods,
 * calculation starts from an empty bounds array and zero size, and correction does nothing.
 */
#region Using Directives
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using DevExpress.AgMenu.Utils;
#endregion

namespace DevExpress.AgMenu.Internal {
	public class AgMenuPanelLayoutCalculatorBase : IAgMenuPanelLayoutCalculator {
		void IAgMenuPanelLayoutCalculator.CalcLayout(AgMenuPanelLayoutCalculatorInputData inputData, out Rect[] childBoundsList, out Size panelSize) {
			DoCalcLayout(inputData, out childBoundsList, out panelSize);
		}
		void IAgMenuPanelLayoutCalculator.CorrectLayout(AgMenuPanelLayoutCalculatorInputData inputData, ref Rect[] calculatedChildBoundsList, ref Size calculatedSize) {
			DoCorrectLayout(inputData, ref calculatedChildBoundsList, ref calculatedSize);
		}
		protected virtual void DoCalcLayout(AgMenuPanelLayoutCalculatorInputData inputData, out Rect[] childBoundsList, out Size panelSize) {
			// One slot per visible child; derived calculators leave the slots of skipped items as
			// empty rectangles.
			childBoundsList = new Rect[inputData.Children.Count];
			panelSize = new Size();
		}
		protected virtual void DoCorrectLayout(AgMenuPanelLayoutCalculatorInputData inputData, ref Rect[] calculatedChildBoundsList, ref Size calculatedSize) {
		}
	}
}
