/*
 * Groups of chart animations are played on a dispatcher timer. A ChartAnimationRecord starts when
 * its chart raises Loaded or when Begin is called. Begin calls Prepare on each animation so it can
 * snapshot the values it animates from, then ticks every 20 ms. Each tick hands the elapsed time
 * to every animation's Progress, which turns it into a 0..1 fraction and calls PerformAnimation.
 * The record stops once every animation reports that it has finished. Diagram3DAnimation snapshots
 * the 3-D diagram's view and SeriesPointAnimation snapshots one series point; both pass each
 * fraction on to their Actions.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public interface IRotationAnimation {
		Transform3D InitialTransform { get; }
		/// <summary>
		/// Transform is write-only, so implementers receive a computed transform but expose only
		/// the initial one for reading.
		/// </summary>
		Transform3D Transform { set; }
		AnimationRotation InitialRotation { get; }
		AnimationRotation Rotation { get; }
	}
	// A set of animations played together on the dispatcher's clock.
	[ContentProperty("Animations")]
	public class ChartAnimationRecord : ChartElement {
		/// <summary>
		/// The property is read-only outside the class; only the constructor sets it, through the
		/// private key.
		/// </summary>
		static readonly DependencyPropertyKey AnimationsPropertyKey = DependencyProperty.RegisterReadOnly("Animations", typeof(ChartAnimationCollection), typeof(ChartAnimationRecord),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty AnimationsProperty = AnimationsPropertyKey.DependencyProperty;
		DispatcherTimer timer;
		DateTime startTime;
		public ChartAnimationCollection Animations { get { return (ChartAnimationCollection)GetValue(AnimationsProperty); } }
		public ChartAnimationRecord() {
			// The collection is created with this record as its owner, so each animation can reach
			// the record and the chart through the Owner chain.
			SetValue(AnimationsPropertyKey, ChartElementHelper.CreateInstance<ChartAnimationCollection>(this));
		}
		internal ChartControl Chart {
			get {
				IChartElement collection = ((IChartElement)this).Owner;
				// The chain is record, then its owning collection, then that collection's owner.
				// Chart is null unless a ChartControl sits at the end of it.
				return collection != null ? collection.Owner as ChartControl : null;
			}
		}
		// A record plays when its chart is shown, and again through Begin.
		protected internal override void ChangeOwner(IChartElement oldOwner, IChartElement newOwner) {
			// Chart is derived from the current owner, so the old chart must be read and unhooked
			// before base.ChangeOwner replaces the owner.
			ChartControl oldChart = Chart;
			if (oldChart != null)
				oldChart.Loaded -= OnChartLoaded;
			base.ChangeOwner(oldOwner, newOwner);
			ChartControl chart = Chart;
			if (chart != null)
				chart.Loaded += OnChartLoaded;
		}
		void OnChartLoaded(object sender, RoutedEventArgs e) {
			Begin();
		}
		public void Begin() {
			// Stopping first prevents a restart from leaving two timers ticking.
			Stop();
			foreach (ChartAnimation animation in Animations)
				animation.Prepare();
			// Elapsed time is measured on the wall clock from this moment, after all animations
			// have taken their snapshots.
			startTime = DateTime.Now;
			// The timer runs on this record's dispatcher at Render priority, giving about 50 ticks
			// per second.
			timer = new DispatcherTimer(TimeSpan.FromMilliseconds(20), DispatcherPriority.Render, OnTick, Dispatcher);
			timer.Start();
		}
		public void Stop() {
			if (timer != null) {
				timer.Stop();
				timer = null;
			}
		}
		void OnTick(object sender, EventArgs e) {
			TimeSpan elapsed = DateTime.Now - startTime;
			bool finished = true;
			foreach (ChartAnimation animation in Animations)
				finished &= animation.Progress(elapsed);
			if (finished)
				Stop();
		}
	}
	public abstract class ChartAnimation : ChartElement {
		public static readonly DependencyProperty BeginTimeProperty = DependencyProperty.Register("BeginTime", typeof(TimeSpan), typeof(ChartAnimation),
			new PropertyMetadata(TimeSpan.Zero));
		public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(ChartAnimation),
			new PropertyMetadata(TimeSpan.FromSeconds(1)));
		public TimeSpan BeginTime {
			get { return (TimeSpan)GetValue(BeginTimeProperty); }
			set { SetValue(BeginTimeProperty, value); }
		}
		public TimeSpan Duration {
			get { return (TimeSpan)GetValue(DurationProperty); }
			set { SetValue(DurationProperty, value); }
		}
		/// <summary>
		/// The chain is animation, then its collection, then the owning record, then that record's
		/// chart; any missing link gives null.
		/// </summary>
		protected ChartControl Chart {
			get {
				IChartElement collection = ((IChartElement)this).Owner;
				ChartAnimationRecord record = collection != null ? collection.Owner as ChartAnimationRecord : null;
				return record != null ? record.Chart : null;
			}
		}
		// Returns true once the animation has reached its end.
		internal bool Progress(TimeSpan elapsed) {
			// Before BeginTime, PerformAnimation is not called, so the animated values keep their
			// current state.
			if (elapsed < BeginTime)
				return false;
			// For example, with BeginTime 0.5 s and Duration 1 s, an elapsed time of 1 s gives
			// 0.5, and 2 s gives min(1, 1.5) = 1. A zero or negative Duration jumps straight to 1.
			double value = Duration.Ticks > 0 ? Math.Min(1.0, (double)(elapsed - BeginTime).Ticks / Duration.Ticks) : 1.0;
			PerformAnimation(value);
			// A finished animation keeps receiving PerformAnimation(1.0) on later ticks until
			// every animation in the record is done.
			return value >= 1.0;
		}
		protected internal abstract void Prepare();
		protected internal abstract void PerformAnimation(double value);
	}
	[ContentProperty("Actions")]
	public class Diagram3DAnimation : ChartAnimation {
		/// <summary>
		/// These validators are shared with Diagram3D's view properties. NaN passes and marks "not
		/// set"; otherwise the angle must be in [0, 180), scroll in [-100, 100] and zoom in (0,
		/// 1000].
		/// </summary>
		public static bool ValidatePerspectiveAngle(object value) {
			double angle = (double)value;
			return double.IsNaN(angle) || (angle >= 0 && angle < 180);
		}
		public static bool ValidateScrollPercent(object value) {
			double percent = (double)value;
			return double.IsNaN(percent) || (percent >= -100 && percent <= 100);
		}
		public static bool ValidateZoomPercent(object value) {
			double percent = (double)value;
			return double.IsNaN(percent) || (percent > 0 && percent <= 1000);
		}
		static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions", typeof(Diagram3DAnimationActionCollection), typeof(Diagram3DAnimation),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;
		/// <summary>
		/// NaN defaults mean the animation starts from the diagram's own value, as captured in
		/// Prepare.
		/// </summary>
		public static readonly DependencyProperty InitialPerspectiveAngleProperty = DependencyProperty.Register("InitialPerspectiveAngle", typeof(double), typeof(Diagram3DAnimation),
			new PropertyMetadata(double.NaN), ValidatePerspectiveAngle);
		public static readonly DependencyProperty InitialZoomPercentProperty = DependencyProperty.Register("InitialZoomPercent", typeof(double), typeof(Diagram3DAnimation),
			new PropertyMetadata(double.NaN), ValidateZoomPercent);
		public static readonly DependencyProperty InitialHorizontalScrollPercentProperty = DependencyProperty.Register("InitialHorizontalScrollPercent", typeof(double), typeof(Diagram3DAnimation),
			new PropertyMetadata(double.NaN), ValidateScrollPercent);
		public static readonly DependencyProperty InitialVerticalScrollPercentProperty = DependencyProperty.Register("InitialVerticalScrollPercent", typeof(double), typeof(Diagram3DAnimation),
			new PropertyMetadata(double.NaN), ValidateScrollPercent);
		public static readonly DependencyProperty InitialRotationProperty = DependencyProperty.Register("InitialRotation", typeof(AnimationRotation), typeof(Diagram3DAnimation),
			new PropertyMetadata(default(AnimationRotation)));
		public static readonly DependencyProperty InitialTransformProperty = DependencyProperty.Register("InitialTransform", typeof(Transform3D), typeof(Diagram3DAnimation),
			new PropertyMetadata(null));
		/// <summary>
		/// Prepare fills these snapshots from the diagram. They feed the Actual* properties
		/// whenever the matching Initial* property is left unset.
		/// </summary>
		double startPerspectiveAngle, startZoomPercent, startHorizontalScrollPercent, startVerticalScrollPercent;
		Transform3D startContentTransform;
		public Diagram3DAnimationActionCollection Actions { get { return (Diagram3DAnimationActionCollection)GetValue(ActionsProperty); } }
		public double InitialPerspectiveAngle {
			get { return (double)GetValue(InitialPerspectiveAngleProperty); }
			set { SetValue(InitialPerspectiveAngleProperty, value); }
		}
		public double InitialZoomPercent {
			get { return (double)GetValue(InitialZoomPercentProperty); }
			set { SetValue(InitialZoomPercentProperty, value); }
		}
		public double InitialHorizontalScrollPercent {
			get { return (double)GetValue(InitialHorizontalScrollPercentProperty); }
			set { SetValue(InitialHorizontalScrollPercentProperty, value); }
		}
		public double InitialVerticalScrollPercent {
			get { return (double)GetValue(InitialVerticalScrollPercentProperty); }
			set { SetValue(InitialVerticalScrollPercentProperty, value); }
		}
		public AnimationRotation InitialRotation {
			get { return (AnimationRotation)GetValue(InitialRotationProperty); }
			set { SetValue(InitialRotationProperty, value); }
		}
		public Transform3D InitialTransform {
			get { return (Transform3D)GetValue(InitialTransformProperty); }
			set { SetValue(InitialTransformProperty, value); }
		}
		internal Diagram3D Diagram {
			get {
				ChartControl chart = Chart;
				return chart != null ? chart.Diagram as Diagram3D : null;
			}
		}
		/// <summary>
		/// Each Actual* value is the explicit Initial* value unless that is NaN, or null for the
		/// transform; in that case it is the value Prepare captured. For example, with
		/// InitialZoomPercent NaN and a diagram zoom of 150 at Begin, the result is 150.
		/// </summary>
		internal double ActualInitialPerspectiveAngle { get { return double.IsNaN(InitialPerspectiveAngle) ? startPerspectiveAngle : InitialPerspectiveAngle; } }
		internal double ActialInitialZoomPercent { get { return double.IsNaN(InitialZoomPercent) ? startZoomPercent : InitialZoomPercent; } }
		internal double ActualInitialHorizontalScrollPercent { get { return double.IsNaN(InitialHorizontalScrollPercent) ? startHorizontalScrollPercent : InitialHorizontalScrollPercent; } }
		internal double ActualInitialVerticalScrollPercent { get { return double.IsNaN(InitialVerticalScrollPercent) ? startVerticalScrollPercent : InitialVerticalScrollPercent; } }
		internal Transform3D ActualInitialContentTransform { get { return InitialTransform ?? startContentTransform; } }
		public Diagram3DAnimation() {
			SetValue(ActionsPropertyKey, ChartElementHelper.CreateInstance<Diagram3DAnimationActionCollection>(this));
		}
		protected internal override void Prepare() {
			Diagram3D diagram = Diagram;
			// Without a 3-D diagram, the snapshot fields keep whatever they held before, which is
			// zero or null on a fresh instance.
			if (diagram == null)
				return;
			startPerspectiveAngle = diagram.PerspectiveAngle;
			startZoomPercent = diagram.ZoomPercent;
			startHorizontalScrollPercent = diagram.HorizontalScrollPercent;
			startVerticalScrollPercent = diagram.VerticalScrollPercent;
			startContentTransform = diagram.ContentTransform;
		}
		protected internal override void PerformAnimation(double value) {
			// Nothing is applied while the chart is absent or its diagram is not a Diagram3D.
			if (Diagram == null)
				return;
			foreach (Diagram3DAnimationAction action in Actions)
				action.PerformAnimation(value);
		}
	}
	[ContentProperty("Actions")]
	public class SeriesPointAnimation : ChartAnimation {
		static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions", typeof(SeriesPointAnimationActionCollection), typeof(SeriesPointAnimation),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;
		public static readonly DependencyProperty SeriesPointProperty = DependencyProperty.Register("SeriesPoint", typeof(SeriesPoint), typeof(SeriesPointAnimation),
			new PropertyMetadata(null));
		public static readonly DependencyProperty InitialRotationProperty = DependencyProperty.Register("InitialRotation", typeof(AnimationRotation), typeof(SeriesPointAnimation),
			new PropertyMetadata(default(AnimationRotation)));
		/// <summary>
		/// startArgument stays null when the point's argument text does not parse as a number.
		/// </summary>
		double? startArgument, startValue;
		Transform3D startTransform;
		public SeriesPointAnimationActionCollection Actions { get { return (SeriesPointAnimationActionCollection)GetValue(ActionsProperty); } }
		public SeriesPoint SeriesPoint {
			get { return (SeriesPoint)GetValue(SeriesPointProperty); }
			set { SetValue(SeriesPointProperty, value); }
		}
		public AnimationRotation InitialRotation {
			get { return (AnimationRotation)GetValue(InitialRotationProperty); }
			set { SetValue(InitialRotationProperty, value); }
		}
		internal SeriesPoint ActualSeriesPoint { get { return SeriesPoint; } }
		internal double? ActualInitialNumericalArgument { get { return startArgument; } }
		internal double? ActualInitialNumericalValue { get { return startValue; } }
		internal Transform3D ActualInitialTransform { get { return startTransform; } }
		public SeriesPointAnimation() {
			SetValue(ActionsPropertyKey, ChartElementHelper.CreateInstance<SeriesPointAnimationActionCollection>(this));
		}
		protected internal override void Prepare() {
			SeriesPoint point = ActualSeriesPoint;
			if (point == null)
				return;
			double argument;
			// The parse uses the current culture, since no format provider is passed.
			startArgument = double.TryParse(point.ActualArgument, out argument) ? argument : (double?)null;
			startValue = point.NonAnimatedValue;
			// The bar transform is captured for the point as it stands at Begin.
			startTransform = BarSeries3D.GetTransform(point);
		}
		protected internal override void PerformAnimation(double value) {
			foreach (SeriesPointAnimationAction action in Actions)
				action.PerformAnimation(value);
		}
	}
}
