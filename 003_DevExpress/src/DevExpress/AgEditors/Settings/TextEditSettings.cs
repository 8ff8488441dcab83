/*
 * Holds text-editor options as dependency properties, each of which reports changes through
 * OnSettingsPropertyChanged. The options can be copied onto a TextEdit or copied in from another
 * TextEditSettings. When the target is not a TextEdit, or the source is not a TextEditSettings,
 * only the base copy runs. DateEditSettings starts with the short-date display format.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.WPFToSLUtils;
namespace DevExpress.AgEditors.Settings {
	public class TextEditSettings : BaseEditSettings {
		public static readonly DependencyProperty EditFormatProperty;
		public static readonly DependencyProperty TextWrappingProperty;
		static TextEditSettings() {
			// AddOwner reuses TextBlock's TextWrapping property for this type and attaches the
			// settings change callback.
			TextWrappingProperty = DependencyPropertyExtensions.AddOwner(TextBlock.TextWrappingProperty, typeof(TextEditSettings),
				new SLPropertyMetadata(OnSettingsPropertyChanged));
			// EditFormat defaults to an empty string.
			EditFormatProperty = DependencyPropertyManager.Register("EditFormat", typeof(string), typeof(TextEditSettings),
				new SLPropertyMetadata(string.Empty, OnSettingsPropertyChanged));
		}
		public TextWrapping TextWrapping {
			get { return (TextWrapping)GetValue(TextWrappingProperty); }
			set { SetValue(TextWrappingProperty, value); }
		}
		public string EditFormat {
			get { return (string)GetValue(EditFormatProperty); }
			set { SetValue(EditFormatProperty, value); }
		}
		protected override void AssignToEditCore(BaseEdit edit) {
			base.AssignToEditCore(edit);
			TextEdit targetEdit = edit as TextEdit;
			if (targetEdit == null)
				return;
			// Only DisplayFormat and TextWrapping are pushed to the edit here.
			targetEdit.DisplayFormatString = DisplayFormat;
			targetEdit.TextWrapping = TextWrapping;
		}
		protected override void AssignFromSettingsCore(BaseEditSettings settings) {
			base.AssignFromSettingsCore(settings);
			TextEditSettings sourceSettings = settings as TextEditSettings;
			if (sourceSettings == null)
				return;
			DisplayFormat = sourceSettings.DisplayFormat;
			EditFormat = sourceSettings.EditFormat;
			TextWrapping = sourceSettings.TextWrapping;
		}
	}
	public class DateEditSettings : TextEditSettings {
		public DateEditSettings() {
			// "d" is the standard .NET short-date format string, so dates are displayed in the
			// culture's short form.
			DisplayFormat = "d";
		}
	}
}
