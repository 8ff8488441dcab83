/*
 * Translates criteria written over members of a persistent class into criteria over its table's
 * columns, and builds insert, update and delete statements for single objects. A visitor rebuilds
 * each criteria node: member paths become dot-joined column paths, and object or enum values
 * become their stored form. The statement builders get their values through a batch-wide holder
 * that hands out parameters, including the identity parameter that the store fills in for an
 * insert. Update and delete can add an optimistic-lock condition, which makes the store fail the
 * batch when the row no longer holds the expected lock value.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Generators {
	/// <summary>
	/// Turns criteria on members into criteria on columns: member paths become column paths
	/// (references followed through foreign keys), persistent objects become their keys and enum
	/// values their numbers.
	/// </summary>
	public class BaseObjectQueryGenerator : IClientCriteriaVisitor {
		readonly XPClassInfo classInfo;
		/// <summary>
		/// This is null when the generator is created by TranslateCriteria, which only translates;
		/// Parameter and KeyCriteria need a batch.
		/// </summary>
		readonly BatchWideDataHolder batch;
		protected BaseObjectQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder batch) {
			this.classInfo = classInfo;
			this.batch = batch;
		}
		public static CriteriaOperator GetLockingCriteria(int? lockValue, XPMemberInfo lockField) {
			// A null lock value becomes a null test on the column rather than an equality with
			// null.
			if(lockValue == null)
				return new NullOperator(lockField.MappingField);
			return new BinaryOperator(lockField.MappingField, lockValue.Value);
		}
		public static CriteriaOperator TranslateCriteria(XPClassInfo classInfo, CriteriaOperator criteria) {
			return new BaseObjectQueryGenerator(classInfo, null).Translate(criteria);
		}
		/// <summary>
		/// The value as the store keeps it: the key of a persistent object, the number of an enum.
		/// </summary>
		public static object ToStorage(XPDictionary dictionary, object value) {
			// Any object the dictionary knows as persistent is replaced by its key, so a criterion
			// comparing a reference member with an object compares key values.
			XPClassInfo ci = dictionary.QueryClassInfo(value);
			if(ci != null)
				return ci.GetId(value);
			if(value is Enum)
				return new EnumsConverter(value.GetType()).ConvertToStorageType(value);
			return value;
		}
		protected CriteriaOperator Translate(CriteriaOperator criteria) {
			return ReferenceEquals(criteria, null) ? null : (CriteriaOperator)criteria.Accept(this);
		}
		protected OperandValue Parameter(XPMemberInfo member, object theObject) {
			object value = member.GetValue(theObject);
			// Converters apply only to non-null values of non-reference members; reference values
			// go to the batch unchanged.
			if(value != null && member.ReferenceType == null && member.Converter != null)
				value = member.Converter.ConvertToStorageType(value);
			return batch.GetParameter(value);
		}
		protected CriteriaOperator KeyCriteria(object theObject) {
			// Matches the key column against the batch's parameter for the object itself.
			return new BinaryOperator(new OperandProperty(classInfo.KeyProperty.MappingField), batch.GetParameter(theObject), BinaryOperatorType.Equal);
		}
		CriteriaOperatorCollection TranslateAll(CriteriaOperatorCollection operands) {
			CriteriaOperatorCollection result = new CriteriaOperatorCollection();
			foreach(CriteriaOperator op in operands)
				result.Add(Translate(op));
			return result;
		}
		object ICriteriaVisitor.Visit(BinaryOperator theOperator) {
			return new BinaryOperator(Translate(theOperator.LeftOperand), Translate(theOperator.RightOperand), theOperator.OperatorType);
		}
		object ICriteriaVisitor.Visit(UnaryOperator theOperator) {
			return new UnaryOperator(theOperator.OperatorType, Translate(theOperator.Operand));
		}
		object ICriteriaVisitor.Visit(InOperator theOperator) {
			return new InOperator(Translate(theOperator.LeftOperand), TranslateAll(theOperator.Operands).ToArray());
		}
		object ICriteriaVisitor.Visit(GroupOperator theOperator) {
			return new GroupOperator(theOperator.OperatorType, TranslateAll(theOperator.Operands));
		}
		object ICriteriaVisitor.Visit(OperandValue theOperand) {
			object value = theOperand.Value;
			object stored = ToStorage(classInfo.Dictionary, value);
			// The original node is kept when the value needs no conversion.
			return ReferenceEquals(stored, value) ? theOperand : new OperandValue(stored);
		}
		object ICriteriaVisitor.Visit(FunctionOperator theOperator) {
			return new FunctionOperator(theOperator.OperatorType, TranslateAll(theOperator.Operands).ToArray());
		}
		object IClientCriteriaVisitor.Visit(OperandProperty theOperand) {
			List<string> columns = new List<string>();
			// The path is resolved member by member, and a non-persistent member anywhere on it
			// throws because it has no column. The mapping fields are joined with dots, which is
			// the form the in-memory store follows through foreign keys.
			foreach(XPMemberInfo mi in new MemberInfoCollection(classInfo, theOperand.PropertyName, true)) {
				if(!mi.IsPersistent)
					throw new InvalidPropertyPathException(Res.GetString("MetaData_IncorrectPath", classInfo.FullName, theOperand.PropertyName));
				columns.Add(mi.MappingField);
			}
			return new OperandProperty(string.Join(".", columns.ToArray()));
		}
		object IClientCriteriaVisitor.Visit(AggregateOperand theOperand) {
			// Aggregates cannot become column criteria here, so any aggregate in the criteria
			// throws.
			throw new NotSupportedException("Aggregates are evaluated in memory only: " + theOperand.ToString());
		}
	}
	public class InsertQueryGenerator : BaseObjectQueryGenerator {
		InsertQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder batch) : base(classInfo, batch) { }
		/// <summary>
		/// One insert of the given members; an identity key is left to the store, which sets the
		/// identity parameter made for the object.
		/// </summary>
		public static List<ModificationStatement> GenerateInsert(XPDictionary dictionary, BatchWideDataHolder batch, object theObject, MemberInfoCollection properties) {
			XPClassInfo ci = dictionary.GetClassInfo(theObject);
			InsertQueryGenerator generator = new InsertQueryGenerator(ci, batch);
			InsertStatement insert = new InsertStatement(ci.TableName);
			foreach(XPMemberInfo mi in properties) {
				// Identity members are left out because the store generates their values.
				if(mi.IsIdentity)
					continue;
				insert.Operands.Add(new OperandProperty(mi.MappingField));
				insert.Parameters.Add(generator.Parameter(mi, theObject));
			}
			// For an identity key the statement carries a batch parameter made for this object;
			// the store writes the generated key into it and returns it in
			// ModificationResult.Identities.
			if(ci.KeyProperty.IsIdentity) {
				insert.IdentityParameter = batch.CreateIdentityParameter(theObject);
				insert.IdentityColumn = ci.KeyProperty.MappingField;
			}
			return new List<ModificationStatement> { insert };
		}
	}
	public class UpdateQueryGenerator : BaseObjectQueryGenerator {
		UpdateQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder batch) : base(classInfo, batch) { }
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, BatchWideDataHolder batch, object theObject, MemberInfoCollection properties) {
			return GenerateUpdate(dictionary, batch, theObject, properties, null, null);
		}
		/// <summary>
		/// An update of the object's row (by key, and by the extra condition). With a locking
		/// criteria the lock value is raised by one and the row must still hold the old value, or
		/// the store fails the batch.
		/// </summary>
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, BatchWideDataHolder batch, object theObject, MemberInfoCollection properties, CriteriaOperator condition, CriteriaOperator lockingCriteria) {
			XPClassInfo ci = dictionary.GetClassInfo(theObject);
			UpdateQueryGenerator generator = new UpdateQueryGenerator(ci, batch);
			UpdateStatement update = new UpdateStatement(ci.TableName);
			foreach(XPMemberInfo mi in properties) {
				// Key members are never written, because the row is found by its key. With
				// locking, the lock field is skipped here and written once below, after it is
				// raised.
				if(mi.IsKey || mi == ci.OptimisticLockField && !ReferenceEquals(lockingCriteria, null))
					continue;
				update.Operands.Add(new OperandProperty(mi.MappingField));
				update.Parameters.Add(generator.Parameter(mi, theObject));
			}
			if(!ReferenceEquals(lockingCriteria, null)) {
				XPMemberInfo lockField = ci.OptimisticLockField;
				// Example: a null lock value becomes 1 and 5 becomes 6; the object holds the new
				// value before the statement runs.
				lockField.SetValue(theObject, ((int?)lockField.GetValue(theObject) ?? 0) + 1);
				update.Operands.Add(new OperandProperty(lockField.MappingField));
				update.Parameters.Add(generator.Parameter(lockField, theObject));
				// Exactly one row must match both the key and the old lock value, or the store
				// throws and the batch is undone.
				update.RecordsAffected = 1;
			}
			// The locking criteria is used as given, not translated, because GetLockingCriteria
			// already builds it on the mapped column.
			update.Condition = CriteriaOperator.And(generator.KeyCriteria(theObject), generator.Translate(condition), lockingCriteria);
			return new List<ModificationStatement> { update };
		}
	}
	public class DeleteQueryGenerator : BaseObjectQueryGenerator {
		DeleteQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder batch) : base(classInfo, batch) { }
		public static List<ModificationStatement> GenerateDelete(XPDictionary dictionary, BatchWideDataHolder batch, object theObject, CriteriaOperator lockingCriteria) {
			XPClassInfo ci = dictionary.GetClassInfo(theObject);
			DeleteStatement delete = new DeleteStatement(ci.TableName);
			delete.Condition = CriteriaOperator.And(new DeleteQueryGenerator(ci, batch).KeyCriteria(theObject), lockingCriteria);
			// Without locking no row count is demanded, so deleting a row that is already gone is
			// not an error.
			if(!ReferenceEquals(lockingCriteria, null))
				delete.RecordsAffected = 1;
			return new List<ModificationStatement> { delete };
		}
	}
}
