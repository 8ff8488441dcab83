/*
 * Two adorners drawn over a dock container during a drag. VisualizerAdorner builds the dock guides
 * from theme templates: four side arrows, a center cross, and the drop and dock hint zones. It
 * lays them out from the adorner's IsDropMode, hint rectangles and ItemRect, and answers hit tests
 * and hot tracking for the point under the cursor. DragAdorner holds the dragged elements, keeping
 * each one's bounds and visibility, arranging each at its stored bounds and reordering z-indices
 * on request. Both surfaces keep a dictionary of child to placement data beside Children, and add
 * and remove keep the two in step.
 */
namespace DevExpress.Wpf.Docking.Platform {
	using System.Windows;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Dragging;
	using DevExpress.Wpf.Core.Native;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.Sizing;
	using System.Windows.Controls;
	using System;
	using System.Windows.Media;
	using System.Collections.Generic;
	public class VisualizerAdorner : BaseSurfacedAdorner {
		public VisualizerAdorner(UIElement container) : base(container) { CreateVisualizerElements(); }
		protected override void OnDispose() {
			base.OnDispose();
			// Removes every guide from both the surface children and the info map.
			VisualizerSurface.Clear();
		}
		protected void CreateVisualizerElements() {
			// The container comes from the attached property that ViewContainer.ActivateView sets
			// on a pane; without it no guides are made.
			DockPaneContainer container = AdornedElement.GetValue(DockPaneContainer.DockPaneContainerProperty) as DockPaneContainer;
			if(container != null) {
				// Side arrows are 38x34, top and bottom arrows 34x38, and the center cross
				// 100x100. The two zones get an empty size with Stretch alignment and are placed
				// inside their hint rectangles.
				MakeVisualizerElement(container, DockVisualizerElement.Left, new Size(38, 34), Alignment.MiddleLeft);
				MakeVisualizerElement(container, DockVisualizerElement.Right, new Size(38, 34), Alignment.MiddleRight);
				MakeVisualizerElement(container, DockVisualizerElement.Top, new Size(34, 38), Alignment.TopCenter);
				MakeVisualizerElement(container, DockVisualizerElement.Bottom, new Size(34, 38), Alignment.BottomCenter);
				MakeVisualizerElement(container, DockVisualizerElement.Center, new Size(100, 100), Alignment.MiddleCenter);
				MakeVisualizerElement(container, DockVisualizerElement.DropZone, new Size(), Alignment.Stretch);
				MakeVisualizerElement(container, DockVisualizerElement.DockZone, new Size(), Alignment.Stretch);
			}
		}
		protected void MakeVisualizerElement(DockPaneContainer container, DockVisualizerElement type, Size size, Alignment alignment) {
			UIElement element = VisualizerElementFactory.Make(container, type);
			if(element != null) VisualizerSurface.AddElement(element, size, alignment, type);
		}
		protected override BaseAdornerSurface CreateAdornerSurface() {
			return new AdornerSurface(this);
		}
		protected AdornerSurface VisualizerSurface { get { return Surface as AdornerSurface; } }
		public DockVisualizerElement HitTest(Point point) {
			return VisualizerSurface.HitTest(point);
		}
		public bool IsDockElementAtPoint(Point point) {
			DockVisualizerElement dockElement = VisualizerSurface.HitTest(point);
			// True only for the four side arrows and the center cross; None and both zones give
			// false.
			return dockElement == DockVisualizerElement.Left || dockElement == DockVisualizerElement.Right || dockElement == DockVisualizerElement.Top || dockElement == DockVisualizerElement.Bottom || dockElement == DockVisualizerElement.Center;
		}
		public void UpdateHotTrack(Point point) {
			VisualizerSurface.UpdateHotTrack(point);
		}
		public bool IsCenterElementAtPoint(Point point) {
			DockVisualizerElement dockElement = VisualizerSurface.HitTest(point);
			return dockElement == DockVisualizerElement.Center;
		}
		/// <summary>
		/// Unlike HitTest, this checks no visibility. DockType is inherited, so a value set on an
		/// ancestor of the hit visual is returned, and a miss gives None.
		/// </summary>
		public DockType GetCenterElementDockType(Point point) {
			HitTestResult result = VisualTreeHelper.HitTest(VisualizerSurface, point);
			if(result == null) return DockType.None;
			return (DockType)result.VisualHit.GetValue(VisualizerElement.DockTypeProperty);
		}
		/// <summary>
		/// These five values are read in the surface's ArrangeOverride, so changes take effect in
		/// the next arrange pass.
		/// </summary>
		public bool IsDropMode { get; set; }
		public bool TabFillEnabled { get; set; }
		public Rect ItemRect { get; set; }
		public Rect DropHint { get; set; }
		public Rect DockHint { get; set; }
		protected class ElementInfo {
			public ElementInfo(Size size, Alignment alignment, DockVisualizerElement type) {
				this.sizeCore = size;
				this.alignmentCore = alignment;
				this.typeCore = type;
			}
			public Size Size { get { return sizeCore; } }
			public Alignment Alignment { get { return alignmentCore; } }
			public DockVisualizerElement Type { get { return typeCore; } }
			public Rect CalcPlacement(Rect container) {
				return PlacementHelper.Arrange(Size, container, Alignment);
			}
			Size sizeCore;
			Alignment alignmentCore;
			DockVisualizerElement typeCore;
		}
		protected class AdornerSurface : BaseAdornerSurface {
			public AdornerSurface(VisualizerAdorner adorner) : base(adorner) {
				this.elementsCore = new Dictionary<UIElement, ElementInfo>();
			}
			protected VisualizerAdorner Adorner { get { return BaseAdorner as VisualizerAdorner; } }
			protected Dictionary<UIElement, ElementInfo> ElementInfos { get { return elementsCore; } }
			public void AddElement(UIElement element, Size s, Alignment a, DockVisualizerElement type) {
				// A repeated element is ignored. Guides get z-index 10 so they draw above the hint
				// zones, which keep the default of 0.
				if(ElementInfos.ContainsKey(element)) return;
				ElementInfos.Add(element, new ElementInfo(s, a, type));
				this.Children.Add(element);
				if(type != DockVisualizerElement.DropZone && type != DockVisualizerElement.DockZone)
					Panel.SetZIndex(element, 10);
			}
			public void RemoveElement(UIElement element) {
				if(!ElementInfos.ContainsKey(element)) return;
				Children.Remove(element);
				ElementInfos.Remove(element);
			}
			public void Clear() {
				// Keys are copied first because RemoveElement changes the dictionary, which would
				// break an enumeration over it.
				UIElement[] elements = new UIElement[ElementInfos.Count];
				ElementInfos.Keys.CopyTo(elements, 0);
				for(int i = 0; i < elements.Length; i++) {
					RemoveElement(elements[i]);
				}
			}
			public void UpdateHotTrack(Point p) {
				// With no hit nothing changes, so earlier hot states remain.
				HitTestResult result = VisualTreeHelper.HitTest(this, p);
				if(result != null) {
					VisualizerElement element = LayoutHelper.FindParentObject<VisualizerElement>(result.VisualHit);
					foreach(KeyValuePair<UIElement, ElementInfo> pair in ElementInfos) {
						// For the center cross, IsHot is cleared on every sibling of the last hot
						// button, whose parent must be a Grid. It is then set on the button under
						// the point, if there is one. Other guides are hot only when they contain
						// the hit.
						if(pair.Value.Type == DockVisualizerElement.Center) {
							if(lastCenterHotButton != null) {
								foreach(UIElement former in ((Grid)lastCenterHotButton.Parent).Children) {
									former.SetValue(VisualizerElement.IsHot, false);
								}
							}
							Button button = LayoutHelper.FindParentObject<Button>(result.VisualHit);
							if(button != null) {
								button.SetValue(VisualizerElement.IsHot, true);
								lastCenterHotButton = button;
							}
						} else {
							// IsHot inherits, so setting it here also reaches the element's
							// template descendants.
							pair.Key.SetValue(VisualizerElement.IsHot, (element == pair.Key));
						}
					}
				}
			}
			private Button lastCenterHotButton;
			Dictionary<UIElement, ElementInfo> elementsCore;
			public DockVisualizerElement HitTest(Point p) {
				// Returns the type of the visible VisualizerElement that contains the hit visual.
				// VisualizerElement.Empty derives from Shape, so it never matches, and any miss
				// gives None.
				HitTestResult result = VisualTreeHelper.HitTest(this, p);
				if(result != null) {
					VisualizerElement element = LayoutHelper.FindParentObject<VisualizerElement>(result.VisualHit);
					if(element != null && element.Visibility == Visibility.Visible) {
						foreach(KeyValuePair<UIElement, ElementInfo> pair in ElementInfos) {
							if(element == pair.Key) return pair.Value.Type;
						}
					}
				}
				return DockVisualizerElement.None;
			}
			/// <summary>
			/// IsDropMode makes the two zone flags exclusive, and each flag also needs a non-empty
			/// hint.
			/// </summary>
			protected bool HasDropZone { get { return !Adorner.DropHint.IsEmpty && Adorner.IsDropMode; } }
			protected bool HasDockZone { get { return !Adorner.DockHint.IsEmpty && !Adorner.IsDropMode; } }
			protected override Size ArrangeOverride(Size finalSize) {
				Rect clientBounds = new Rect(new Point(0, 0), finalSize);
				foreach(KeyValuePair<UIElement, ElementInfo> pair in ElementInfos) {
					UIElement element = pair.Key;
					ElementInfo info = pair.Value;
					// In drop mode only the drop zone can show. Otherwise the arrows and the
					// center show, plus the dock zone when there is a dock hint. Zones are placed
					// in their hint, the center in ItemRect, and the arrows within the whole
					// surface.
					switch(info.Type) {
						case DockVisualizerElement.DockZone:
							UpdateElementVisibility(element, HasDockZone ? Visibility.Visible : Visibility.Collapsed);
							if(HasDockZone)
								element.Arrange(info.CalcPlacement(Adorner.DockHint));
							break;
						case DockVisualizerElement.DropZone:
							UpdateElementVisibility(element, HasDropZone ? Visibility.Visible : Visibility.Collapsed);
							if(HasDropZone)
								element.Arrange(info.CalcPlacement(Adorner.DropHint));
							break;
						case DockVisualizerElement.Center:
							UpdateElementVisibility(element, Adorner.IsDropMode ? Visibility.Collapsed : Visibility.Visible);
							// The center template's part named TabFillButton, when present, is
							// enabled from TabFillEnabled on every arrange.
							var tabFillButton = LayoutHelper.FindElement(element as FrameworkElement, (FrameworkElement e) => e.Name == "TabFillButton");
							if(tabFillButton != null)
								tabFillButton.IsEnabled = Adorner.TabFillEnabled;
							element.Arrange(info.CalcPlacement(Adorner.ItemRect)); break;
						default:
							UpdateElementVisibility(element, Adorner.IsDropMode ? Visibility.Collapsed : Visibility.Visible);
							element.Arrange(info.CalcPlacement(clientBounds)); 
							break;
					}
				}
				return finalSize;
			}
			void UpdateElementVisibility(UIElement element, Visibility v) {
				if(element.Visibility != v) element.Visibility = v;
			}
		}
	}
	public class DragAdorner : BaseSurfacedAdorner {
		public DragAdorner(DockPaneContainer container) : base(container) { }
		protected override BaseAdornerSurface CreateAdornerSurface() {
			return new AdornerSurface(this);
		}
		protected AdornerSurface DragSurface { get { return Surface as AdornerSurface; } }
		public void Register(UIElement dragElement) {
			DragSurface.AddDragElement(dragElement);
		}
		public void Unregister(UIElement dragElement) {
			DragSurface.RemoveDragElement(dragElement);
		}
		/// <summary>
		/// The element is measured at the target size before its bounds are stored; ArrangeOverride
		/// then arranges it at those bounds.
		/// </summary>
		public void SetBoundsInContainer(UIElement dragElement, Rect bounds) {
			dragElement.Measure(bounds.Size);
			DragSurface.SetBounds(dragElement, bounds);
		}
		public void SetVisible(UIElement dragElement, bool visible) {
			DragSurface.SetVisible(dragElement, visible);
		}
		public void BringToFront(UIElement dragElement) {
			DragSurface.BringToFront(dragElement);
		}
		public DockPaneContainer Container { get { return AdornedElement as DockPaneContainer; } }
		protected class DragItemInfo {
			public DragItemInfo(AdornerSurface surface, UIElement dragItem) {
				surfaceCore = surface;
				dragItemCore = dragItem;
			}
			public AdornerSurface Surface { get { return surfaceCore; } }
			public UIElement DragItem { get { return dragItemCore; } }
			/// <summary>
			/// An equal value is ignored; a new one invalidates the surface's visual.
			/// </summary>
			public Rect Bounds { get { return boundsCore; } set { if(boundsCore == value)return;boundsCore = value;UpdateBounds();} }
			/// <summary>
			/// Maps to Visible or Collapsed; until this setter runs, the element's own Visibility
			/// is left as it was.
			/// </summary>
			public bool Visible { get { return visibleCore; } set { visibleCore = value; CheckVisible(); } }
			protected void UpdateBounds() {
				Surface.InvalidateVisual();
			}
			protected void CheckVisible() {
				Visibility v = Visible ? Visibility.Visible : Visibility.Collapsed;
				if(DragItem.Visibility != v) DragItem.Visibility = v;
			}
			DragAdorner.AdornerSurface surfaceCore;
			UIElement dragItemCore;
			Rect boundsCore;
			bool visibleCore;
		}
		protected class AdornerSurface : BaseAdornerSurface {
			public AdornerSurface(DragAdorner adorner) : base(adorner) { 
				this.dragInfosCore = new Dictionary<UIElement, DragItemInfo>();
			}
			protected override Size ArrangeOverride(Size finalSize) {
				foreach(KeyValuePair<UIElement, DragItemInfo> pair in DragInfos) {
					pair.Key.Arrange(pair.Value.Bounds);
				}
				return finalSize;
			}
			protected internal DragAdorner Adorner { get { return BaseAdorner as DragAdorner; } }
			protected Dictionary<UIElement, DragItemInfo> DragInfos { get { return dragInfosCore; } }
			public void AddDragElement(UIElement dragElement) {
				if(DragInfos.ContainsKey(dragElement)) return;
				// A new entry starts at the default Rect, a zero-size rectangle at the origin,
				// until SetBounds gives it bounds; duplicates are ignored.
				DragInfos.Add(dragElement, new DragItemInfo(this, dragElement));
				Children.Add(dragElement);
			}
			public void RemoveDragElement(UIElement dragElement) {
				if(!DragInfos.ContainsKey(dragElement)) return;
				DragInfos.Remove(dragElement);
				Children.Remove(dragElement);
			}
			public void SetBounds(UIElement dragElement, Rect bounds) {
				// Unregistered elements are ignored here and in SetVisible; otherwise the adorner
				// is updated after the change.
				if(!DragInfos.ContainsKey(dragElement)) return;
				DragInfos[dragElement].Bounds = bounds;
				Adorner.Update();
			}
			public void SetVisible(UIElement dragElement, bool visible) {
				if(!DragInfos.ContainsKey(dragElement)) return;
				DragInfos[dragElement].Visible = visible;
				Adorner.Update();
			}
			public void BringToFront(UIElement dragElement) {
				// Other elements are renumbered 0, 1, ... in dictionary enumeration order and the
				// target gets the next value. With A, B, C in that order and B brought forward,
				// A=0, C=1, B=2.
				int z = 0;
				foreach(KeyValuePair<UIElement, DragItemInfo> pair in DragInfos) {
					if(pair.Key != dragElement)
						Panel.SetZIndex(pair.Key, z++);
				}
				Panel.SetZIndex(dragElement, z++);
				Adorner.Update();
			}
			Dictionary<UIElement, DragItemInfo> dragInfosCore;
		}
	}
}
