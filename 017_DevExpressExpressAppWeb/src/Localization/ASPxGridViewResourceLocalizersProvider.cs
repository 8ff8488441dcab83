/*
 * Returns the grid view's active resource localizer and supplies a default one built on
 * ASPxGridViewDefaultLocalizer. That localizer changes only the column-customization menu caption,
 * to "Column Chooser", and hands every other id to the base. Set requests are ignored.
 */
using DevExpress.Utils.Localization.Internal;
using DevExpress.Web.ASPxGridView.Localization;
namespace DevExpress.ExpressApp.Web.Localization {
	public class ASPxGridViewResourceLocalizerProvider : ActiveLocalizerProvider<ASPxGridViewStringId> {
		protected override DevExpress.Utils.Localization.XtraLocalizer<ASPxGridViewStringId> GetActiveLocalizerCore() {
			return ASPxGridViewResourceLocalizer.Active;
		}
		protected override void SetActiveLocalizerCore(DevExpress.Utils.Localization.XtraLocalizer<ASPxGridViewStringId> localizer) {
		}
		public ASPxGridViewResourceLocalizerProvider()
			: base(new ASPxGridViewDefaultResourceLocalizer()) {
		}
	}
	class ASPxGridViewDefaultLocalizer : ASPxGridViewLocalizer {
		public override string GetLocalizedString(ASPxGridViewStringId id) {
			if(id == ASPxGridViewStringId.Menu_ColumnsCustomization) {
				return "Column Chooser";
			}
			return base.GetLocalizedString(id);
		}
	}
	class ASPxGridViewDefaultResourceLocalizer : DevExpress.Web.ASPxClasses.Localization.ASPxResLocalizerBase<ASPxGridViewStringId> {
		public ASPxGridViewDefaultResourceLocalizer()
			: base(new ASPxGridViewDefaultLocalizer()) {
		}
		protected override string AssemblyName {
			// The name of the assembly passed to the resource localizer base for its string
			// lookups.
			get { return "DevExpress.Web.ASPxGridView.v9.1"; }
		}
	}
}
