/*
 * A grid column as a DependencyObject: FieldName is a plain CLR property, while EditSettings is a
 * dependency property defaulting to null, so only EditSettings can be a binding target.
 */
using System.Windows;
using DevExpress.Wpf.Editors.Settings;

namespace DevExpress.Wpf.Grid {
	public class GridColumn : DependencyObject {
		public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(GridColumn), new PropertyMetadata(null));
		public string FieldName { get; set; }
		public BaseEditSettings EditSettings {
			get { return (BaseEditSettings)GetValue(EditSettingsProperty); }
			set { SetValue(EditSettingsProperty, value); }
		}
	}
}
