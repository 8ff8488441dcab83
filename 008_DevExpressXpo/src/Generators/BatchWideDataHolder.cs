/*
 * Holds the state shared by one batch of generated statements. This is a table that maps values to
 * numbered query parameters, plus sets of the objects inserted and deleted in the batch.
 * GetParameter reuses one parameter for equal values and reduces a persistent object to its key.
 * CreateIdentityParameter registers an object without assigning a value.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.Helpers;
using System.Collections;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Generators {
	public class BatchWideDataHolder {
		/// <summary>
		/// Each parameter's index is the map's count when it is made, so indices run 0, 1, 2 in
		/// creation order.
		/// </summary>
		private Dictionary<object, ParameterValue> parametersByValues = new Dictionary<object, ParameterValue>();
		private ObjectSet insertedObjects;
		private ObjectSet deletedObjects;
		private readonly XPDictionary dictionary;
		public ParameterValue CreateIdentityParameter(object theObject) {
			ParameterValue param = new ParameterValue(parametersByValues.Count);
			// Dictionary.Add throws if this object already has a parameter, from either method.
			// The parameter's Value is left unset here.
			parametersByValues.Add(theObject, param);
			return param;
		}
		public OperandValue GetParameter(object value) {
			// Null cannot be a dictionary key, so each null gets a fresh unnumbered OperandValue.
			if(value == null)
				return new OperandValue(null);
			ParameterValue param;
			if(parametersByValues.TryGetValue(value, out param))
				return param;
			param = new ParameterValue(parametersByValues.Count);
			parametersByValues.Add(value, param);
			param.Value = ExtractPlainValue(value);
			return param;
		}
		private object ExtractPlainValue(object value) {
			// If the dictionary yields class info for the value, the object's id is sent instead.
			// For example, the plain value 5 stays 5.
			XPClassInfo ci = Dictionary.QueryClassInfo(value);
			if(ci != null) 
				return ci.GetId(value);
			return value;
		}
		/// <summary>
		/// The set is created on first use. InsertedObjects and DeletedObjects stay null until the
		/// first registration.
		/// </summary>
		public void RegisterInsertedObject(object theObject) {
			if(insertedObjects == null) {
				insertedObjects = new ObjectSet();
			}
			insertedObjects.Add(theObject);
		}
		public void RegisterDeletedObject(object theObject) {
			if(deletedObjects == null) {
				deletedObjects = new ObjectSet();
			}
			deletedObjects.Add(theObject);
		}
		public bool IsObjectAlreadyInserted(object theObject) {
			if(insertedObjects == null)
				return false;
			return insertedObjects.Contains(theObject);
		}
		public ICollection InsertedObjects {
			get {
				return insertedObjects;
			}
		}
		public ICollection DeletedObjects {
			get {
				return deletedObjects;
			}
		}
		public XPDictionary Dictionary {
			get {
				return dictionary;
			}
		}

		public BatchWideDataHolder(IXPDictionaryProvider dictionary) {
			this.dictionary = dictionary.Dictionary;
		}
	}
}
