using System;
using System.Resources;

namespace DevExpress.Utils.Localization {
	/// <summary>
	/// Reads the strings from a resource table under the names "&lt;enum name&gt;.&lt;id&gt;";
	/// an id the resources lack comes from the built-in localizer.
	/// </summary>
	public abstract class XtraResXLocalizer<T> : XtraLocalizer<T> where T : struct {
		readonly XtraLocalizer<T> embeddedLocalizer;
		ResourceManager manager;
		protected XtraResXLocalizer(XtraLocalizer<T> embeddedLocalizer) {
			this.embeddedLocalizer = embeddedLocalizer;
		}
		protected abstract ResourceManager CreateResourceManagerCore();
		protected ResourceManager Manager { get { return manager ?? (manager = CreateResourceManagerCore()); } }
		protected override void PopulateStringTable() {
		}
		public override XtraLocalizer<T> CreateResXLocalizer() {
			return this;
		}
		public override string GetLocalizedString(T id) {
			string result = null;
			try {
				result = Manager.GetString(typeof(T).Name + "." + id);
			} catch(MissingManifestResourceException) {
			}
			return result ?? embeddedLocalizer.GetLocalizedString(id);
		}
	}
}
