/*
 * Reports whether a style's own Setters target a property, ignoring BasedOn styles; a null style
 * gives false.
 */
namespace DevExpress.AgMenu.Utils {
	using System.Windows;

	public static class StyleHelper {
		public static bool ContainsSetter(Style style, DependencyProperty property) {
			if(style == null) return false;
			foreach(Setter setter in style.Setters)
				if(setter.Property == property)
					return true;
			return false;

		}
	}
}
