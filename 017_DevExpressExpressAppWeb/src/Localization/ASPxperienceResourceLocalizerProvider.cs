/*
 * Returns ASPxperienceResourceLocalizer.Active as the active localizer, passes null to the base as
 * the default, and has an empty setter, so assigning a localizer has no effect.
 */
using DevExpress.Utils.Localization.Internal;
using DevExpress.Web.ASPxClasses.Localization;
namespace DevExpress.ExpressApp.Web.Localization {
	public class ASPxperienceResourceLocalizerProvider : ActiveLocalizerProvider<ASPxperienceStringId> {
		protected override DevExpress.Utils.Localization.XtraLocalizer<ASPxperienceStringId> GetActiveLocalizerCore() {
			return ASPxperienceResourceLocalizer.Active;
		}
		protected override void SetActiveLocalizerCore(DevExpress.Utils.Localization.XtraLocalizer<ASPxperienceStringId> localizer) {
		}
		public ASPxperienceResourceLocalizerProvider() : base(null) {
		}
	}
}
