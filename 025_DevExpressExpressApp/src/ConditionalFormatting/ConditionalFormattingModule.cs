/*
 * Extends the application model with a schema for conditional formatting rules on list views and
 * on single list columns. FormattingRuleManager later reads these nodes by the same element and
 * attribute names. The class attributes only describe how the module is shown in a designer
 * toolbox.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp;
using System.ComponentModel;
using System.Security.Principal;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.ConditionalFormatting {
    [Description("Allows you to highlight List View records or cells that satisfy specified criteria.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
	[ToolboxBitmap(typeof(ConditionalFormattingModule), "Resources.ConditionalFormattingModule.ico")]
    [Browsable(true)]
    [ToolboxItem(true)]
    [ToolboxTabName("DX.9.1: XAF Modules")]
    public class ConditionalFormattingModule : ModuleBase {
        /// <summary>
        /// Adds nothing beyond the base update. The rules come from the schema returned below.
        /// </summary>
        public override void UpdateModel(Dictionary model) {
            base.UpdateModel(model);
        }
        /// <summary>
        /// Both Rule definitions have the same shape. Each has an ID key, a required Criteria
        /// string, an optional Priority, and any number of Target children, each pairing a
        /// highlighting target name with a color.
        /// </summary>
        public override Schema GetSchema(){
            // Choice offers the ColorHighlightingTarget and KnownColor values, and AllowCustom
            // also accepts other text, such as a hex color that FormattingRule.ParseColor
            // understands. The second ConditionalFormatting block sits under Columns/ColumnInfo,
            // so its rules belong to one column.
            return new Schema(new DictionaryXmlReader().ReadFromString(@"<Element Name=""Application"">
					<Element Name=""Views"">
						<Element Name=""ListView"">
							<Element Name=""ConditionalFormatting"">
								<Element Name=""Rule"" KeyAttribute=""ID"" Multiple=""True"">
									<Attribute Name=""ID"" Required=""True"" />
									<Attribute Name=""Criteria"" Required=""True"" />
									<Attribute Name=""Priority"" />
									<Element Name=""Target"" Multiple=""True"" KeyAttribute=""Name"" DisplayAttribute=""Name"">
										<Attribute Name=""Name"" Required=""True"" Choice=""{DevExpress.ExpressApp.Editors.ColorHighlightingTarget}"" AllowCustom=""True""/>
										<Attribute Name=""Color"" Required=""True"" Choice=""{System.Drawing.KnownColor}"" AllowCustom=""True""/>
									</Element>
								</Element>
							</Element>
							<Element Name=""Columns"">
								<Element Name=""ColumnInfo"">
									<Element Name=""ConditionalFormatting"">
										<Element Name=""Rule"" KeyAttribute=""ID"" Multiple=""True"">
											<Attribute Name=""ID"" Required=""True"" />
											<Attribute Name=""Criteria"" Required=""True"" />
											<Attribute Name=""Priority"" />
											<Element Name=""Target"" Multiple=""True"" KeyAttribute=""Name"" DisplayAttribute=""Name"">
												<Attribute Name=""Name"" Required=""True"" Choice=""{DevExpress.ExpressApp.Editors.ColorHighlightingTarget}"" AllowCustom=""True""/>
												<Attribute Name=""Color"" Required=""True"" Choice=""{System.Drawing.KnownColor}"" AllowCustom=""True""/>
											</Element>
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
