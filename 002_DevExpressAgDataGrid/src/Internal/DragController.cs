/*
 * Runs one drag operation. A popup shows the dragged object's shape under the pointer, and a
 * second popup shows the accepting drop target's thumb. Move is called for each pointer position;
 * nothing appears until the pointer leaves the grab point by more than the threshold. The first
 * drop target under the pointer is chosen from the IDropableObject elements cached from the
 * control's visual tree. While ScrollOnDragging reports the pointer in a scroll area, a timer
 * scrolls every 100 ms and replays the last position. StopDrag hides both popups and hands the
 * object to the target if it still accepts it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.AgData;
using System.Windows.Media.Media3D;
using System.Windows.Documents;
using System.Windows.Threading;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid.Internal {
    public class DragController {
        public const double DefaultStartDragShift = 3;
        /// <summary>
        /// Holds the shape created by the draggable object in the constructor and follows the
        /// pointer.
        /// </summary>
        protected internal readonly AgAutoHideWindow DragShapeWindow = new AgAutoHideWindow() {
            HorizontalContentAlignment = HorizontalAlignment.Left,
            VerticalContentAlignment = VerticalAlignment.Top
        };
        /// <summary>
        /// Shown on each move only while the current target accepts the drop at that point,
        /// otherwise hidden.
        /// </summary>
        protected internal readonly AgAutoHideWindow ThumbShapeWindow = new AgAutoHideWindow() {
            HorizontalContentAlignment = HorizontalAlignment.Left,
            VerticalContentAlignment = VerticalAlignment.Top
        };
        FrameworkElement Control { get; set; }
        bool isDragging = false;
        IDragableObject dragableObject;
        IDropableObject currentDropableObject;
        Point currentMoveTo;
        bool isInScrollableArea;
        DispatcherTimer scrollTimer;

        /// <summary>
        /// startPt is the grab point in the dragged object's local coordinates; it and margin are
        /// both subtracted when placing the drag popup, so the shape keeps its offset under the
        /// pointer.
        /// </summary>
        public DragController(IDragableObject dragableObject, FrameworkElement control, Point startPt, Point margin) {
            this.Control = control;
            this.dragableObject = dragableObject;
            this.localMargin = margin;
            LocalShift = startPt;
            this.DragShapeWindow.Content = DragableObject.CreateDragShape();
            StartDragShift = DefaultStartDragShift;
        }
        public bool IsDragging { get { return isDragging; } }
        public double StartDragShift { get; set; }
        public IDragableObject DragableObject { get { return dragableObject; } }
        public IScrollOnDragging ScrollOnDragging { get; set; }
        public bool IsInScrollableArea { get { return isInScrollableArea; } }
        Point localShift;
        protected Point LocalShift { get { return localShift; } set { localShift = value; } }
        Point localMargin;
        protected Point LocalMargin { get { return localMargin; } set { localMargin = value; } }

        protected IDropableObject CurrentDropableObject { get { return currentDropableObject; } }
        protected Point CurrentMoveTo { get { return currentMoveTo; } }
        /// <summary>
        /// An element can have only one visual parent, so the thumb is detached before becoming the
        /// popup content; reassigning the same element is skipped.
        /// </summary>
        void SetThumb(FrameworkElement thumb) {
            if (ThumbShapeWindow.Content == thumb) return;
            thumb.RemoveFromVisualTree();
            ThumbShapeWindow.Content = thumb;
        }
        protected Point CachedMoveTo { get ; set ; }
        /// <summary>
        /// The position is cached first so the scroll timer can replay it even before dragging has
        /// started.
        /// </summary>
        public void Move(Point moveTo) {
            this.CachedMoveTo = moveTo;
            if (!IsDragging) {
                CheckCanDrag(moveTo);
                if (!IsDragging) return;
            }
            Move(moveTo, FindDropableObject(moveTo));
        }
        protected List<IDropableObject> cachedDropableObjects;
        protected List<IDropableObject> CachedDropableObjects { 
            get { return cachedDropableObjects ?? BuildDropableObjectsCache(); } 
            set { } 
        }
        protected virtual List<IDropableObject> BuildDropableObjectsCache() {
            cachedDropableObjects = new List<IDropableObject>();
            FindDropableObjectsToCache(Control);
            return cachedDropableObjects; 
        }
        /// <summary>
        /// Depth first, parent before children, children visited from last to first, so a parent
        /// precedes its descendants and later siblings precede earlier ones in the list.
        /// </summary>
        protected virtual void FindDropableObjectsToCache(FrameworkElement obj) {
            if (obj != null && (obj as IDropableObject) != null) cachedDropableObjects.Add(obj as IDropableObject);
            int count = VisualTreeHelper.GetChildrenCount(obj);
            if (count == 0) return;
            for (int i = count - 1; i >= 0; i--)
                FindDropableObjectsToCache(VisualTreeHelper.GetChild(obj, i) as FrameworkElement);
        }
        /// <summary>
        /// The first cached target that accepts drops and contains the root-coordinate point wins,
        /// so cache order settles overlaps.
        /// </summary>
        protected virtual IDropableObject FindDropableObject(Point point) {
            foreach (IDropableObject drop in CachedDropableObjects) {
                if(drop != null && drop.CanAccept() && point.IsInRootVisualCoordinates((FrameworkElement)drop)) {
                    return drop;
                }
            }
            return null;
        }
        /// <summary>
        /// The target sees the point in its own local coordinates, while the popup is placed in
        /// root coordinates: pointer (200,50), grab point (30,10) and margin (2,2) put the window
        /// at (168,38).
        /// </summary>
        protected void Move(Point moveTo, IDropableObject drop) {
            this.currentDropableObject = drop;
            DragShapeWindow.Show();
            this.currentMoveTo = moveTo.ToLocal(drop);
            if (drop != null && drop.CanAccept(DragableObject, CurrentMoveTo)) {
                Rect rect = drop.GetThumbRect(CurrentMoveTo);
                ShowThumb(drop.GetThumbObject(), rect);
            } else {
                ThumbShapeWindow.Hide();
            }
            DragShapeWindow.Left = moveTo.X - LocalShift.X - LocalMargin.X;
            DragShapeWindow.Top = moveTo.Y - LocalShift.Y - LocalMargin.Y;
            CheckScrollArea(moveTo);
        }
        protected virtual void CheckScrollArea(Point p) {
            SetIsInScrollableArea(ScrollOnDragging == null ? false : ScrollOnDragging.IsInScrollArea(p));
        }
        /// <summary>
        /// The timer is restarted only when the in-area state flips, so repeated moves inside the
        /// area keep the existing 100 ms cadence.
        /// </summary>
        protected void SetIsInScrollableArea(bool value) {
            if (value == IsInScrollableArea) return;
            this.isInScrollableArea = value;
            StopScrollingTimer();
            if (value) StartScrollTimer();
        }
        protected virtual void StartScrollTimer() {
            scrollTimer = new DispatcherTimer();
            scrollTimer.Interval = TimeSpan.FromMilliseconds(DragController.ScrollingTimerDelay);
            scrollTimer.Tick += new EventHandler(scrollTimer_Tick);
            scrollTimer.Start();
        }
        void scrollTimer_Tick(object sender, EventArgs e) {
            DoScroll();
        }
        /// <summary>
        /// After each scroll step the cached pointer position is replayed, so the target and thumb
        /// are recomputed against the moved content.
        /// </summary>
        protected virtual void DoScroll() {
            if (ScrollOnDragging != null && IsInScrollableArea) {
                ScrollOnDragging.DoScroll();
                Move(CachedMoveTo);
            }
        }
        void StopScrollingTimer() {
            if (scrollTimer == null) return;
            scrollTimer.Stop();
            scrollTimer = null;
        }
        /// <summary>
        /// Uses the fixed default threshold: with the grab point at (100,100) in root coordinates,
        /// dragging begins at x 104 or y 96, a move of more than 3 on either axis.
        /// </summary>
        protected void CheckCanDrag(Point moveTo) {
            Point startDrag = LocalShift.ToRootVisual(DragableObject);
            if (Math.Abs(startDrag.X - moveTo.X) > DefaultStartDragShift || Math.Abs(startDrag.Y - moveTo.Y) > DefaultStartDragShift) {
                isDragging = true;
            }
        }
        public const double ScrollingTimerDelay = 100.0;
        /// <summary>
        /// Scrolling stops and both popups hide before delivery; acceptance is checked again at the
        /// last local position, so a release where the target refuses delivers nothing.
        /// </summary>
        public void StopDrag() {
            StopScrollingTimer();
            DragShapeWindow.Hide();
            ThumbShapeWindow.Hide();
            if (CurrentDropableObject != null && CurrentDropableObject.CanAccept(DragableObject, CurrentMoveTo))
                CurrentDropableObject.AcceptDrag(DragableObject, CurrentMoveTo);
        }
	/// <summary>
	/// Nothing is shown without a current target; a zero or negative width or height leaves that
	/// thumb dimension unchanged, and the rect's top-left is converted from target to root
	/// coordinates.
	/// </summary>
	protected void ShowThumb(FrameworkElement thumb, Rect rect) {
            if (CurrentDropableObject == null) return;
            SetThumb(thumb);

            if (thumb != null) {
                if (rect.Width > 0) thumb.Width = rect.Width;
                if (rect.Height > 0) thumb.Height = rect.Height;
                var topLeft = new Point(rect.Left, rect.Top).ToRootVisual(CurrentDropableObject);
                ThumbShapeWindow.Show();
                ThumbShapeWindow.Left = topLeft.X;
                ThumbShapeWindow.Top = topLeft.Y;
            }
        }
    }
}
