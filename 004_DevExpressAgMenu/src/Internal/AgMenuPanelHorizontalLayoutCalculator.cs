/*
 * Places visible menu items left to right, optionally wrapping them into several rows, and aligns
 * each item within its row's height. Each row is finished by PositionRowChildrenVertically when a
 * wrap occurs or when the items end. Afterwards, if the panel is narrower than the available
 * width, trailing right-aligned items are pushed to the right edge.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using DevExpress.AgMenu.Utils;
#endregion

namespace DevExpress.AgMenu.Internal {
	public class AgMenuPanelHorizontalLayoutCalculator : AgMenuPanelLayoutCalculatorBase {
		protected override void DoCalcLayout(AgMenuPanelLayoutCalculatorInputData inputData, out Rect[] childBoundsList, out Size panelSize) {
			base.DoCalcLayout(inputData, out childBoundsList, out panelSize);
			double maxHeight = 0d;
			double x = inputData.Padding.Left;
			double maxWidth = inputData.Padding.Left;
			Double y = inputData.Padding.Top;
			Int32 rowFirstChildIndex = 0;
			for(Int32 i = 0; i < inputData.Children.Count; i++) {
				Size childSize = inputData.Children[i].DesiredSize;
				// Items of zero size keep the empty rectangle from the base array and don't
				// advance x.
				if(childSize.Width != 0 && childSize.Height != 0) {
					// Wraps only in multi-line mode and never before the first item of a row.
					// Example: padding 0, width 100, offset 5 and items 40 wide: the second item
					// ends at 85 and stays, while the third would end at 130 and starts a new row.
					if(inputData.IsMultiLine && i > rowFirstChildIndex && x + inputData.ChildrenOffsetX + childSize.Width > inputData.AvailableSize.Width - inputData.Padding.Right) {
						PositionRowChildrenVertically(inputData.Children, childBoundsList, rowFirstChildIndex, i - 1, maxHeight);
						x = inputData.Padding.Left;
						y += inputData.ChildrenOffsetY + maxHeight;
						maxHeight = 0d;
						rowFirstChildIndex = i;
					}
					// The gap is added only between items in the same row.
					if(i > rowFirstChildIndex) {
						x += inputData.ChildrenOffsetX;
					}
					childBoundsList[i] = new Rect(x, y, childSize.Width, childSize.Height);
					x += childSize.Width;
					maxWidth = Math.Max(maxWidth, x);
					maxHeight = Math.Max(maxHeight, childSize.Height);
				}
			}
			if(inputData.Children.Count>0) {
				// In single-line mode an explicit panel Height becomes the row height, so Center,
				// Bottom and Stretch align to the panel rather than to the tallest item.
				if(!inputData.IsMultiLine && !Double.IsNaN(inputData.PanelSize.Height)) {
					maxHeight = inputData.PanelSize.Height;
				}
				PositionRowChildrenVertically(inputData.Children, childBoundsList, rowFirstChildIndex, inputData.Children.Count-1, maxHeight);
			}
			panelSize = new Size(maxWidth + inputData.Padding.Right, y + maxHeight + inputData.Padding.Bottom);
			if(panelSize.Width < inputData.AvailableSize.Width) {
				CorrectAlignment(childBoundsList, inputData, ref panelSize);
			}
		}
		private void CorrectAlignment(Rect[] childBoundsList, AgMenuPanelLayoutCalculatorInputData inputData, ref Size panelSize) {
			if(Double.IsInfinity(inputData.AvailableSize.Width)) {
				return;
			}
			// Walks back from the last item and moves each right-aligned one by the free space,
			// stopping at the first sized item that isn't right-aligned. Example: available 300,
			// panel 200, last two items Right: both move 100 to the right.
			for(int j = inputData.Children.Count - 1; j >= 0; j--) {
				Size childSize = inputData.Children[j].DesiredSize;
				if(childSize.Width != 0 && childSize.Height != 0) {
					if(inputData.Children[j].HorizontalAlignment != HorizontalAlignment.Right) {
						break;
					}
					childBoundsList[j].X += inputData.AvailableSize.Width - panelSize.Width;
				}
			}
			// The panel then claims the full width, so the moved items stay inside its bounds.
			if(inputData.Children.Count > 0 && inputData.Children[inputData.Children.Count - 1].HorizontalAlignment == HorizontalAlignment.Right) {
				panelSize.Width = inputData.AvailableSize.Width;
			}
		}
		private void PositionRowChildrenVertically(List<IAgMenuPanelChild> children, Rect[] childBoundsList, Int32 firstChildIndex, Int32 lastChildIndex,
			Double rowHeight) {
			for(Int32 i = firstChildIndex; i <= lastChildIndex; i++) {
				// Top needs no change, since rectangles start at the row top. Center example: with
				// row height 30, an item 20 high moves down 5.
				switch(children[i].VerticalAlignment) {
					case VerticalAlignment.Center:
						RectHelper.Offset(ref childBoundsList[i], 0d, (rowHeight - childBoundsList[i].Height) / 2);
						break;
					case VerticalAlignment.Bottom:
						RectHelper.Offset(ref childBoundsList[i], 0d, rowHeight - childBoundsList[i].Height);
						break;
					case VerticalAlignment.Stretch:
						childBoundsList[i].Height = rowHeight;
						break;
				}
			}
		}
	}
}
