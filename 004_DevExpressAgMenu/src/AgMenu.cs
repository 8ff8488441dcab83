/*
 * Menu control whose layout direction is a dependency property. The constructor sets it to
 * Vertical. Each change re-applies the template and raises the orientation-changed notification,
 * and GetOrientation reports the value to the shared menu logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgMenu {
	public class AgMenu : AgMenuBase {
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AgMenu), new PropertyMetadata((d, e) =>
			((AgMenu)d).PropertyChangedOrientation((Orientation)e.OldValue)));
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
		public AgMenu() {
			DefaultStyleKey = typeof(AgMenu);
			Orientation = Orientation.Vertical;
		}
		public override Orientation GetOrientation() {
			return Orientation;
		}
		protected virtual void PropertyChangedOrientation(Orientation oldValue) {
			UpdateTemplate();
			RaiseOrientationChanged();
		}
	}
}
