/*
 * Model module for view variants. It loads its schema from the embedded Schema.xml resource and
 * adds default variants while the model is updated. As a schema updater, it converts saved diffs
 * older than the ctp2beta version to the current variants layout and logs a warning when old
 * variants were found.
 */
using System;
using System.ComponentModel;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Updating;
using DevExpress.Persistent.Base.Tracing;

namespace DevExpress.ExpressApp.ViewVariantsModule {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use the ViewVariantsModule instead")]
    [Browsable(false), ToolboxItem(false)]
    public class Module : ModuleBase, ISchemaUpdater {
        private Version ctp2beta = new Version("1.0.2720.0");
        private Ctp2BetaVariantsConverter converter = new Ctp2BetaVariantsConverter();
        public override Schema GetSchema() {
            return new Schema(new DictionaryXmlReader().ReadFromResource(this.GetType().Assembly, "Schema.xml"));
        }
        public override void UpdateModel(Dictionary model) {
            base.UpdateModel(model);
            new DefaultVariantGenerator().Customize(model);
        }
        public void ConvertDiffs(Dictionary actualModel, Dictionary diffs, Version diffsVersion) {
            if(diffsVersion < ctp2beta) {
                // The converter instance is shared across calls, so its flag is reset before each
                // conversion.
                converter.OldVariantsFound = false;
                converter.Convert(diffs);
                if(converter.OldVariantsFound) {
                    Tracer.LogWarning("View variants has old format. You should convert your customized model into a new format to make your app start faster.");
                }
            }
        }
    }
}
