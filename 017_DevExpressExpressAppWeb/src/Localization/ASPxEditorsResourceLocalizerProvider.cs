/*
 * Returns ASPxEditorsResourceLocalizer.Active as the active localizer, passes null to the base as
 * the default, and has an empty setter, so assigning a localizer here has no effect.
 */
using DevExpress.Utils.Localization.Internal;
using DevExpress.Web.ASPxEditors.Localization;
namespace DevExpress.ExpressApp.Web.Localization {
	public class ASPxEditorsResourceLocalizerProvider : ActiveLocalizerProvider<ASPxEditorsStringId> {
		protected override DevExpress.Utils.Localization.XtraLocalizer<ASPxEditorsStringId> GetActiveLocalizerCore() {
			return ASPxEditorsResourceLocalizer.Active;
		}
		protected override void SetActiveLocalizerCore(DevExpress.Utils.Localization.XtraLocalizer<ASPxEditorsStringId> localizer) {
		}
		public ASPxEditorsResourceLocalizerProvider() : base(null) {
		}
	}
}
