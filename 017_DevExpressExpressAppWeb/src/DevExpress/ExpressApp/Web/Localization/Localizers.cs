/*
 * Routes the texts of the grid, editors and ASPxperience controls, the framework's grid texts and
 * the image property editor's texts through localization groups of the application model. Each
 * control localizer's Activate stores a ModelLocalizer in its static Active field and registers a
 * provider with that control's XtraLocalizer. ModelLocalizer looks each id up through its owner by
 * the enum member's name. It falls back to the control's built-in localizer when the owner hands
 * the name back unchanged. Until Activate runs, the three generic localizers' Active is null.
 */
using System;
using DevExpress.ExpressApp.Localization;
using DevExpress.Utils.Localization;
using DevExpress.Web.ASPxClasses.Localization;
using DevExpress.Web.ASPxEditors.Localization;
using DevExpress.Web.ASPxGridView.Localization;

namespace DevExpress.ExpressApp.Web.Localization {
	/// <summary>
	/// The texts of one of the suite's web controls, taken from the application model
	/// (Localization/ASPxControls/&lt;group&gt;); an id the model does not hold keeps the
	/// control's own text.
	/// </summary>
	public abstract class ASPxControlResourceLocalizer<TId> : XafResourceLocalizer where TId : struct {
		readonly string groupName;
		protected ASPxControlResourceLocalizer(string groupName) {
			this.groupName = groupName;
		}
		/// <summary>
		/// The path nests the group under the shared ASPxControls group: groupName ASPxEditors
		/// gives ASPxControls, then ASPxEditors. The concrete subclass's assembly is passed, not
		/// this base class's.
		/// </summary>
		protected override IXafResourceManagerParameters GetXafResourceManagerParameters() {
			DictionaryPath path = new DictionaryPath();
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "ASPxControls"));
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", groupName));
			return new XafResourceManagerParameters(groupName, path, null, "", GetType().Assembly);
		}
		/// <summary>
		/// A control localizer that asks this localizer first and the control's defaults next.
		/// </summary>
		protected class ModelLocalizer : XtraLocalizer<TId> {
			readonly ASPxControlResourceLocalizer<TId> owner;
			readonly XtraLocalizer<TId> defaults;
			public ModelLocalizer(ASPxControlResourceLocalizer<TId> owner, XtraLocalizer<TId> defaults) {
				this.owner = owner;
				this.defaults = defaults;
			}
			/// <summary>
			/// Left empty because GetLocalizedString is overridden to ask the owner and then the
			/// defaults, not a string table.
			/// </summary>
			protected override void PopulateStringTable() {
			}
			/// <summary>
			/// Returns itself, so a request for a resource-based localizer still goes through the
			/// model lookup.
			/// </summary>
			public override XtraLocalizer<TId> CreateResXLocalizer() {
				return this;
			}
			/// <summary>
			/// The owner is taken to return the name itself when the model has no text. For an id
			/// named Foo, a result of "Foo" sends the call to the defaults. Any other result is
			/// used, even an empty string.
			/// </summary>
			public override string GetLocalizedString(TId id) {
				string name = id.ToString();
				string text = owner.GetLocalizedString(name);
				return text != name ? text : defaults.GetLocalizedString(id);
			}
		}
	}
	public class ASPxGridViewResourceLocalizer : ASPxControlResourceLocalizer<ASPxGridViewStringId> {
		/// <summary>
		/// Static, so every instance shares it; the last Activate call wins.
		/// </summary>
		static XtraLocalizer<ASPxGridViewStringId> active;
		public ASPxGridViewResourceLocalizer() : base("ASPxGridView") { }
		public static XtraLocalizer<ASPxGridViewStringId> Active {
			get { return active; }
		}
		public override void Activate() {
			// The control's own localizer becomes the fallback for ids that the model does not
			// hold.
			active = new ModelLocalizer(this, new ASPxGridViewLocalizer());
			XtraLocalizer<ASPxGridViewStringId>.SetActiveLocalizerProvider(new ASPxGridViewResourceLocalizerProvider());
		}
	}
	public class ASPxEditorsResourceLocalizer : ASPxControlResourceLocalizer<ASPxEditorsStringId> {
		static XtraLocalizer<ASPxEditorsStringId> active;
		public ASPxEditorsResourceLocalizer() : base("ASPxEditors") { }
		public static XtraLocalizer<ASPxEditorsStringId> Active {
			get { return active; }
		}
		public override void Activate() {
			active = new ModelLocalizer(this, new ASPxEditorsLocalizer());
			XtraLocalizer<ASPxEditorsStringId>.SetActiveLocalizerProvider(new ASPxEditorsResourceLocalizerProvider());
		}
	}
	public class ASPxperienceResourceLocalizer : ASPxControlResourceLocalizer<ASPxperienceStringId> {
		static XtraLocalizer<ASPxperienceStringId> active;
		public ASPxperienceResourceLocalizer() : base("ASPxperience") { }
		public static XtraLocalizer<ASPxperienceStringId> Active {
			get { return active; }
		}
		public override void Activate() {
			active = new ModelLocalizer(this, new ASPxperienceLocalizer());
			XtraLocalizer<ASPxperienceStringId>.SetActiveLocalizerProvider(new ASPxperienceResourceLocalizerProvider());
		}
	}
	/// <summary>
	/// The framework's own texts on the grid (page size chooser).
	/// </summary>
	public class ASPxGridViewControlLocalizer : XafResourceLocalizer {
		static ASPxGridViewControlLocalizer active;
		public static ASPxGridViewControlLocalizer Active {
			get {
				// Created on the first read if Activate has not run yet. Activate later replaces
				// it with the activated instance, so later reads return that one.
				if(active == null) {
					active = new ASPxGridViewControlLocalizer();
				}
				return active;
			}
		}
		protected override IXafResourceManagerParameters GetXafResourceManagerParameters() {
			DictionaryPath path = new DictionaryPath();
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "ASPxGridViewControl"));
			return new XafResourceManagerParameters("ASPxGridViewControl", path, null, "", GetType().Assembly);
		}
		/// <summary>
		/// Built-in English texts for the two known ids; any other id gives null.
		/// </summary>
		protected override string GetDefaultText(string id) {
			switch(id) {
				case "PageSizeAllRecords": return "All";
				case "PageSizeCaption": return "Page Size:";
			}
			return null;
		}
		public override void Activate() {
			active = this;
		}
	}
	/// <summary>
	/// The texts of the image property editor.
	/// </summary>
	public class ASPxImagePropertyEditorLocalizer : XafResourceLocalizer {
		/// <summary>
		/// Reads the ASPxImagePropertyEditor group at the top level of the localization groups, not
		/// under ASPxControls.
		/// </summary>
		protected override IXafResourceManagerParameters GetXafResourceManagerParameters() {
			DictionaryPath path = new DictionaryPath();
			path.Add(new DictionaryPathItem("LocalizationGroup", "Name", "ASPxImagePropertyEditor"));
			return new XafResourceManagerParameters("ASPxImagePropertyEditor", path, null, "", GetType().Assembly);
		}
	}
}
