/*
 * Shows a single child element in a Popup and can animate its appearance in three ways: a
 * storyboard fade of the hosting canvas's opacity, a storyboard slide of a TranslateTransform on
 * the child, or a timer-driven scroll that widens a clip rectangle over the canvas. The Popup is
 * either supplied or created, and its Child is always replaced by a zero-sized ContentControl
 * wrapping a Canvas, which in turn holds the child. HorizontalOffset, VerticalOffset and IsOpen
 * pass straight through to the Popup when they change. Child must be assigned before Animate is
 * called, and the direction flags and SlideOrientation are read when an animation starts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.Internal {
	public class AgAnimatedPopup {
		/// <summary>
		/// Length in milliseconds of every fade, slide and scroll animation; OnTimerTick also
		/// compares elapsed ticks against it.
		/// </summary>
		const double AnimationDuration = 300;
		Canvas canvas;
		UIElement child;
		double horizontalOffset;
		bool isOpen;
		Popup popup;
		/// <summary>
		/// Environment.TickCount captured when a scroll animation starts; each timer tick measures
		/// elapsed milliseconds from it.
		/// </summary>
		int startTickCount;
		/// <summary>
		/// Drives only the scroll animation, ticking every 10 ms until AnimationDuration has
		/// passed.
		/// </summary>
		DispatcherTimer timer;
		double verticalOffset;
		public event EventHandler Closed;
		public event EventHandler Opened;
		public AgAnimatedPopup(Control ownerControl)
			: this(ownerControl, null) {
		}
		/// <summary>
		/// Uses the supplied Popup when there is one, otherwise creates one; in both cases the
		/// Popup's existing Child is replaced by the canvas host.
		/// </summary>
		public AgAnimatedPopup(Control ownerControl, Popup externalPopup) {
			popup = externalPopup;
			if(popup == null)
				popup = new Popup();

			ContentControl content = new ContentControl() { Width = 0.0, Height = 0.0 };
			// The font family and size are copied from the owner so that text in the popup matches
			// it.
			if(ownerControl != null)
				AssignInheritableProperties(ownerControl, content);
			popup.Child = content;
			this.canvas = new Canvas();
			content.Content = this.canvas;

			// Both handlers detach themselves on their first call, so Opened and Closed are each
			// raised at most once per instance.
			popup.Closed += new EventHandler(OnClosed);
			popup.Opened += new EventHandler(OnOpened);

			this.timer = new DispatcherTimer();
			this.timer.Interval = TimeSpan.FromMilliseconds(10);
			this.timer.Tick += new EventHandler(OnTimerTick);
		}
		public UIElement Child {
			get {
				return this.child;
			}
			set {
				if(value == this.child) return;

				this.child = value;
				ChildChanged();
			}
		}

		public double HorizontalOffset {
			get {
				return this.horizontalOffset;
			}
			set {
				if(value == this.horizontalOffset) return;

				this.horizontalOffset = value;
				HorizontalOffsetChanged();
			}
		}

		/// <summary>
		/// Direction flags are read when Animate runs and, for Scroll, again on each timer tick.
		/// </summary>
		public bool IsBottomToTopAnimation { get; set; }

		public bool IsOpen {
			get {
				return isOpen;
			}
			set {
				if(value == isOpen) return;

				this.isOpen = value;
				IsOpenChanged();
			}
		}

		public bool IsRightToLeftAnimation { get; set; }

		public Orientation SlideOrientation { get; set; }

		public double VerticalOffset {
			get {
				return this.verticalOffset;
			}
			set {
				if(value == this.verticalOffset) return;

				this.verticalOffset = value;
				VerticalOffsetChanged();
			}
		}
		/// <summary>
		/// Child must be set before calling, or an exception is thrown. Returns false only for
		/// None; the other listed types start their animation and return true.
		/// </summary>
		public virtual bool Animate(AgPopupAnimationType animationType) {
			if(Child == null) {
				throw new Exception();
			}
			switch(animationType) {
				case AgPopupAnimationType.Fade:
					DoFadeAnimation();
					break;
				case AgPopupAnimationType.Slide:
					DoSlideAnimation();
					break;
				case AgPopupAnimationType.Scroll:
					DoScrollAnimation();
					break;
				default:
					break;
			}
			return animationType != AgPopupAnimationType.None;
		}
		protected virtual void ChildChanged() {
			// The canvas holds nothing except the current Child, if there is one.
			this.canvas.Children.Clear();

			if(Child != null)
				this.canvas.Children.Add(Child);
		}
		protected virtual void DoFadeAnimation() {
			// Opacity starts at 0 so the 0-to-1 storyboard begins from fully transparent.
			this.canvas.Opacity = 0.0;

			Storyboard storyboard = new Storyboard();
			storyboard.Children.Add(CreateOpacityAnimation());
			storyboard.Begin();
		}
		protected virtual void DoScrollAnimation() {
			if(SlideOrientation == Orientation.Horizontal) {
				if(IsRightToLeftAnimation) {
					// The clip starts with zero width at the child's right edge and full host
					// height; OnTimerTick widens it leftward, so the child is uncovered from right
					// to left.
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(Child.DesiredSize.Width, 0, 0, Application.Current.Host.Content.ActualHeight) };
				}
				else {
					// A zero-width clip at the left edge, which OnTimerTick widens to the right.
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, 0, Application.Current.Host.Content.ActualHeight) };
				}
			}
			else {
				if(IsBottomToTopAnimation) {
					// A zero-height clip at the child's bottom edge, which each tick grows upward.
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, child.DesiredSize.Height, Application.Current.Host.Content.ActualWidth, 0) };
				}
				else {
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, Application.Current.Host.Content.ActualWidth, 0) };
				}
			}
			// The tick count is captured just before the timer starts, so the first tick measures
			// from this point.
			startTickCount = Environment.TickCount;
			this.timer.Start();
		}
		protected virtual void DoSlideAnimation() {
			// In the reverse directions the child starts offset by its own size in the positive
			// direction, so clipping to the child's bounds hides the part that has not yet slid
			// in; otherwise the clip covers the whole host area.
			if(IsRightToLeftAnimation || IsBottomToTopAnimation) {
				this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, Child.DesiredSize.Width, Child.DesiredSize.Height) };
			}
			else {
				this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, Application.Current.Host.Content.ActualWidth, Application.Current.Host.Content.ActualHeight) };
			}
			TranslateTransform transform;

			transform = new TranslateTransform();
			// A new TranslateTransform replaces any existing render transform; the Init methods
			// set its start position and the animation targets its X or Y.
			Child.RenderTransform = transform;
			Storyboard storyboard = new Storyboard();

			DoubleAnimation animation = new DoubleAnimation();
			Storyboard.SetTarget(animation, transform);

			InitSlideAnimation(animation);

			storyboard.Children.Add(animation);
			storyboard.Begin();
		}
		protected virtual void HorizontalOffsetChanged() {
			this.popup.HorizontalOffset = HorizontalOffset;
		}
		protected virtual void IsOpenChanged() {
			this.popup.IsOpen = IsOpen;
		}
		protected virtual void OnClosed(object sender, EventArgs e) {
			this.popup.Closed -= OnClosed;
			RaiseClosed();
		}

		protected virtual void OnOpened(object sender, EventArgs e) {
			this.popup.Opened -= OnOpened;
			RaiseOpened();
		}
		protected virtual void RaiseClosed() {
			if(Closed != null)
				Closed(this, new EventArgs());
		}
		protected virtual void RaiseOpened() {
			if(Opened != null)
				Opened(this, new EventArgs());
		}
		protected virtual void VerticalOffsetChanged() {
			this.popup.VerticalOffset = VerticalOffset;
		}

		void AssignInheritableProperties(Control source, Control destination) {
			destination.FontFamily = source.FontFamily;
			destination.FontSize = source.FontSize;
		}
		DoubleAnimation CreateOpacityAnimation() {
			DoubleAnimation answer = new DoubleAnimation();
			Storyboard.SetTarget(answer, this.canvas);
			Storyboard.SetTargetProperty(answer, new PropertyPath("Opacity", new object[] { }));
			answer.From = 0.0;
			answer.To = 1.0;
			answer.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationDuration));
			return answer;
		}
		void InitHorizontalDoubleAnimation(DoubleAnimation animation) {
			Storyboard.SetTargetProperty(animation, new PropertyPath("X", new object[] { }));
			if(IsRightToLeftAnimation) {
				// Right to left, a child 120 wide moves X from 120 to 0; otherwise it moves from
				// -120 to 0.
				animation.From = Child.DesiredSize.Width;
				animation.To = 0;
			}
			else {
				animation.From = -Child.DesiredSize.Width;
				animation.To = 0;
			}

			// After the duration is set, the transform is moved to From at once, so the child is
			// not drawn at its resting place before the storyboard starts.
			animation.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationDuration));
			((TranslateTransform)Child.RenderTransform).X = (double)animation.From;
		}
		void InitSlideAnimation(DoubleAnimation animation) {
			if(SlideOrientation == Orientation.Horizontal)
				InitHorizontalDoubleAnimation(animation);
			else
				InitVerticalDoubleAnimation(animation);
		}
		void InitVerticalDoubleAnimation(DoubleAnimation animation) {
			Storyboard.SetTargetProperty(animation, new PropertyPath("Y", new object[] { }));
			if(IsBottomToTopAnimation) {
				// Bottom to top starts one height below and moves up to 0; otherwise it starts one
				// height above.
				animation.From = Child.DesiredSize.Height;
				animation.To = 0;
			}
			else {
				animation.From = -Child.DesiredSize.Height;
				animation.To = 0;
			}

			animation.Duration = new Duration(TimeSpan.FromMilliseconds(AnimationDuration));
			((TranslateTransform)Child.RenderTransform).Y = (double)animation.From;
		}
		/// <summary>
		/// Each tick reveals the elapsed/300 fraction of the child. For example, with a width of
		/// 200 after 150 ms, x = 100, so a right-to-left clip spans 100 to 200.
		/// </summary>
		void OnTimerTick(object sender, EventArgs e) {
			int i = Environment.TickCount;
			// Once more than 300 ms have passed, the timer stops and the clip is set to the
			// child's full desired size, which ends the reveal exactly.
			if((i - startTickCount) > AnimationDuration) {
				timer.Stop();
				this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, Child.DesiredSize.Width, Child.DesiredSize.Height) };
				return;
			}

			double x;
			if(SlideOrientation == Orientation.Horizontal) {
				if(IsRightToLeftAnimation) {
					x = (i - startTickCount) * Child.DesiredSize.Width / AnimationDuration;
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(Child.DesiredSize.Width - x, 0, x, Application.Current.Host.Content.ActualHeight) };
				}
				else {
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, (i - startTickCount) * Child.DesiredSize.Width / AnimationDuration, Application.Current.Host.Content.ActualHeight) };
				}
			}
			else {
				if(IsBottomToTopAnimation) {
					x = (i - startTickCount) * Child.DesiredSize.Height / AnimationDuration;
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, child.DesiredSize.Height - x, Application.Current.Host.Content.ActualWidth, x) };
				}
				else {
					this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, Application.Current.Host.Content.ActualWidth, (i - startTickCount) * Child.DesiredSize.Height / AnimationDuration) };
				}
			}
		}
	}
}
