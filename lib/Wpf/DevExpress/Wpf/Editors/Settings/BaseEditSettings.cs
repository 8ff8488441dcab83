/*
 * An abstract DependencyObject root with four settings classes below it, none adding members;
 * combo-box and date settings extend text settings.
 */
using System.Windows;

namespace DevExpress.Wpf.Editors.Settings {
	public abstract class BaseEditSettings : DependencyObject {
	}
	public class TextEditSettings : BaseEditSettings {
	}
	public class CheckEditSettings : BaseEditSettings {
	}
	public class ComboBoxEditSettings : TextEditSettings {
	}
	public class DateEditSettings : TextEditSettings {
	}
}
