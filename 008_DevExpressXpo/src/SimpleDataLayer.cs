/*
 * A data layer that sends selects and modifications straight to its IDataStore and manages schema
 * creation itself. EnsuredTypes records the classes whose tables have already been updated.
 * UpdateSchema and the class-info-changed handler both lock on this instance while they read or
 * change that set. A class whose metadata changes is therefore checked again on the next schema
 * update.
 */
using System.Collections;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Metadata;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Exceptions;
using crf=DevExpress.Xpo;
namespace DevExpress.Xpo {
	public class SimpleDataLayer : BaseDataLayer {
		public SimpleDataLayer(IDataStore provider) : this(null, provider) { }
		/// <summary>
		/// Passes an empty assembly array to the base constructor.
		/// </summary>
		public SimpleDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider, new Assembly[] { }) { }
		protected override void OnClassInfoChanged(object sender, ClassInfoEventArgs e) {
			lock (this) {
				// Forgetting the class makes the next UpdateSchema collect its tables again.
				EnsuredTypes.Remove(e.ClassInfo);
			}
		}
		public override UpdateSchemaResult UpdateSchema(bool dontCreate, params XPClassInfo[] types) {
			// With SchemaAlreadyExists, the provider is never asked and no types are recorded.
			if (AutoCreateOption == AutoCreateOption.SchemaAlreadyExists
			) return UpdateSchemaResult.SchemaExists;
			lock (this) {
				ICollection<XPClassInfo> ensureTypes = Dictionary.ExpandTypesToEnsure(types, EnsuredTypes);
				// When every requested type is already recorded, the call returns without reaching
				// the provider.
				if (ensureTypes.Count == 0) return UpdateSchemaResult.SchemaExists;
				DBTable[] tables = XPDictionary.CollectTables(ensureTypes);
				// On FirstTableNotExists the types are not recorded, so a later call tries them
				// again.
				if (ConnectionProvider.UpdateSchema(dontCreate, tables) == UpdateSchemaResult.FirstTableNotExists)
					return UpdateSchemaResult.FirstTableNotExists;
				RegisterEnsuredTypes(ensureTypes);
				return UpdateSchemaResult.SchemaExists;
			}
		}
		public override SelectedData SelectData(params SelectStatement[] selects) {
			// Runs without taking the lock, unlike schema updates.
			return ConnectionProvider.SelectData(selects);
		}
		public override ModificationResult ModifyData(params ModificationStatement[] dmlStatements) {
			return ConnectionProvider.ModifyData(dmlStatements);
		}
	}
}
