using System;
using System.Reflection;
using System.Windows;

namespace DevExpress.Wpf.Utils.Themes {
	/// <summary>
	/// A theme resource key made of an enum value: usable in XAML as a markup extension
	/// ({th:XxxThemeKey ResourceKey=Value}) and found in the themes/generic.xaml of the assembly
	/// that declares the enum. Two keys are equal when their types and values are.
	/// </summary>
	public abstract class ThemeKeyExtensionBase<T> : ResourceKey {
		public T ResourceKey { get; set; }
		public override Assembly Assembly {
			get { return typeof(T).Assembly; }
		}
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return this;
		}
		public override bool Equals(object obj) {
			ThemeKeyExtensionBase<T> key = obj as ThemeKeyExtensionBase<T>;
			return key != null && key.GetType() == GetType() && Equals(key.ResourceKey, ResourceKey);
		}
		public override int GetHashCode() {
			return GetType().GetHashCode() ^ (ResourceKey == null ? 0 : ResourceKey.GetHashCode());
		}
		public override string ToString() {
			return GetType().Name + "." + ResourceKey;
		}
	}
}
