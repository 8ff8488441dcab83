/*
 * Scrolls a vertical list of items a whole item at a time between templated backward and forward
 * buttons. The content supplies the item count and per-item heights through
 * IAgMenuScrollViewerContent. TopIndex, the first visible item, is clamped to 0..MaxTopIndex, and
 * each change updates button visibility and shifts the content presenter up by the heights of the
 * items above it. MaxTopIndex is recalculated on template application, on resize and whenever new
 * content is set. The buttons repeat clicks while hovered or pressed, and the presenter clips
 * whatever it shifts outside its bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.Internal {
	/// <summary>
	/// Press repeats scrolling while a scroll button is held down; Hover repeats it while the
	/// pointer is over the button.
	/// </summary>
	public enum AgMenuScrollButtonClickMode { Press, Hover };


	public class AgMenuScrollViewer : ContentControl, IAgMenuScrollViewerChildrenOwner, IAgMenuScrollViewer {
		const string ElementBackwardButtonName = "BackwardButton";
		const string ElementContentPresenterName = "ContentPresenter";
		const string ElementForwardButtonName = "ForwardButton";
		public static readonly DependencyProperty ScrollButtonClickModeProperty =
			DependencyProperty.Register("ScrollButtonClickMode", typeof(AgMenuScrollButtonClickMode), typeof(AgMenuScrollViewer), null);

		IAgMenuScrollViewerContent children;
		/// <summary>
		/// Index of the first item shown, kept within 0..MaxTopIndex by the TopIndex setter.
		/// </summary>
		int topIndex;

		public AgMenuScrollViewer() {
			this.DefaultStyleKey = typeof(AgMenuScrollViewer);
			this.ScrollButtonClickMode = AgMenuScrollButtonClickMode.Hover;
			this.TopIndex = 0;
			// Resizing changes how many items fit, so MaxTopIndex and the button visibility are
			// recalculated.
			this.SizeChanged += new SizeChangedEventHandler(AgMenuScrollViewer_SizeChanged);
		}

		void AgMenuScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e) {
			PerformLayout();
		}

		public int TopIndex {
			get { return topIndex; }
			// The value is clamped to MaxTopIndex first and then to 0, so when MaxTopIndex is 0
			// every value becomes 0; an unchanged result does no layout work.
			protected set {
				if(value > MaxTopIndex)
					value = MaxTopIndex;
				if(value < 0)
					value = 0;
				if(value == TopIndex) return;
				topIndex = value;
				PerformButtonsLayout();
				PerformContentLayout();
			}
		}
		/// <summary>
		/// The top index from which all remaining items to the end fit in the view; it is 0 when
		/// every item fits.
		/// </summary>
		int MaxTopIndex { get; set; }
		/// <summary>
		/// With checkVisibility true, a collapsed button counts as zero height; with false, only a
		/// missing button does.
		/// </summary>
		double GetBackwardButtonHeight(bool checkVisibility) {
			if(BackwardButton == null || (checkVisibility && !BackwardButton.GetVisible()))
				return 0;
			return BackwardButton.Height;
		}
		double GetForwardButtonHeight(bool checkVisibility) {
			if(ForwardButton == null || (checkVisibility && !ForwardButton.GetVisible()))
				return 0;
			return ForwardButton.Height;
		}
		/// <summary>
		/// Sums heights from the last item backward until they exceed the view. For example, 5
		/// items of height 20 in a 50-high view give totals 20, 40 and then 60 with i = 1, and
		/// MaxTopIndex = i + 2 = 3, so items 3 and 4 (40 in total) fit. The +2 undoes the
		/// overflowing item and the final decrement.
		/// </summary>
		void CalcMaxTopIndex(bool useTopButton) {
			int i = Children.ChildCount - 1;
			double h = 0;
			double height = base.DesiredSize.Height - (useTopButton ? GetBackwardButtonHeight(true) : 0);
			while(h <= height && i >= 0) {
				h += Children.GetChildHeight(i);
				i--;
			}
			if(h <= height)
				MaxTopIndex = 0;
			else
				MaxTopIndex = i + 2;
			// The first pass ignores the backward button; when scrolling is possible, the pass
			// repeats with that button's height subtracted, but only if the button is currently
			// visible.
			if(MaxTopIndex != 0 && !useTopButton)
				CalcMaxTopIndex(true);
		}
		AgMenuScrollContentPresenter ContentPresenter { get; set; }
		public AgMenuScrollButtonClickMode ScrollButtonClickMode {
			get { return (AgMenuScrollButtonClickMode)GetValue(ScrollButtonClickModeProperty); }
			set { SetValue(ScrollButtonClickModeProperty, value); }
		}
		/// <summary>
		/// The buttons and presenter come from the template, so layout is recomputed once they
		/// exist.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			InitButtons();
			AssignContentPresenter();
			PerformLayout();
		}
		void AssignContentPresenter() {
			this.ContentPresenter = GetTemplateChild(ElementContentPresenterName) as AgMenuScrollContentPresenter;
	}
		void InitButtons() {
			AssignButtons();
			if(BackwardButton != null)
				BackwardButton.Click += new RoutedEventHandler(BackwardButton_Click);
			if(ForwardButton != null)
				ForwardButton.Click += new RoutedEventHandler(ForwardButton_Click);
		}
		/// <summary>
		/// A template part that is missing or of another type leaves its property null, and the
		/// code that follows skips that button.
		/// </summary>
		protected virtual void AssignButtons(){
			this.BackwardButton = GetTemplateChild(ElementBackwardButtonName) as AgMenuScrollButton;
			this.ForwardButton = GetTemplateChild(ElementForwardButtonName) as AgMenuScrollButton;
		}
		void ForwardButton_Click(object sender, RoutedEventArgs e) {
			Scroll(1);
		}
		void BackwardButton_Click(object sender, RoutedEventArgs e) {
			Scroll(-1);
		}
		public AgMenuScrollButton BackwardButton { get; protected set; }
		public AgMenuScrollButton ForwardButton { get; protected set; }
		/// <summary>
		/// Setting new content recalculates MaxTopIndex and button visibility, but it does not
		/// reset TopIndex.
		/// </summary>
		protected internal IAgMenuScrollViewerContent Children {
			get {
				return children;
			}
			set {
				if(value == children) return;
				children = value;
				PerformLayout();
			}
		}
		/// <summary>
		/// Sums item heights from firstIndex to lastIndex inclusive; the result is 0 when lastIndex
		/// is less than firstIndex.
		/// </summary>
		double GetChildrenTotalHeight(int firstIndex, int lastIndex) {
			double h = 0;
			for(int i = firstIndex; i <= lastIndex; i++)
				h += Children.GetChildHeight(i);
			return h;
		}
		public void PerformLayout() {
			if(Children == null) return;
			CalcMaxTopIndex(false);
			PerformButtonsLayout();
		}
		double GetScrollableAreaHeight() {
			return ActualHeight - GetBackwardButtonHeight(true) - GetForwardButtonHeight(true);
		}
		/// <summary>
		/// The backward button shows whenever items lie above the top, and the forward button hides
		/// only at MaxTopIndex. The buttons' own SetVisible runs here, so hiding a button also
		/// stops its repeat timer.
		/// </summary>
		protected internal void PerformButtonsLayout() {
			if(BackwardButton != null) {
				BackwardButton.SetVisible(!(TopIndex == 0));
			}
			if(ForwardButton != null) {
				ForwardButton.SetVisible(!(TopIndex == MaxTopIndex));
			}
		}
		void PerformContentLayout() {
			if(ContentPresenter != null) {
				ContentPresenter.HorizontalOffset = 0;
				// Shifts the content up by the heights above TopIndex; with items 20 high and
				// TopIndex 2, the offset is -40.
				ContentPresenter.VerticalOffset = -GetChildrenTotalHeight(0, TopIndex - 1);
			}
		}
		internal void Scroll(int count) {
			TopIndex += count;
		}
		protected override Size MeasureOverride(Size availableSize) {
			if(!(Content is UIElement)) {
				return base.MeasureOverride(availableSize);
			}
			Size desiredSize = base.MeasureOverride(availableSize);

			// The width is taken from the first visual child and the height from the content's
			// desired height.
			Size size = (VisualTreeHelper.GetChild(this, 0) as UIElement).DesiredSize;
			desiredSize.Width = size.Width;
			desiredSize.Height = (this.Content as UIElement).DesiredSize.Height;
			// When the content is taller than the available height, the content rounds the height
			// left after the forward button down to whole items. The button height is then added
			// back and measuring is redone at that height. If no room is left, the available
			// height is used instead.
			if(!double.IsPositiveInfinity(availableSize.Height) && desiredSize.Height > availableSize.Height) {
				double height = availableSize.Height - GetForwardButtonHeight(false);
				if(height > 0) {
					Children.AdjustHeightForFullyVisibleItems(ref height);
					desiredSize.Height = height + GetForwardButtonHeight(false);
					desiredSize = base.MeasureOverride(new Size(availableSize.Width, desiredSize.Height));
				}
				else {
					desiredSize.Height = availableSize.Height;
				}
			}
			return desiredSize;
		}
		public void SetChild(IAgMenuScrollViewerContent content) {
			Children = content;
		}
		void IAgMenuScrollViewer.MakeItemVisible(int index) {
			// An item above the top simply becomes the new top.
			if(index < TopIndex) {
				TopIndex = index;
				return;
			}
			// Items below the view can be hidden only while the forward button is showing.
			if(ForwardButton.GetVisible()) {
				double h = GetChildrenTotalHeight(TopIndex, index) + GetForwardButtonHeight(false);
				if(TopIndex > 0) {
					h += GetBackwardButtonHeight(false);
				}
				if(h > ActualHeight) {
					// The room left above the item is the view height minus the backward button
					// and the item itself, minus the forward button unless the item is the last
					// one. For example, with height 100, buttons 10 and items 20 at index 6, the
					// room is 60; items 5 and 4 are added while the room exceeds their height,
					// giving TopIndex 4.
					h = ActualHeight - GetBackwardButtonHeight(false) - Children.GetChildHeight(index);
					if(index != Children.ChildCount - 1) {
						h -= GetForwardButtonHeight(false);
					}

					int i = index;
					while(h > Children.GetChildHeight(i - 1)) {
						h -= Children.GetChildHeight(i - 1);
						i--;
					}
					this.TopIndex = i;
				}
			}
		}
	}
	/// <summary>
	/// A Button that raises Click repeatedly while pressed or hovered, as chosen by its own
	/// ClickMode.
	/// </summary>
	public class AgMenuScrollButton : Button {
		/// <summary>
		/// The first RepeatDelay ticks are skipped, so at 100 ms per tick the first click comes on
		/// the sixth tick, about 600 ms in, and then one click per tick follows.
		/// </summary>
		public const int RepeatDelay = 5, RepeatInterval = 100;
		public static readonly DependencyProperty ClickModeProperty =
			DependencyProperty.Register("ClickMode", typeof(AgMenuScrollButtonClickMode), typeof(AgMenuScrollButton), null);

		int lostTicks;
		System.Windows.Threading.DispatcherTimer repeater;

		public AgMenuScrollButton() {
			// The base button clicks on press; the custom ClickMode property, which hides the base
			// one, selects what starts the repeating.
			base.ClickMode = System.Windows.Controls.ClickMode.Press;
			this.ClickMode = AgMenuScrollButtonClickMode.Hover;
			this.MouseEnter += new System.Windows.Input.MouseEventHandler(AgRepeatButton_MouseEnter);
			this.MouseLeave += new System.Windows.Input.MouseEventHandler(AgRepeatButton_MouseLeave);
		}
		public new AgMenuScrollButtonClickMode ClickMode {
			get {
				return (AgMenuScrollButtonClickMode)GetValue(ClickModeProperty);
			}
			set {
				SetValue(ClickModeProperty, value);
			}
		}
		/// <summary>
		/// Hides the base Visibility so that collapsing the button through this type also stops
		/// repeating; setting it through a UIElement reference bypasses this.
		/// </summary>
		public new Visibility Visibility {
			get {
				return base.Visibility;
			}
			set {
				base.Visibility = value;
				if(value == Visibility.Collapsed)
					EndRepeat();
			}
		}
		
		/// <summary>
		/// As an instance method, this is chosen over the extension method for AgMenuScrollButton
		/// references, so it reaches the Visibility setter above.
		/// </summary>
		public void SetVisible(bool value) {
			if(value)
				Visibility = Visibility.Visible;
			else
				Visibility = Visibility.Collapsed;
		}
		protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e) {
			base.OnIsPressedChanged(e);
			if(ClickMode == AgMenuScrollButtonClickMode.Press) {
				if(IsPressed)
					BeginRepeat();
				else
					EndRepeat();
			}
		}
		void AgRepeatButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
			if(ClickMode == AgMenuScrollButtonClickMode.Hover) {
				EndRepeat();
			}
		}
		void AgRepeatButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
			if(ClickMode == AgMenuScrollButtonClickMode.Hover) {
				BeginRepeat();
			}
		}
		/// <summary>
		/// Each start resets the skip counter and creates a new timer.
		/// </summary>
		void BeginRepeat() {
			lostTicks = 0;
			repeater = new System.Windows.Threading.DispatcherTimer();
			repeater.Tick += new EventHandler(Repeater_Tick);
			repeater.Interval = TimeSpan.FromMilliseconds(RepeatInterval);
			repeater.Start();
		}
		/// <summary>
		/// Does nothing when no timer is running.
		/// </summary>
		void EndRepeat() {
			if(repeater != null)
			{
				repeater.Stop();
				repeater = null;
			}
		}
		void DoClick(object state) {
			OnClick();
		}
		void Repeater_Tick(object sender, EventArgs e) {
			if(lostTicks < RepeatDelay) {
				lostTicks++;
				return;
			}
			DoClick(null);
		}
	}
	/// <summary>
	/// Presents a single child at a settable offset and clips the result to its own bounds.
	/// </summary>
	public class AgMenuScrollContentPresenter : ContentPresenter {
		double horizontalOffset;
		double prevActualHeight;
		double prevActualWidth;

		double verticalOffset;

		public AgMenuScrollContentPresenter() {
			LayoutUpdated += new EventHandler(OnLayoutUpdated);
		}

		public double HorizontalOffset {
			get { return horizontalOffset; }
			set {
				if(value == horizontalOffset)
					return;
				horizontalOffset = value;
				InvalidateArrange();
			}
		}
		public double VerticalOffset {
			get { return verticalOffset; }
			set {
				if(value == verticalOffset)
					return;
				verticalOffset = value;
				InvalidateArrange();
				// UpdateLayout applies the new offset at once instead of waiting for the next
				// layout pass.
				UpdateLayout();
			}
		}
		protected override Size ArrangeOverride(Size finalSize) {
			if(VisualTreeHelper.GetChildrenCount(this) != 0) {
				UIElement child = VisualTreeHelper.GetChild(this, 0) as UIElement;
				// The child keeps its full desired height and is placed at the offsets, so parts
				// above or below the presenter are drawn outside its bounds and hidden by the
				// clip.
				child.Arrange(new Rect(HorizontalOffset, VerticalOffset, finalSize.Width, child.DesiredSize.Height));
				child.UpdateLayout();
			}
			return finalSize;
		}
		protected override Size MeasureOverride(Size availableSize) {
			if(VisualTreeHelper.GetChildrenCount(this) == 0) {
				return base.MeasureOverride(availableSize);
			}
			UIElement child = VisualTreeHelper.GetChild(this, 0) as UIElement;
			// The child is measured with unbounded space so it reports its full natural size.
			child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Size desiredSize = child.DesiredSize;
			return desiredSize;
		}
		protected virtual void OnLayoutUpdated(object sender, EventArgs e) {
			// The clip is rebuilt only when the size actually changes, and it always matches the
			// current bounds.
			if((prevActualWidth != ActualWidth) || (prevActualHeight != ActualHeight)) {
				prevActualWidth = ActualWidth;
				prevActualHeight = ActualHeight;
				Clip = new RectangleGeometry() { Rect = new Rect(0, 0, ActualWidth, ActualHeight) };
			}
		}
	}
}
