/*
 * Defines the ASP.NET system module. It returns five localizer types, loads its model schema from
 * a Schema.xml resource, and makes properties marked with CriteriaObjectTypeMemberAttribute use a
 * popup criteria property editor. It also updates class names in model differences saved by older
 * versions and declares the core SystemModule as its dependency. The obsolete Module and
 * AspNetSystemModule classes hold all of this behavior. SystemAspNetModule is the sealed subclass
 * that only adds toolbox and designer attributes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using DevExpress.ExpressApp;
using System.Drawing;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Updating;
using DevExpress.ExpressApp.InfoGenerators;
using DevExpress.Utils;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp.Web.Localization;

namespace DevExpress.ExpressApp.Web.SystemModule {
	[Obsolete("Use 'SystemAspNetModule' instead.")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Browsable(false)]
	[ToolboxItem(false)]
	public class Module : ModuleBase, ISchemaUpdater, IRequiredPersistentTypesProvider {
		/// <summary>
		/// A new list is built on every call, so a caller that changes the returned collection does
		/// not affect later calls.
		/// </summary>
		public override System.Collections.Generic.ICollection<Type> GetXafResourceLocalizerTypes() {
			ICollection<Type> localizerTypes = new List<Type>();
			localizerTypes.Add(typeof(ASPxGridViewControlLocalizer));
			localizerTypes.Add(typeof(ASPxGridViewResourceLocalizer));
			localizerTypes.Add(typeof(ASPxImagePropertyEditorLocalizer));
			localizerTypes.Add(typeof(ASPxEditorsResourceLocalizer));
			localizerTypes.Add(typeof(ASPxperienceResourceLocalizer));
			return localizerTypes;
		}
		public override Schema GetSchema() {
			// GetType() is the runtime type, so a subclass declared in another assembly reads
			// Schema.xml from that assembly's resources, not this one's.
			return new Schema(new DictionaryXmlReader().ReadFromResource(GetType().Assembly, "Schema.xml"));
		}
		public override void UpdateModel(Dictionary model) {
			// The base update runs first, and the criteria editor type is assigned to the model
			// after it.
			base.UpdateModel(model);
			PropertyEditorForPropertyWithAttribute<CriteriaObjectTypeMemberAttribute> criteriaUpdater =
				new PropertyEditorForPropertyWithAttribute<CriteriaObjectTypeMemberAttribute>();
			criteriaUpdater.SetPropertyEditorType(typeof(DevExpress.ExpressApp.Web.Editors.ASPx.ASPxPopupCriteriaPropertyEditor));
			criteriaUpdater.Customize(model);
		}
		public void ConvertDiffs(Dictionary actualModel, Dictionary diffs, Version diffsVersion) {
			// Only differences older than 7.1.2.3236 are converted. For example, 7.1.2.3000 has
			// its class names updated, while 7.1.2.3236 and later pass through unchanged.
			if (diffsVersion < new Version("7.1.2.3236")) {
				ModelConverter.UpdateClassNames(diffs.RootNode);
			}
		}
		protected override ModuleTypeList GetRequiredModuleTypesCore() {
			// The core SystemModule is the only required module type.
			return new ModuleTypeList(typeof(DevExpress.ExpressApp.SystemModule.SystemModule));
		}
		public IList<Type> GetRequiredPersistentTypes() {
			// An empty array means this module contributes no persistent types. Because an array
			// is fixed-size, calling Add on the returned IList throws.
			return new Type[] { };
		}
	}
	/// <summary>
	/// Adds no members to Module. SystemAspNetModule derives from this type.
	/// </summary>
	[Obsolete("Use 'SystemAspNetModule' instead.")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	[Browsable(false)]
	public class AspNetSystemModule : Module {
	}
	//Important! If you want to replace this class by your own one (so as to use a customized system module), you have to change the ToolboxItemFilterAttribute value accordingly.
	[ToolboxItem(true)]
	[Description("Overrides Controllers from the SystemModule and supplies additional basic Controllers that are specific for ASP.NET XAF applications.")]
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[ToolboxTabName("DX.9.1: XAF Modules")]
	[ToolboxBitmap(typeof(WebApplication), "Resources.WebSystemModule.ico")]
	[ToolboxItemFilter("Xaf.Platform.Web")]
	public sealed class SystemAspNetModule : AspNetSystemModule {
	}
}
