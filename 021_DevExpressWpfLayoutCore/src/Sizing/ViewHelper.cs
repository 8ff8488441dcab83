/*
 * Computes size limits and splits a size among elements that stand alone, are stacked in a column,
 * or are placed side by side in a row. The Measure methods pass the combined constraints and the
 * requested size to MathHelper.MeasureSize. Resize measures the same way, then resizes
 * fixed-percent elements first. Fluid elements get their minimum plus a share of what is left, in
 * proportion to how far their own measured size exceeds that minimum.
 */
using System;
using System.Windows;
using DevExpress.Wpf.Layout.Core.Base;

namespace DevExpress.Wpf.Layout.Core.Sizing {
	public static class ElementSizingHelper {
		public static Size Measure(IBaseSizeable element, Size size) {
			return MathHelper.MeasureSize(element.MinSize, element.MaxSize, size);
		}
		public static void Resize(IBaseSizeable element, Size size) {
			element.Resize(Measure(element, size));
		}
		public static void MeasureConstraints(IBaseSizeable element, out Size min, out Size max) {
			min = element.MinSize;
			max = element.MaxSize;
		}
	}
	public static class ColumnSizingHelper {
		public static Size Measure(IBaseSizeable[] elements, Size size) {
			Size minConstraint, maxConstraint, desired;
			CalcSizesCore(elements, out minConstraint, out maxConstraint, out desired);
			return MathHelper.MeasureSize(minConstraint, maxConstraint, size);
		}
		public static void Resize(IBaseSizeable[] elements, Size size) {
			Size minConstraint, maxConstraint, desired;
			CalcSizesCore(elements, out minConstraint, out maxConstraint, out desired);
			Size resultSize = MathHelper.MeasureSize(minConstraint, maxConstraint, size);
			ResizeElementsCore(elements, resultSize, minConstraint.Height);
		}
		public static void MeasureConstraints(IBaseSizeable[] elements, out Size min, out Size max) {
			Size desired;
			CalcSizesCore(elements, out min, out max, out desired);
		}
		#region Implementation
		/// <summary>
		/// In a column, widths take the largest value and the smallest maximum, while heights are
		/// summed. An empty array gives a zero size, a zero minimum and a maximum of
		/// (double.MaxValue, 0).
		/// </summary>
		static void CalcSizesCore(IBaseSizeable[] elements, out Size min, out Size max, out Size size) {
			double width = 0.0;
			double height = 0.0;
			double minWidth = 0.0;
			double minHeight = 0.0;
			double maxWidth = double.MaxValue;
			double maxHeight = 0.0;
			for (int i = 0; i < elements.Length; i++) {
				width = Math.Max(width, MathHelper.CalcRealDimension(elements[i].Size.Width));
				height += MathHelper.CalcRealDimension(elements[i].Size.Height);
				minWidth = Math.Max(minWidth, MathHelper.CalcRealMinConstraint(elements[i].MinSize.Width));
				minHeight += MathHelper.CalcRealMinConstraint(elements[i].MinSize.Height);
				maxWidth = Math.Min(maxWidth, MathHelper.CalcRealMaxConstaint(elements[i].MaxSize.Width));
				maxHeight += MathHelper.CalcRealMaxConstaint(elements[i].MaxSize.Height);
			}
			size = new Size(width, height);
			min = new Size(minWidth, minHeight);
			max = new Size(maxWidth, maxHeight);
		}
		/// <summary>
		/// minColumnHeight starts as the summed minimum heights and grows by each fixed element's
		/// extra height. What remains of resultSize.Height is then shared among the fluid elements.
		/// </summary>
		static void ResizeElementsCore(IBaseSizeable[] elements, Size resultSize, double minColumnHeight) {
			double[] newHeights = new double[elements.Length];
			IBaseSizeable[] fluidElements = new IBaseSizeable[elements.Length];
			double[] fluidElementsHeights = new double[elements.Length];
			double totalFluidDesiredHeight = 0.0;
			for (int i = 0; i < elements.Length; i++) {
				IBaseSizeable element = elements[i];
				bool isFixedPercent = MathHelper.IsFixedPercent(element.Percent);
				// A fixed-percent element targets its fraction of the whole height. A fluid
				// element first targets the whole height and is scaled down in the second pass.
				double dim = isFixedPercent ? resultSize.Height * element.Percent : resultSize.Height;
				newHeights[i] = MathHelper.MeasureDimension(element.MinSize.Height, element.MaxSize.Height, dim);
				if (!isFixedPercent) {
					fluidElements[i] = element;
					// Only the part above the element's minimum is scalable. The minimum itself is
					// already reserved in minColumnHeight.
					fluidElementsHeights[i] = newHeights[i] - MathHelper.CalcRealMinConstraint(element.MinSize.Height);
					totalFluidDesiredHeight += fluidElementsHeights[i];
				} else {
					// Fixed items add their height above their own minimum to the reserved height,
					// on top of the minimum heights already held back.
					minColumnHeight += newHeights[i] - MathHelper.CalcRealMinConstraint(element.MinSize.Height);
					element.Resize(new Size(resultSize.Width, newHeights[i]));
				}
			}
			// Floored at zero, so fluid elements never go below their minimums.
			double distributeSize = Math.Max(0.0, resultSize.Height - minColumnHeight);
			// With no scalable height the ratio is zero, and fluid elements get just their
			// minimum.
			double ratio = !MathHelper.IsZero(totalFluidDesiredHeight) ? distributeSize / totalFluidDesiredHeight : 0.0;
			for (int i = 0; i < fluidElements.Length; i++) {
				IBaseSizeable element = fluidElements[i];
				if (element != null) {
					// Example: two fluid elements with minimums of 30 both measure 300 against a
					// height of 300. Each extra is 270, so the total is 540. The reserve is 60,
					// leaving 240 and a ratio of about 0.444. Each gets 30 + 120 = 150.
					double height = newHeights[i] - fluidElementsHeights[i];
					double fluidHeight = fluidElementsHeights[i] * ratio;
					element.Resize(new Size(resultSize.Width, height + fluidHeight));
				}
			}
		}
		#endregion
	}
	public static class RowSizingHelper {
		public static Size Measure(IBaseSizeable[] elements, Size size) {
			Size minConstraint, maxConstraint, desired;
			CalcSizesCore(elements, out minConstraint, out maxConstraint, out desired);
			return MathHelper.MeasureSize(minConstraint, maxConstraint, size);
		}
		public static void Resize(IBaseSizeable[] elements, Size size) {
			Size minConstraint, maxConstraint, desired;
			CalcSizesCore(elements, out minConstraint, out maxConstraint, out desired);
			Size resultSize = MathHelper.MeasureSize(minConstraint, maxConstraint, size);
			ResizeElementsCore(elements, resultSize, minConstraint.Width);
		}
		public static void MeasureConstraints(IBaseSizeable[] elements, out Size min, out Size max) {
			Size desired;
			CalcSizesCore(elements, out min, out max, out desired);
		}
		#region Implementation
		/// <summary>
		/// The row mirrors the column: widths are summed, while heights take the largest value and
		/// the smallest maximum. An empty array gives a maximum of (0, double.MaxValue).
		/// </summary>
		static void CalcSizesCore(IBaseSizeable[] elements, out Size min, out Size max, out Size size) {
			double width = 0.0;
			double height = 0.0;
			double minWidth = 0.0;
			double minHeight = 0.0;
			double maxWidth = 0.0;
			double maxHeight = double.MaxValue;
			for (int i = 0; i < elements.Length; i++) {
				width += MathHelper.CalcRealDimension(elements[i].Size.Width);
				height = Math.Max(height, MathHelper.CalcRealDimension(elements[i].Size.Height));
				minWidth += MathHelper.CalcRealMinConstraint(elements[i].MinSize.Width);
				minHeight = Math.Max(minHeight, MathHelper.CalcRealMinConstraint(elements[i].MinSize.Height));
				maxWidth += MathHelper.CalcRealMaxConstaint(elements[i].MaxSize.Width);
				maxHeight = Math.Min(maxHeight, MathHelper.CalcRealMaxConstaint(elements[i].MaxSize.Height));
			}
			size = new Size(width, height);
			min = new Size(minWidth, minHeight);
			max = new Size(maxWidth, maxHeight);
		}
		/// <summary>
		/// Same two-pass split as the column helper, along the width. Fixed elements and fluid
		/// elements both receive the full resultSize.Height.
		/// </summary>
		static void ResizeElementsCore(IBaseSizeable[] elements, Size resultSize, double minRowWidth) {
			double[] newWidth = new double[elements.Length];
			IBaseSizeable[] fluidElements = new IBaseSizeable[elements.Length];
			double[] fluidElementsWidth = new double[elements.Length];
			double totalFluidDesiredWidth = 0.0;
			for (int i = 0; i < elements.Length; i++) {
				IBaseSizeable element = elements[i];
				bool isFixedPercent = MathHelper.IsFixedPercent(element.Percent);
				double dim = isFixedPercent ? resultSize.Width * element.Percent : resultSize.Width;
				newWidth[i] = MathHelper.MeasureDimension(element.MinSize.Width, element.MaxSize.Width, dim);
				if (!isFixedPercent) {
					fluidElements[i] = element;
					fluidElementsWidth[i] = newWidth[i] - MathHelper.CalcRealMinConstraint(element.MinSize.Width);
					totalFluidDesiredWidth += fluidElementsWidth[i];
				} else {
					// A fixed element's width above its minimum is added to the reserve, so fluid
					// elements share only what is left.
					minRowWidth += newWidth[i] - MathHelper.CalcRealMinConstraint(element.MinSize.Width);
					element.Resize(new Size(newWidth[i], resultSize.Height));
				}
			}
			double distributeSize = Math.Max(0.0, resultSize.Width - minRowWidth);
			double ratio = !MathHelper.IsZero(totalFluidDesiredWidth) ? distributeSize / totalFluidDesiredWidth : 0.0;
			for (int i = 0; i < fluidElements.Length; i++) {
				IBaseSizeable element = fluidElements[i];
				if (element != null) {
					// The minimum width plus the fluid share. Slots left null by fixed elements
					// are skipped above.
					double width = newWidth[i] - fluidElementsWidth[i];
					double fluidWidth = fluidElementsWidth[i] * ratio;
					element.Resize(new Size(width + fluidWidth, resultSize.Height));
				}
			}
		}
		#endregion
	}
}
