/*
 * Plugs the ribbon layout into a Windows Forms application. When the model is built, UpdateModel
 * hands it to the ribbon info generator. Setup swaps the application's frame template factory for
 * the ribbon one, so main and view windows are created as ribbon forms. GetSchema declares the
 * RibbonTemplates element tree that the model may contain and that the node wrappers read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Win;
using DevExpress.XtraBars;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.RibbonUI.Win {
	[ToolboxTabName("DX.9.1: XAF Modules"), ToolboxItem(true), ToolboxBitmap(typeof(RibbonUIWindowsFormsModule), "Resources.RibbonUI.ico")]
	[Description("Contains Windows Forms Templates that are based on the RibbonForm from the XtraBars library. Allows you to set the Ribbon UI for the main and detail forms.")]
	[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
	[ToolboxItemFilter("Xaf.Platform.Win")]
	public class RibbonUIWindowsFormsModule : ModuleBase {
		public override void UpdateModel(Dictionary model) {
			// Model generation is delegated entirely to the shared generator instance.
			RibbonInfoGenerator.Instance.Generate(model);
		}
		public override void Setup(XafApplication application) {
			// The cast on the next line throws InvalidCastException if the application is not a
			// WinApplication.
			base.Setup(application);
			((WinApplication)application).FrameTemplateFactory = new RibbonFrameTemplateFactory((WinApplication)application);
		}
		public override Schema GetSchema() {
			// The schema mirrors the wrapper tree: Template nodes are keyed by ID, and a single
			// QuickAccessToolbar holds items keyed by ActionID and groups keyed by GroupID. Each
			// ribbon Item must name an action under /Application/ActionDesign/Actions. Color and
			// RibbonStyle are limited to the KnownColor and RibbonItemStyles members, and captions
			// are marked for localization.
			return new Schema(new DictionaryXmlReader().ReadFromString(@"<Element Name=""Application"">
					<Element Name=""RibbonTemplates"">
						<Element Name=""Template"" KeyAttribute=""ID"" DisplayAttribute=""ID"" Multiple=""True"">
							<Attribute Name=""ID"" Required=""True"" />
							<Element Name=""QuickAccessToolbar"" Multiple=""False"">
								<Element Name=""Item"" KeyAttribute=""ActionID"" DisplayAttribute=""ActionID"" Multiple=""True"">
									<Attribute Name=""ActionID"" Required=""True"" RefNodeName=""/Application/ActionDesign/Actions/*""/>
									<Attribute Name=""Index"" />
								</Element>
								<Element Name=""Group"" KeyAttribute=""GroupID"" DisplayAttribute=""GroupID"" Multiple=""True"">
									<Attribute Name=""GroupID"" Required=""True"" />
									<Attribute Name=""Index"" />
								</Element>
							</Element>
							<Element Name=""PageCategory"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
								<Attribute Name=""ID"" Required=""True"" />
								<Attribute Name=""Index"" />
								<Attribute Name=""Color"" Choice=""{System.Drawing.KnownColor}""/>
								<Attribute Name=""Caption"" IsLocalized=""True"" />
								<Element Name=""Page"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
									<Attribute Name=""ID"" Required=""True"" />
									<Attribute Name=""Index"" />
									<Attribute Name=""Caption"" IsLocalized=""True"" />
									<Element Name=""PageGroup"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
										<Attribute Name=""ID"" Required=""True"" />
										<Attribute Name=""Index"" />
										<Attribute Name=""ImageName"" />
										<Attribute Name=""Caption"" IsLocalized=""True"" />
										<Attribute Name=""RestCategories"" />
										<Element Name=""Item"" KeyAttribute=""ID"" DisplayAttribute=""ActionID"" Multiple=""True"">
											<Attribute Name=""ID"" Required=""True"" />
											<Attribute Name=""ActionID"" Required=""True"" RefNodeName=""/Application/ActionDesign/Actions/*""/>
											<Attribute Name=""Index"" />
											<Attribute Name=""RibbonStyle"" Choice=""{DevExpress.XtraBars.Ribbon.RibbonItemStyles}""/>
											<Attribute Name=""BeginGroup"" />
											<Attribute Name=""ItemBuilderTypeName"" />
										</Element>
									</Element>
								</Element>
							</Element>
						</Element>
					</Element>
				</Element>"));
		}
	}
}
