/*
 * Supplies validation exception messages from localized resources. The resource localizer targets
 * the Exceptions, UserVisibleExceptions and Validation group path and the validation resource name
 * in its own assembly. Activating it installs it as ValidationExceptionLocalizer.Instance.
 */
using System.ComponentModel;
using DevExpress.ExpressApp.Localization;

namespace DevExpress.ExpressApp.Validation {
	[DisplayName("Validation User Friendly Exseptions")]
	public class ValidationExceptionResourceLocalizer : UserVisibleExceptionResourceLocalizer {
		protected override IXafResourceManagerParameters GetXafResourceManagerParameters() {
			DictionaryPath path = new DictionaryPath();
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "Exceptions"));
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "UserVisibleExceptions"));
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "Validation"));
			return new XafResourceManagerParameters(null, path, "DevExpress.ExpressApp.Validation.UserVisibleExceptions", "", this.GetType().Assembly);
		}
		public override void Activate() {
			ValidationExceptionLocalizer.Instance = this;
		}
	}
	public class ValidationExceptionLocalizer : ExceptionLocalizerTemplate<ValidationExceptionResourceLocalizer, ValidationExceptionId> {
	}
}
