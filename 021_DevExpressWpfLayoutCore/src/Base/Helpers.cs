namespace DevExpress.Wpf.Layout.Core {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	public static class Ref {
		public static void Dispose<T>(ref T obj) where T : class, IDisposable {
			T temp = obj;
			obj = null;
			if(temp != null) temp.Dispose();
		}
		public static void Clear<K, V>(ref IDictionary<K, V> dictionary) {
			if(dictionary != null) dictionary.Clear();
			dictionary = null;
		}
	}
	/// <summary>
	/// Size arithmetic of the layout: a NaN dimension or maximum means "not set" (no size, no
	/// upper bound), a percent above zero is a fixed share.
	/// </summary>
	public static class MathHelper {
		const double Epsilon = 0.00001;
		public static bool IsZero(double value) {
			return Math.Abs(value) < Epsilon;
		}
		public static bool IsEmpty(Size size) {
			return size.IsEmpty || IsZero(size.Width) || IsZero(size.Height);
		}
		public static bool IsFixedPercent(double percent) {
			return !double.IsNaN(percent) && percent > Epsilon;
		}
		public static double CalcRealDimension(double value) {
			return double.IsNaN(value) ? 0d : value;
		}
		public static double CalcRealMinConstraint(double value) {
			return double.IsNaN(value) ? 0d : value;
		}
		public static double CalcRealMaxConstaint(double value) {
			return double.IsNaN(value) ? double.MaxValue : value;
		}
		/// <summary>
		/// Clamps the value to the limits; the minimum wins over a smaller maximum, and a NaN value
		/// stays NaN (not set).
		/// </summary>
		public static double MeasureDimension(double min, double max, double value) {
			if(double.IsNaN(value)) return value;
			value = Math.Min(CalcRealMaxConstaint(max), value);
			return Math.Max(CalcRealMinConstraint(min), value);
		}
		public static Size MeasureSize(Size min, Size max, Size size) {
			if(size.IsEmpty) return size;
			return new Size(
				Math.Max(0d, MeasureDimension(min.Width, max.Width, size.Width)),
				Math.Max(0d, MeasureDimension(min.Height, max.Height, size.Height)));
		}
		public static double CenterRange(double start, double length, double size) {
			return start + (length - size) * 0.5;
		}
	}
	public class CollectionChangedEventArgs<T> : EventArgs where T : class {
		public CollectionChangedEventArgs(T element, CollectionChangedType type) {
			Element = element;
			ChangedType = type;
		}
		public T Element { get; private set; }
		public CollectionChangedType ChangedType { get; private set; }
	}
	public class LayoutItemCollection<T> : DevExpress.Wpf.Layout.Core.Base.BaseChangeableList<ILayoutWrapper<T>> where T : class {
	}
	public interface IGroupLayoutElement<T> where T : class { }
	public interface IPanelLayoutElement<T> where T : class { }
}
