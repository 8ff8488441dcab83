/*
 * Lays out menu items in a row or column by handing the visible children to a layout calculator
 * chosen from Orientation, then arranging them from the bounds it returned. Measure asks the
 * calculator for child rectangles and the panel size and stores both. Arrange lets the calculator
 * adjust those stored rectangles to the final size before placing each child, so arrange relies on
 * the list built by the latest measure. After each layout pass the panel looks up its ancestors,
 * registers itself as the items host of the nearest panel owner and takes that owner's
 * orientation. It also reports icon-area metrics and per-item heights to its scrolling container.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.Internal {
	public class AgMenuPanel : Panel, IAgMenuScrollViewerContent, IAgMenuPanel {
		public static readonly DependencyProperty ChildrenOffsetXProperty = DependencyProperty.Register("ChildrenOffsetX", typeof(double), typeof(AgMenuPanel),
			new PropertyMetadata(OnChildrenOffsetXPropertyChanged));
		public static readonly DependencyProperty ChildrenOffsetYProperty = DependencyProperty.Register("ChildrenOffsetY", typeof(double), typeof(AgMenuPanel),
			new PropertyMetadata(OnChildrenOffsetYPropertyChanged));
		public static readonly DependencyProperty IsMultiLineProperty = DependencyProperty.Register("IsMultiLine", typeof(bool), typeof(AgMenuPanel),
			new PropertyMetadata(OnIsMultiLinePropertyChanged));
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AgMenuPanel),
			new PropertyMetadata(OnOrientationPropertyChanged));
		public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(AgMenuPanel),
			new PropertyMetadata(OnPaddingPropertyChanged));
		/// <summary>
		/// Horizontal start and width of the icon column. They are taken from the first child in
		/// vertical layout and are zero otherwise, and they are refreshed at the end of every
		/// arrange.
		/// </summary>
		double iconAreaLeft;
		double iconAreaWidth;
		/// <summary>
		/// Bounds from the latest measure, with one entry per visible child in Children order
		/// rather than one per child; arrange and AdjustHeightForFullyVisibleItems both index into
		/// it.
		/// </summary>
		Rect[] calculatedChildBoundsList = null;
		Size calculatedSize;
		IAgMenuPanelLayoutCalculator layoutCalculator;
		IAgMenuPanelOwner owner;
		public double ChildrenOffsetX {
			get { return (double)GetValue(ChildrenOffsetXProperty); }
			set { SetValue(ChildrenOffsetXProperty, value); }
		}
		public double ChildrenOffsetY {
			get { return (double)GetValue(ChildrenOffsetYProperty); }
			set { SetValue(ChildrenOffsetYProperty, value); }
		}
		public bool IsMultiLine {
			get { return (bool)GetValue(IsMultiLineProperty); }
			set { SetValue(IsMultiLineProperty, value); }
		}
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
		public Thickness Padding {
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
		/// <summary>
		/// The calculator is created on first use for the current Orientation.
		/// UpdateLayoutCalculator clears it so the next access builds the horizontal or vertical
		/// calculator anew.
		/// </summary>
		protected IAgMenuPanelLayoutCalculator LayoutCalculator {
			get {
				if(layoutCalculator == null) {
					layoutCalculator = CreateLayoutCalculator();
				}
				return layoutCalculator;
			}
		}
		public AgMenuPanel() {
			// Owner lookup runs on every layout update, so a panel moved to another parent picks
			// up the new owner on the next pass.
			LayoutUpdated +=OnLayoutUpdated;
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Lets the calculator adjust the measured bounds to the final size in place; the
			// vertical calculator widens single-line items to the final width here.
			LayoutCalculator.CorrectLayout(FillLayoutCalculatorInputData(finalSize), ref calculatedChildBoundsList, ref calculatedSize);
			// j advances only for visible children, matching the visible-only list the calculator
			// received.
			int j = 0;
			UIElement firstElement = null;
			UIElement lastElement = null;
			foreach(UIElement child in Children) {
				if(child.Visibility == Visibility.Visible) {
					Rect r = calculatedChildBoundsList[j];
					// Children with an empty rectangle are still arranged but don't count as first
					// or last, so the edge flags go to items that actually show.
					if(r.Width != 0 && r.Height != 0) {
						if(firstElement == null) {
							firstElement = child;
						}
						lastElement = child;
					}
					child.Arrange(calculatedChildBoundsList[j++]);
				}
			}
			// Every child, visible or not, is cast to IAgMenuPanelChild and has both flags reset.
			foreach(IAgMenuPanelChild child in Children) {
				child.IsFirstVisibleChild = child == firstElement;
				child.IsLastVisibleChild = child == lastElement;
			}
			UpdateIconAreaValues();
			return finalSize;
		}
		protected virtual void ChildrenOffsetXChanged(double oldValue) {
			InvalidateMeasure();
		}
		protected virtual void ChildrenOffsetYChanged(double oldValue) {
			InvalidateMeasure();
		}
		protected virtual IAgMenuPanelLayoutCalculator CreateLayoutCalculator() {
			if(Orientation == Orientation.Horizontal) {
				return new AgMenuPanelHorizontalLayoutCalculator();
			}
			return new AgMenuPanelVerticalLayoutCalculator();
		}
		protected virtual void IsMultiLineChanged() {
			InvalidateMeasure();
		}
		protected override Size MeasureOverride(Size availableSize) {
			foreach(UIElement child in Children) {
				// Children are measured without limits so each reports its natural size; wrapping
				// and stretching are left to the calculator.
				child.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
			}
			CalcLayout(availableSize);
			return calculatedSize;
		}
		void OnLayoutUpdated(object sender, EventArgs e) {
			IAgMenuScrollViewerChildrenOwner scrollViewerChildrenOwner = GetOwner(typeof(IAgMenuScrollViewerChildrenOwner)) as IAgMenuScrollViewerChildrenOwner;
			if(scrollViewerChildrenOwner != null) {
				scrollViewerChildrenOwner.SetChild(this);
			}
			IAgMenuPanelOwner panelOwner = GetOwner(typeof(IAgMenuPanelOwner)) as IAgMenuPanelOwner;
			// This branch runs only when the nearest owner changes. The old owner loses its
			// ItemsHost link only if the link still points here, so a newer host isn't cleared.
			// The orientation handler also moves to the new owner.
			if(panelOwner != owner) {
				if(owner != null) {
					if(owner.ItemsHost == this) {
						owner.ItemsHost = null;
					}
					owner.OrientationChanged -=OnOwnerOrientationChanged;
				}
				owner = panelOwner;
				if(owner != null) {
					owner.ItemsHost = this;
					owner.OrientationChanged +=OnOwnerOrientationChanged;
				}
				// Orientation follows the owner; setting it raises OrientationChanged, which drops
				// the cached calculator.
				UpdateOrientationFromOwner();
			}
		}
		protected virtual void OrientationChanged(Orientation oldValue) {
			UpdateLayoutCalculator();
			InvalidateMeasure();
		}
		protected virtual void PaddingChanged(Thickness oldValue) {
			InvalidateMeasure();
		}
		public UIElement GetItemByIndex(int i) {
			return Children[i];
		}
		protected void UpdateLayoutCalculator() {
			layoutCalculator = null;
		}
		void CalcLayout(Size availableSize) {
			LayoutCalculator.CalcLayout(FillLayoutCalculatorInputData(availableSize), out calculatedChildBoundsList, out calculatedSize);
		}
		private object GetOwner(Type t) {
			FrameworkElement frameworkElement = this.GetParent();
			// Walks up via GetParent until it reaches an element of type t, and returns null when
			// no ancestor matches.
			while(frameworkElement != null && !t.IsInstanceOfType(frameworkElement)) {
				frameworkElement = frameworkElement.GetParent();
			}
			return frameworkElement;
		}
		AgMenuPanelLayoutCalculatorInputData FillLayoutCalculatorInputData(Size availableSize) {
			List<IAgMenuPanelChild> children = new List<IAgMenuPanelChild>();
			foreach(UIElement child in Children) {
				if(child.Visibility == Visibility.Visible) {
					children.Add((IAgMenuPanelChild)child);
				}
			}
			AgMenuPanelLayoutCalculatorInputData result = new AgMenuPanelLayoutCalculatorInputData();
			result.AvailableSize = availableSize;
			result.Children = children;
			result.ChildrenOffsetX = ChildrenOffsetX;
			result.ChildrenOffsetY = ChildrenOffsetY;
			result.IsMultiLine = IsMultiLine;
			result.Padding = Padding;
			// Width and Height are the explicit values, NaN when unset; the horizontal calculator
			// uses a set Height as the row height in single-line mode.
			result.PanelSize = new Size(Width, Height);
			return result;
		}
		static void OnChildrenOffsetXPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as AgMenuPanel).ChildrenOffsetXChanged((double)e.OldValue);
		}
		static void OnChildrenOffsetYPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as AgMenuPanel).ChildrenOffsetYChanged((double)e.OldValue);
		}
		static void OnIsMultiLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as AgMenuPanel).IsMultiLineChanged();
		}
		static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as AgMenuPanel).OrientationChanged((Orientation)e.OldValue);
		}
		void OnOwnerOrientationChanged(object sender, EventArgs e) {
			UpdateOrientationFromOwner();
		}
		static void OnPaddingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as AgMenuPanel).PaddingChanged((Thickness)e.OldValue);
		}
		void UpdateIconAreaValues() {
			if(Orientation == Orientation.Vertical && Children.Count > 0) {
				// Uses Children[0] even when it is hidden. The left edge is the icon offset inside
				// that child plus the child's X position relative to this panel.
				IAgMenuPanelChild child = (IAgMenuPanelChild)(Children[0]);
				iconAreaLeft = child.IconAreaLeft + ((FrameworkElement)Children[0]).GetPositionNew(this).X;
				iconAreaWidth = child.IconAreaWidth;
				return;
			}
			iconAreaLeft = 0;
			iconAreaWidth = 0;
		}
		void UpdateOrientationFromOwner() {
			if(owner != null) {
				Orientation = owner.Orientation;
			}
		}
		#region IAgMenuPanel
		Size IAgMenuPanel.DesiredSize {
			get { return DesiredSize; }
		}
		double IAgMenuPanel.IconAreaLeft {
			get { return iconAreaLeft; }
		}
		double IAgMenuPanel.IconAreaWidth {
			get { return iconAreaWidth; }
		}
		#endregion
		#region IAgMenuScrollViewerContent Members
		int IAgMenuScrollViewerContent.ChildCount {
			get { return Children.Count; }
		}
		void IAgMenuScrollViewerContent.AdjustHeightForFullyVisibleItems(ref double height) {
			// Trims height back to the bottom of the last item that fits entirely. Example:
			// bottoms 20, 40, 60 and height 50 stop at the third item and set height to 40. If the
			// first item already overflows, or no item does, height stays as passed.
			for(int j = 0; j < calculatedChildBoundsList.Length; j++) {
				if(calculatedChildBoundsList[j].Bottom > height) {
					if(j > 0) {
						height = calculatedChildBoundsList[j - 1].Bottom;
					}
					break;
				}
			}
		}
		double IAgMenuScrollViewerContent.GetChildHeight(int index) {
			// Indexes all children, hidden ones included; an index past the end yields 0.
			if(index < Children.Count) {
				return (Children[index] as FrameworkElement).ActualHeight;
			} else return 0;
		}
		#endregion
	}
}
