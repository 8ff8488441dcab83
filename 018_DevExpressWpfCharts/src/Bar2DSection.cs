/*
 * Defines the source and layout values for one section of a 2D bar and caches the shapes read from
 * that source. GetModel loads the source once through LoadObject and ShapeExtractor and keeps the
 * list until ClearCache discards it. PredefinedBar2DSection holds values fixed in its constructor
 * for built-in resources, while CustomBar2DSection exposes the same values as dependency
 * properties.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Shapes;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	/// <summary>
	/// Subclasses supply the source and offsets; the base class only owns the shape cache.
	/// </summary>
	public abstract class Bar2DSection : Model {
		#region Static
		internal const Bar2DStackedDrawingOrder DefaultStackedDrawingOrder = Bar2DStackedDrawingOrder.FromZeroToValue;
		#endregion
		/// <summary>
		/// Cached result of GetModel; null means not loaded yet or cleared.
		/// </summary>
		List<Shape> model;
		protected abstract bool IsInternalModel { get; }
		protected internal abstract string ActualSource { get; }
		protected internal abstract Thickness ActualPadding { get; }
		protected internal abstract double ActualTopOffset { get; }
		protected internal abstract double ActualBottomOffset { get; }
		protected internal abstract double ActualMirrorOffset { get; }
		protected internal abstract Bar2DStackedDrawingOrder ActualStackedDrawingOrder { get; }
		/// <summary>
		/// The loadFromResources flag matters only while the cache is empty; once loaded, the same
		/// list is returned for any flag until ClearCache runs, which is why CustomBar2DModel
		/// clears it when LoadFromResources changes.
		/// </summary>
		internal List<Shape> GetModel(bool loadFromResources) {
			if(model == null)
				model = ShapeExtractor.ExtractShapes(LoadObject(ActualSource, loadFromResources, IsInternalModel));
			return model;
		}
		/// <summary>
		/// Drops the cached shapes so the next GetModel call reloads from ActualSource.
		/// </summary>
		protected internal override void ClearCache() {
			model = null;
		}
	}
	/// <summary>
	/// All values are readonly and set once in the constructor, so a predefined section never
	/// changes after creation.
	/// </summary>
	public class PredefinedBar2DSection : Bar2DSection {
		#region Fields
		readonly string source;
		readonly Thickness padding;
		readonly double topOffset, bottomOffset, mirrorOffset;
		readonly Bar2DStackedDrawingOrder stackedDrawingOrder;
		#endregion
		/// <summary>
		/// Passed to LoadObject as true, while CustomBar2DSection passes false.
		/// </summary>
		protected override bool IsInternalModel { get { return true; } }
		protected internal override string ActualSource { get { return source; } }
		protected internal override Thickness ActualPadding { get { return padding; } }
		protected internal override double ActualTopOffset { get { return topOffset; } }
		protected internal override double ActualBottomOffset { get { return bottomOffset; } }
		protected internal override double ActualMirrorOffset { get { return mirrorOffset; } }
		protected internal override Bar2DStackedDrawingOrder ActualStackedDrawingOrder { get { return stackedDrawingOrder; } }
		/// <summary>
		/// Arguments are stored as given, without checks.
		/// </summary>
		public PredefinedBar2DSection(string source, Thickness padding, double topOffset, double bottomOffset, double mirrorOffset, Bar2DStackedDrawingOrder stackedDrawingOrder) {
			this.source = source;
			this.padding = padding;
			this.topOffset = topOffset;
			this.bottomOffset = bottomOffset;
			this.mirrorOffset = mirrorOffset;
			this.stackedDrawingOrder = stackedDrawingOrder;
		}
	}
	/// <summary>
	/// The Actual* overrides return the current dependency property values.
	/// </summary>
	public class CustomBar2DSection : Bar2DSection {
		#region Static
		/// <summary>
		/// Has no default, so Source starts null; its changes go to the PropertyChanged handler
		/// instead of the diagram-cache helper used by the other properties.
		/// </summary>
		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.Register("Source", typeof(string), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(PropertyChanged));
		/// <summary>
		/// Defaults to a Thickness with all sides 0.
		/// </summary>
		public static readonly DependencyProperty PaddingProperty =
			DependencyProperty.Register("Padding", typeof(Thickness), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(new Thickness(), new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		/// <summary>
		/// The dependency property is registered as "TopOffset", matching the CLR property
		/// TopOffset. Bindings and styles must use the registered name.
		/// </summary>
		public static readonly DependencyProperty TopOffsetProperty =
			DependencyProperty.Register("TopOffset", typeof(double), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		/// <summary>
		/// Defaults to 0, as TopOffset and MirrorOffset do; each change clears the diagram cache
		/// through ChartElementHelper.
		/// </summary>
		public static readonly DependencyProperty BottomOffsetProperty =
			DependencyProperty.Register("BottomOffset", typeof(double), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		public static readonly DependencyProperty MirrorOffsetProperty =
			DependencyProperty.Register("MirrorOffset", typeof(double), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		/// <summary>
		/// Defaults to FromZeroToValue, the same as DefaultStackedDrawingOrder.
		/// </summary>
		public static readonly DependencyProperty StackedDrawingOrderProperty =
			DependencyProperty.Register("StackedDrawingOrder", typeof(Bar2DStackedDrawingOrder), typeof(CustomBar2DSection), new FrameworkPropertyMetadata(Bar2DStackedDrawingOrder.FromZeroToValue, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		#endregion
		protected override bool IsInternalModel { get { return false; } }
		protected internal override string ActualSource { get { return Source; } }
		protected internal override Thickness ActualPadding { get { return Padding; } }
		protected internal override double ActualTopOffset { get { return TopOffset; } }
		protected internal override double ActualBottomOffset { get { return BottomOffset; } }
		protected internal override double ActualMirrorOffset { get { return MirrorOffset; } }
		protected internal override Bar2DStackedDrawingOrder ActualStackedDrawingOrder { get { return StackedDrawingOrder; } }
		public string Source {
			get { return (string)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}
		public Thickness Padding {
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
		public double TopOffset {
			get { return (double)GetValue(TopOffsetProperty); }
			set { SetValue(TopOffsetProperty, value); }
		}
		public double BottomOffset {
			get { return (double)GetValue(BottomOffsetProperty); }
			set { SetValue(BottomOffsetProperty, value); }
		}
		public double MirrorOffset {
			get { return (double)GetValue(MirrorOffsetProperty); }
			set { SetValue(MirrorOffsetProperty, value); }
		}
		public Bar2DStackedDrawingOrder StackedDrawingOrder {
			get { return (Bar2DStackedDrawingOrder)GetValue(StackedDrawingOrderProperty); }
			set { SetValue(StackedDrawingOrderProperty, value); }
		}
	}
}
