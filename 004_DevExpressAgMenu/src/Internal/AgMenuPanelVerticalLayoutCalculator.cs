/*
 * Stacks visible menu items top to bottom, optionally wrapping them into columns, and gives every
 * item in a column that column's widest width. In single-line mode the arrange step then widens
 * every sized item to the final width minus padding.
 */
#region Using Directives
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using DevExpress.AgMenu.Utils;
#endregion

namespace DevExpress.AgMenu.Internal {
	public class AgMenuPanelVerticalLayoutCalculator : AgMenuPanelLayoutCalculatorBase {
		protected override void DoCalcLayout(AgMenuPanelLayoutCalculatorInputData inputData, out Rect[] childBoundsList, out Size panelSize) {
			base.DoCalcLayout(inputData, out childBoundsList, out panelSize);
			if(inputData.Children.Count > 0) {
				// The first item prepares the whole list before any DesiredSize is read here.
				inputData.Children[0].PrepareForVerticalLayout(inputData.Children);
			}
			double maxWidth = 0d;
			double x = inputData.Padding.Left;
			double maxHeight = inputData.Padding.Top;
			Double y = inputData.Padding.Top;
			Int32 columnFirstChildIndex = 0;
			for(Int32 i = 0; i < inputData.Children.Count; i++) {
				Size childSize = inputData.Children[i].DesiredSize;
				// Only height decides whether an item takes a slot; an item with zero width still
				// occupies one.
				if(childSize.Height != 0) {
					// A new column starts when the item would pass the bottom padding; x then
					// moves right by the offset plus the finished column's width.
					if(inputData.IsMultiLine && i > columnFirstChildIndex && y + inputData.ChildrenOffsetY + childSize.Height > inputData.AvailableSize.Height - inputData.Padding.Bottom) {
						StretchColumnChildren(childBoundsList, columnFirstChildIndex, i - 1, maxWidth);
						x += inputData.ChildrenOffsetX + maxWidth;
						y = inputData.Padding.Top;
						maxWidth = 0d;
						columnFirstChildIndex = i;
					}
					if(i > columnFirstChildIndex) {
						y += inputData.ChildrenOffsetY;
					}
					childBoundsList[i] = new Rect(x, y, childSize.Width, childSize.Height);
					y += childSize.Height;
					maxHeight = Math.Max(maxHeight, y);
					maxWidth = Math.Max(maxWidth, childSize.Width);
				}
			}
			if(inputData.Children.Count > 0) {
				StretchColumnChildren(childBoundsList, columnFirstChildIndex, inputData.Children.Count - 1, maxWidth);
			}
			// Width is the last column's left edge plus its width; height is the lowest bottom
			// reached in any column.
			panelSize = new Size(x + maxWidth + inputData.Padding.Right, maxHeight + inputData.Padding.Bottom);
		}
		protected override void DoCorrectLayout(AgMenuPanelLayoutCalculatorInputData inputData, ref Rect[] calculatedChildBoundsList, ref Size calculatedSize) {
			// Multi-line columns keep their calculated widths.
			if(inputData.IsMultiLine) {
				return;
			}
			double x = inputData.Padding.Left;
			// Example: final width 200 with padding 4 on each side gives every sized item X 4 and
			// width 192.
			double panelWidth = inputData.AvailableSize.Width - inputData.Padding.Left - inputData.Padding.Right;
			for(Int32 i = 0; i < calculatedChildBoundsList.Length; i++) {
				Rect r = calculatedChildBoundsList[i];
				if(r.Width != 0 && r.Height != 0) {
					r.X = x;
					r.Width = panelWidth;
					calculatedChildBoundsList[i] = r;
				}
			}
		}
		void StretchColumnChildren(Rect[] childBoundsList, Int32 firstChildIndex, Int32 lastChildIndex, Double colWidth) {
			for(Int32 i = firstChildIndex; i <= lastChildIndex; i++) {
				childBoundsList[i].Width = colWidth;
			}
		}
	}
}
