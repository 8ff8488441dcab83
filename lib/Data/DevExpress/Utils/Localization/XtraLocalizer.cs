using System;
using System.Collections.Generic;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.Utils.Localization {
	/// <summary>
	/// Base of the string tables of the suite's parts, one per string id enumeration. The table is
	/// filled on first use by PopulateStringTable; the localizer in use is the one the active
	/// provider hands out.
	/// </summary>
	public abstract class XtraLocalizer<T> where T : struct {
		static ActiveLocalizerProvider<T> activeLocalizerProvider;
		Dictionary<T, string> stringTable;
		public static XtraLocalizer<T> Active {
			get { return activeLocalizerProvider != null ? activeLocalizerProvider.GetActiveLocalizer() : null; }
			set { activeLocalizerProvider.SetActiveLocalizer(value); }
		}
		public static void SetActiveLocalizerProvider(ActiveLocalizerProvider<T> provider) {
			activeLocalizerProvider = provider;
		}
		protected abstract void PopulateStringTable();
		public abstract XtraLocalizer<T> CreateResXLocalizer();
		protected void AddString(T id, string str) {
			stringTable[id] = str;
		}
		/// <summary>
		/// An id missing from the table gives an empty string.
		/// </summary>
		public virtual string GetLocalizedString(T id) {
			if (stringTable == null) {
				stringTable = new Dictionary<T, string>();
				PopulateStringTable();
			}
			string result;
			return stringTable.TryGetValue(id, out result) ? result : String.Empty;
		}
	}
}
namespace DevExpress.Utils.Localization.Internal {
	public class ActiveLocalizerProvider<T> where T : struct {
		XtraLocalizer<T> localizer;
		public ActiveLocalizerProvider(XtraLocalizer<T> defaultLocalizer) {
			this.localizer = defaultLocalizer;
		}
		public virtual XtraLocalizer<T> GetActiveLocalizer() {
			return GetActiveLocalizerCore();
		}
		public virtual void SetActiveLocalizer(XtraLocalizer<T> localizer) {
			SetActiveLocalizerCore(localizer);
		}
		protected virtual XtraLocalizer<T> GetActiveLocalizerCore() {
			return localizer;
		}
		protected virtual void SetActiveLocalizerCore(XtraLocalizer<T> localizer) {
			this.localizer = localizer;
		}
	}
	public class DefaultActiveLocalizerProvider<T> : ActiveLocalizerProvider<T> where T : struct {
		public DefaultActiveLocalizerProvider(XtraLocalizer<T> defaultLocalizer) : base(defaultLocalizer) { }
	}
}
