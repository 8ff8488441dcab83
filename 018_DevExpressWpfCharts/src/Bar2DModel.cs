/*
 * Describes how 2D bars are drawn. Each model supplies a positive section and optionally a
 * negative one, plus flags for drawing in front of axes and loading from resources, and the order
 * in which positive and negative bars are drawn. The base class derives the stacking order and the
 * domain, bottom and mirror offsets from whichever sections exist, taking the largest value and
 * never going below zero. Predefined models fix their sections in constructors. CustomBar2DModel
 * exposes its sections as dependency properties, and changes to them clear cached section shapes
 * and the diagram cache.
 */
using System.Windows;
using System.Collections.Generic;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	/// <summary>
	/// Subclasses supply the Actual* values, which the offset and stacking-order properties below
	/// combine; a null section counts as absent.
	/// </summary>
	public abstract class Bar2DModel : ChartElement {
		#region Static
		/// <summary>
		/// Same value as the default registered for CustomBar2DModel.DrawingOrder and the order
		/// SymmetricBar2DModel returns.
		/// </summary>
		internal const Bar2DDrawingOrder DefaultDrawingOrder = Bar2DDrawingOrder.PositiveThenNegative;
		/// <summary>
		/// Defaults to true; any change is routed through
		/// ChartElementHelper.UpdateWithClearDiagramCache.
		/// </summary>
		public static readonly DependencyProperty OverlapStackedBarsProperty =
			DependencyProperty.Register("OverlapStackedBars", typeof(bool), typeof(Bar2DModel), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		/// <summary>
		/// Returns the shared Bar2DKindList singleton, the same instance on every call.
		/// </summary>
		public static IEnumerable<Bar2DKind> GetPredefinedKinds() {
			return Bar2DKindList.Instance;
		}
		#endregion
		protected internal abstract bool ActualInFrontOfAxes { get; }
		protected internal abstract bool ActualLoadFromResources { get; }
		protected internal abstract Bar2DSection ActualPositiveSection { get; }
		protected internal abstract Bar2DSection ActualNegativeSection { get; }
		protected internal abstract Bar2DDrawingOrder ActualDrawingOrder { get; }
		/// <summary>
		/// Falls back to FromZeroToValue when no positive section is set.
		/// </summary>
		internal Bar2DStackedDrawingOrder PositiveStackedDrawingOrder {
			get { return ActualPositiveSection != null ? ActualPositiveSection.ActualStackedDrawingOrder : Bar2DStackedDrawingOrder.FromZeroToValue; }
		}
		/// <summary>
		/// Falls back to the positive order, so a model with only a positive section stacks both
		/// signs the same way; with neither section this yields FromZeroToValue.
		/// </summary>
		internal Bar2DStackedDrawingOrder NegativeStackedDrawingOrder {
			get { return ActualNegativeSection != null ? ActualNegativeSection.ActualStackedDrawingOrder : PositiveStackedDrawingOrder; }
		}
		/// <summary>
		/// Compares the negative section's bottom offset with the positive section's top offset and
		/// keeps the larger, never less than 0; for GlassCylinderModel max(9, 4) = 9.
		/// </summary>
		internal double DomainTopOffset {
			get {
				double result = 0.0;
				if(ActualNegativeSection != null)
					result = System.Math.Max(ActualNegativeSection.ActualBottomOffset, result);
				if(ActualPositiveSection != null)
					result = System.Math.Max(ActualPositiveSection.ActualTopOffset, result);
				return result;
			}
		}
		/// <summary>
		/// Counterpart of DomainTopOffset that compares the negative top offset with the positive
		/// bottom offset; Quasi3DBarModel gives max(8, 8) = 8, GlassCylinderModel max(11, 9) = 11.
		/// </summary>
		internal double DomainBottomOffset {
			get {
				double result = 0.0;
				if(ActualNegativeSection != null)
					result = System.Math.Max(ActualNegativeSection.ActualTopOffset, result);
				if(ActualPositiveSection != null)
					result = System.Math.Max(ActualPositiveSection.ActualBottomOffset, result);
				return result;
			}
		}
		/// <summary>
		/// Largest bottom offset of either section, at least 0; for Quasi3DBarModel max(0, 8) = 8.
		/// </summary>
		internal double BottomOffset {
			get {
				double result = 0.0;
				if(ActualNegativeSection != null)
					result = System.Math.Max(ActualNegativeSection.ActualBottomOffset, result);
				if(ActualPositiveSection != null)
					result = System.Math.Max(ActualPositiveSection.ActualBottomOffset, result);
				return result;
			}
		}
		/// <summary>
		/// Largest mirror offset of either section, at least 0; Quasi3DBarModel and
		/// GlassCylinderModel give 18, the other predefined models 0.
		/// </summary>
		internal double MirrorOffset {
			get {
				double result = 0.0;
				if(ActualNegativeSection != null)
					result = System.Math.Max(ActualNegativeSection.ActualMirrorOffset, result);
				if(ActualPositiveSection != null)
					result = System.Math.Max(ActualPositiveSection.ActualMirrorOffset, result);
				return result;
			}
		}
		public bool OverlapStackedBars {
			get { return (bool)GetValue(OverlapStackedBarsProperty); }
			set { SetValue(OverlapStackedBarsProperty, value); }
		}
		public abstract string ModelName { get; }
	}
	/// <summary>
	/// Sections are fixed at construction in readonly fields and always load from resources, so
	/// they never change afterwards.
	/// </summary>
	public abstract class PredefinedBar2DModel : Bar2DModel {
		protected internal override bool ActualLoadFromResources { get { return true; } }
		readonly PredefinedBar2DSection positiveSection;
		readonly PredefinedBar2DSection negativeSection;
		protected internal override Bar2DSection ActualPositiveSection { get { return positiveSection; } }
		protected internal override Bar2DSection ActualNegativeSection { get { return negativeSection; } }
		/// <summary>
		/// Either section may be null; SymmetricBar2DModel passes null for the negative one.
		/// </summary>
		public PredefinedBar2DModel(PredefinedBar2DSection positiveSection, PredefinedBar2DSection negativeSection) {
			this.positiveSection = positiveSection;
			this.negativeSection = negativeSection;
		}
	}
	/// <summary>
	/// Uses only a positive section and always draws positive bars first; negative bars then take
	/// the positive section's stacking order.
	/// </summary>
	public abstract class SymmetricBar2DModel : PredefinedBar2DModel {
		protected internal override Bar2DDrawingOrder ActualDrawingOrder { get { return Bar2DDrawingOrder.PositiveThenNegative; } }
		public SymmetricBar2DModel(PredefinedBar2DSection positiveSection) : base(positiveSection, null) { }
	}
	public class FlatBarModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return false; } }
		public override string ModelName { get { return "Flat Bar"; } }
		/// <summary>
		/// Section arguments are resource path, padding, top offset, bottom offset, mirror offset
		/// and stacked drawing order; here only the padding is non-zero.
		/// </summary>
		public FlatBarModel() : base(new PredefinedBar2DSection("bar2d/flat_bar.xaml", new Thickness(5.0, 4.0, 5.0, 0.0), 0.0, 0.0, 0.0, Bar2DStackedDrawingOrder.FromZeroToValue)) { }
	}
	public class FlatGlassBarModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return false; } }
		public override string ModelName { get { return "Flat Glass Bar"; } }
		public FlatGlassBarModel() : base(new PredefinedBar2DSection("bar2d/flat_glass_bar.xaml", new Thickness(5.0, 5.0, 5.0, 0.0), 0.0, 0.0, 0.0, Bar2DStackedDrawingOrder.FromZeroToValue)) { }
	}
	public class SteelColumnModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return false; } }
		public override string ModelName { get { return "Steel Column"; } }
		public SteelColumnModel() : base(new PredefinedBar2DSection("bar2d/steel_column.xaml", new Thickness(3.0, 20.0, 3.0, 0.0), 0.0, 0.0, 0.0, Bar2DStackedDrawingOrder.FromZeroToValue)) { }
	}
	public class TransparentRectangleModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return false; } }
		public override string ModelName { get { return "Transparent Rectangle"; } }
		/// <summary>
		/// Unlike the other symmetric models, stacks from value to zero, with a padding of 1 on
		/// three sides.
		/// </summary>
		public TransparentRectangleModel() : base(new PredefinedBar2DSection("bar2d/transparent_rectangle.xaml", new Thickness(1.0, 1.0, 1.0, 0.0), 0.0, 0.0, 0.0, Bar2DStackedDrawingOrder.FromValueToZero)) { }
	}
	/// <summary>
	/// Draws in front of axes with negative bars first; both sections load the same resource but
	/// swap the top and bottom offsets (0/8 versus 8/0) and the stacking direction.
	/// </summary>
	public class Quasi3DBarModel : PredefinedBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return true; } }
		protected internal override Bar2DDrawingOrder ActualDrawingOrder { get { return Bar2DDrawingOrder.NegativeThenPositive; } }
		public override string ModelName { get { return "Quasi-3D Bar"; } }
		public Quasi3DBarModel()
			: base(
					new PredefinedBar2DSection("bar2d/quasi_3D_bar.xaml", new Thickness(9.0), 0.0, 8.0, 18.0, Bar2DStackedDrawingOrder.FromZeroToValue),
					new PredefinedBar2DSection("bar2d/quasi_3D_bar.xaml", new Thickness(9.0), 8.0, 0.0, 18.0, Bar2DStackedDrawingOrder.FromValueToZero)) { }
	}
	/// <summary>
	/// Like Quasi3DBarModel but with a separate resource for negative bars and unequal offsets:
	/// positive top 4 and bottom 9, negative top 11 and bottom 9, mirror 18 in both.
	/// </summary>
	public class GlassCylinderModel : PredefinedBar2DModel {
		protected internal override bool ActualInFrontOfAxes { get { return true; } }
		protected internal override Bar2DDrawingOrder ActualDrawingOrder { get { return Bar2DDrawingOrder.NegativeThenPositive; } }
		public override string ModelName { get { return "Glass Cylinder"; } }
		public GlassCylinderModel()
			: base(
					new PredefinedBar2DSection("bar2d/glass_cylinder.xaml", new Thickness(0.0, 9.0, 0.0, 18.0), 4.0, 9.0, 18.0, Bar2DStackedDrawingOrder.FromZeroToValue),
					new PredefinedBar2DSection("bar2d/glass_cylinder_negative.xaml", new Thickness(0.0, 22.0, 0.0, 18.0), 11.0, 9.0, 18.0, Bar2DStackedDrawingOrder.FromValueToZero)) { }
	}
	/// <summary>
	/// Every setting is a dependency property and the Actual* overrides just read them, so sections
	/// may be null and are then skipped by the base offsets.
	/// </summary>
	public class CustomBar2DModel : Bar2DModel {
		#region Static
		public static readonly DependencyProperty InFrontOfAxesProperty =
			DependencyProperty.Register("InFrontOfAxes", typeof(bool), typeof(CustomBar2DModel), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		public static readonly DependencyProperty LoadFromResourcesProperty =
			DependencyProperty.Register("LoadFromResources", typeof(bool), typeof(CustomBar2DModel), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(LoadFromResourcesPropertyChanged)));
		/// <summary>
		/// GetModel keeps a section's shapes from the first load and ignores later
		/// loadFromResources values, so both section caches are cleared here before the diagram
		/// cache, making the next load use the new flag.
		/// </summary>
		static void LoadFromResourcesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			CustomBar2DModel model = d as CustomBar2DModel;
			if(model != null) {
				if(model.ActualPositiveSection != null)
					model.ActualPositiveSection.ClearCache();
				if(model.ActualNegativeSection != null)
					model.ActualNegativeSection.ClearCache();
			}
			ChartElementHelper.UpdateWithClearDiagramCache(d, e);
		}
		/// <summary>
		/// Registered without a default value, so both sections start null.
		/// </summary>
		public static readonly DependencyProperty PositiveSectionProperty =
			DependencyProperty.Register("PositiveSection", typeof(CustomBar2DSection), typeof(CustomBar2DModel), new FrameworkPropertyMetadata(new PropertyChangedCallback(ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache)));
		public static readonly DependencyProperty NegativeSectionProperty =
			DependencyProperty.Register("NegativeSection", typeof(CustomBar2DSection), typeof(CustomBar2DModel), new FrameworkPropertyMetadata(new PropertyChangedCallback(ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache)));
		/// <summary>
		/// Defaults to PositiveThenNegative, matching DefaultDrawingOrder.
		/// </summary>
		public static readonly DependencyProperty DrawingOrderProperty =
			DependencyProperty.Register("DrawingOrder", typeof(Bar2DDrawingOrder), typeof(CustomBar2DModel), new FrameworkPropertyMetadata(Bar2DDrawingOrder.PositiveThenNegative, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
		#endregion
		protected internal override bool ActualLoadFromResources { get { return LoadFromResources; } }
		protected internal override bool ActualInFrontOfAxes { get { return InFrontOfAxes; } }
		protected internal override Bar2DSection ActualPositiveSection { get { return PositiveSection; } }
		protected internal override Bar2DSection ActualNegativeSection { get { return NegativeSection; } }
		protected internal override Bar2DDrawingOrder ActualDrawingOrder { get { return DrawingOrder; } }
		public bool InFrontOfAxes {
			get { return (bool)GetValue(InFrontOfAxesProperty); }
			set { SetValue(InFrontOfAxesProperty, value); }
		}
		public bool LoadFromResources {
			get { return (bool)GetValue(LoadFromResourcesProperty); }
			set { SetValue(LoadFromResourcesProperty, value); }
		}
		public CustomBar2DSection PositiveSection {
			get { return (CustomBar2DSection)GetValue(PositiveSectionProperty); }
			set { SetValue(PositiveSectionProperty, value); }
		}
		public CustomBar2DSection NegativeSection {
			get { return (CustomBar2DSection)GetValue(NegativeSectionProperty); }
			set { SetValue(NegativeSectionProperty, value); }
		}
		public Bar2DDrawingOrder DrawingOrder {
			get { return (Bar2DDrawingOrder)GetValue(DrawingOrderProperty); }
			set { SetValue(DrawingOrderProperty, value); }
		}
		public override string ModelName { get { return "Custom"; } }
	}
}
