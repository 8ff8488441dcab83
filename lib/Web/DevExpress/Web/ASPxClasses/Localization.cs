/*
 * Supplies the texts of the web controls through localizers. ASPxperienceLocalizer fills a table
 * of English defaults. GetString asks the Active localizer, or a static default instance when
 * Active is null. ASPxResLocalizerBase passes every lookup to the localizer given to its
 * constructor and returns itself as its resource localizer.
 */
using System;
using DevExpress.Utils.Localization;

namespace DevExpress.Web.ASPxClasses.Localization {
	public enum ASPxperienceStringId {
		Loading,
		CallbackError,
		Pager_PageInfo,
		Pager_PrevPage,
		Pager_NextPage
	}
	/// <summary>
	/// A localizer that takes its strings from another localizer (the default one) and names the
	/// assembly whose resources would hold translations.
	/// </summary>
	public abstract class ASPxResLocalizerBase<T> : XtraLocalizer<T> where T : struct {
		readonly XtraLocalizer<T> defaultLocalizer;
		protected ASPxResLocalizerBase(XtraLocalizer<T> defaultLocalizer) {
			this.defaultLocalizer = defaultLocalizer;
		}
		protected abstract string AssemblyName { get; }
		protected override void PopulateStringTable() {
		}
		public override XtraLocalizer<T> CreateResXLocalizer() {
			return this;
		}
		public override string GetLocalizedString(T id) {
			// Every lookup is passed on to the localizer given to the constructor.
			return defaultLocalizer.GetLocalizedString(id);
		}
	}
	public class ASPxperienceLocalizer : XtraLocalizer<ASPxperienceStringId> {
		protected override void PopulateStringTable() {
			AddString(ASPxperienceStringId.Loading, "Loading…");
			AddString(ASPxperienceStringId.CallbackError, "Callback error");
			// The three placeholders are filled by the caller, for example "Page 2 of 5 (48
			// items)".
			AddString(ASPxperienceStringId.Pager_PageInfo, "Page {0} of {1} ({2} items)");
			AddString(ASPxperienceStringId.Pager_PrevPage, "Prev");
			AddString(ASPxperienceStringId.Pager_NextPage, "Next");
		}
		public override XtraLocalizer<ASPxperienceStringId> CreateResXLocalizer() {
			return new ASPxperienceLocalizer();
		}
		static readonly ASPxperienceLocalizer defaultLocalizer = new ASPxperienceLocalizer();
		public static string GetString(ASPxperienceStringId id) {
			// When no localizer has been made active, the English defaults from the static
			// instance are used.
			XtraLocalizer<ASPxperienceStringId> active = Active ?? defaultLocalizer;
			return active.GetLocalizedString(id);
		}
	}
}
