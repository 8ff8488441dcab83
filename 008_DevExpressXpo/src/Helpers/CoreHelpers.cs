/*
 * Holds small shared pieces of the ORM. These are an identity-keyed dictionary, a list copy of any
 * ICollection, a null-first value comparison, removal from a session's identity map and a constant
 * criterion that matches nothing. It also holds the table of exception messages with its
 * formatter, the limit on keys per In list, the session state flags and the exception types with
 * their messages. Most of these types hold no state and depend on nothing else here, except that
 * Res formats the messages other classes pass by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers {
	/// <summary>
	/// A dictionary keyed by object identity (reference equality), whatever Equals the keys define.
	/// </summary>
	public class ObjectDictionary<T> : Dictionary<object, T> {
		/// <summary>
		/// Equality is object identity, so two distinct keys that are Equal by their own override
		/// still get separate entries.
		/// </summary>
		sealed class ReferenceComparer : IEqualityComparer<object> {
			/// <summary>
			/// The comparer keeps no state, so every dictionary can share this one instance.
			/// </summary>
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			bool IEqualityComparer<object>.Equals(object x, object y) {
				return ReferenceEquals(x, y);
			}
			int IEqualityComparer<object>.GetHashCode(object obj) {
				// RuntimeHelpers.GetHashCode ignores any GetHashCode override, so it agrees with
				// ReferenceEquals: the same reference always hashes the same, whatever the key's
				// own Equals says.
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
		/// <summary>
		/// Both constructors install the reference comparer; the capacity only presizes the table.
		/// </summary>
		public ObjectDictionary() : base(ReferenceComparer.Instance) { }
		public ObjectDictionary(int capacity) : base(capacity, ReferenceComparer.Instance) { }
	}
	public static class ListHelper {
		public static List<object> FromCollection(ICollection collection) {
			// The list is presized to the collection's Count and keeps the enumeration order.
			List<object> result = new List<object>(collection.Count);
			foreach(object item in collection)
				result.Add(item);
			return result;
		}
	}
	/// <summary>
	/// Orders values with null first; values of different numeric types by value.
	/// </summary>
	public static class DefaultComparer {
		public static int Compare(object a, object b) {
			if(a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			// Only pairs with no null reach the expression evaluator's comparison.
			return DevExpress.Data.Filtering.Helpers.ExpressionEvaluator.CompareValues(a, b);
		}
	}
	public class Purger {
	}
	/// <summary>
	/// Takes objects out of a session's identity map.
	/// </summary>
	public static class SessionIdentityMap {
		public static void UnregisterObject(Session session, object theObject) {
			session.IdentityMap.Remove(theObject);
		}
	}
	public static class ExpandedCriteriaHolder {
		/// <summary>
		/// The constant comparison 1 = 0 is false for every row, so a query filtered by it returns
		/// nothing; one shared instance serves all callers.
		/// </summary>
		public static readonly CriteriaOperator AlwaysFalseCriteria = new BinaryOperator(new OperandValue(1), new OperandValue(0), BinaryOperatorType.Equal);
	}
}
namespace DevExpress.Xpo {
	using DevExpress.Xpo.Helpers;
	using DevExpress.Xpo.Metadata.Helpers;
	/// <summary>
	/// Messages of the ORM's exceptions.
	/// </summary>
	public static class Res {
		/// <summary>
		/// Keys are matched case-sensitively; {0} and {1} in a message take GetString's arguments
		/// in order.
		/// </summary>
		static readonly Dictionary<string, string> strings = new Dictionary<string, string> {
			{ "MetaData_XMLLoadError", "Cannot load the metadata from XML: {0}" },
			{ "MetaData_IncorrectPath", "The '{1}' path of the '{0}' class is incorrect." },
			{ "Metadata_SameTableName", "The '{0}' and '{1}' classes are stored in tables of the same name." },
			{ "Session_WrongConnectionString", "No data store provider fits the connection string '{0}'." },
			{ "Session_DifferentObjectsWithSameKey", "The session holds another object with the same key." },
			{ "Session_CannotChangePropertyWhenSessionIsConnected", "The '{0}' property cannot be changed while the session is connected." },
			{ "Session_CannotReloadPurgedObject", "Cannot reload purged objects: {0}" },
		};
		public static string GetString(string name, params object[] args) {
			string format;
			// An unknown name becomes its own format, so the caller still gets text rather than an
			// exception.
			if(!strings.TryGetValue(name, out format))
				format = name;
			// With no arguments the format is returned as is, so its braces are not parsed;
			// GetString("MetaData_IncorrectPath", "Shop.Order", "Customer.Name") gives "The
			// 'Customer.Name' path of the 'Shop.Order' class is incorrect."
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
	public static class XpoDefault {
		public const int MaxInSize = 256;
		public static Guid NewGuid() {
			return Guid.NewGuid();
		}
		/// <summary>
		/// How many of the remaining keys one In list takes: all of them, up to MaxInSize.
		/// </summary>
		public static int GetTerminalInSize(int size) {
			// Traced for 600 keys: the first list takes 256, the next 256 of the remaining 344,
			// the last 88; a size of 0 gives 0.
			return Math.Min(size, MaxInSize);
		}
	}
	public static class GCRecordField {
		/// <summary>
		/// XPClassInfo adds a member of this name to every PersistentBase class; it holds the
		/// deletion mark.
		/// </summary>
		public const string StaticName = "GCRecord";
	}
	/// <summary>
	/// Base of the Fields classes: gives operands for member paths below the path it was made for.
	/// </summary>
	public class FieldsClassBase {
		readonly string propertyName;
		public FieldsClassBase() { }
		public FieldsClassBase(string propertyName) {
			this.propertyName = propertyName;
		}
		protected string GetNestedName(string name) {
			// With propertyName "Customer", GetNestedName("Name") gives "Customer.Name"; the
			// parameterless constructor leaves propertyName null, so the name passes through
			// unchanged.
			return string.IsNullOrEmpty(propertyName) ? name : propertyName + "." + name;
		}
	}
	public class ObjectChangeEventArgs : EventArgs {
		public ObjectChangeEventArgs(object theObject, string propertyName, ObjectChangeReason reason, object oldValue, object newValue) {
			Object = theObject;
			PropertyName = propertyName;
			Reason = reason;
			OldValue = oldValue;
			NewValue = newValue;
		}
		public object Object { get; private set; }
		public string PropertyName { get; private set; }
		public ObjectChangeReason Reason { get; private set; }
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
	}
	/// <summary>
	/// A persistent object that knows its session.
	/// </summary>
	public interface IXPSimpleObject : IXPClassInfoProvider, ISessionProvider {
	}
	/// <summary>
	/// Marks the ORM's own persistent classes (the type records).
	/// </summary>
	public interface IXPOServiceClass {
	}
	public interface IXPClassInfoAndSessionProvider : IXPClassInfoProvider, ISessionProvider {
	}
	/// <summary>
	/// Each single state has its own bit, so a session can be in several at once; the composites
	/// below are masks of those bits.
	/// </summary>
	[Flags]
	public enum SessionState {
		Empty = 0,
		BeginTransaction = 1 << 0,
		CommitTransactionNonReenterant = 1 << 1,
		RollbackTransaction = 1 << 2,
		LoadingObjectsIntoNestedUow = 1 << 3,
		ReceivingObjectsFromNestedUow = 1 << 4,
		GetObjectsNonReenterant = 1 << 5,
		CancelEdit = 1 << 6,
		CommitChangesToDataLayer = 1 << 7,
		CreateObjectLoadingEnforcer = 1 << 8,
		OptimistickLockFieldsProcessing = 1 << 9,
		ApplyIdentities = 1 << 10,
		SessionObjectsToSaveOrDeleteChanging = 1 << 11,
		LoadingStates = GetObjectsNonReenterant | LoadingObjectsIntoNestedUow,
		SavingStates = CommitTransactionNonReenterant | CommitChangesToDataLayer | ReceivingObjectsFromNestedUow,
		/// <summary>
		/// ProhibitedGeneric covers bits 0 to 7, value 255.
		/// </summary>
		ProhibitedGeneric = BeginTransaction | CommitTransactionNonReenterant | RollbackTransaction | LoadingObjectsIntoNestedUow
			| ReceivingObjectsFromNestedUow | GetObjectsNonReenterant | CancelEdit | CommitChangesToDataLayer,
		/// <summary>
		/// Unlike ProhibitedGeneric, this mask leaves out BeginTransaction and
		/// LoadingObjectsIntoNestedUow and adds ApplyIdentities.
		/// </summary>
		ProhibitedForGetObjects = CommitTransactionNonReenterant | RollbackTransaction | ReceivingObjectsFromNestedUow | GetObjectsNonReenterant
			| CancelEdit | CommitChangesToDataLayer | ApplyIdentities,
		/// <summary>
		/// The mask is 128 | 1024 = 1152.
		/// </summary>
		ProhibitedSessionObjectsToSaveOrDeleteChanging = CommitChangesToDataLayer | ApplyIdentities,
	}
}
namespace DevExpress.Xpo.Exceptions {
	public class CannotLoadInvalidTypeException : Exception {
		/// <summary>
		/// This message is built in place by concatenation, not looked up through Res.
		/// </summary>
		public CannotLoadInvalidTypeException(string typeName) : base("Cannot load the object: type '" + typeName + "' is not found or not persistent.") { }
	}
	public class KeysAutogenerationNonSupportedTypeException : Exception {
		public KeysAutogenerationNonSupportedTypeException(string typeName) : base("The key of '" + typeName + "' cannot be generated: only integer and Guid keys can.") { }
	}
	/// <summary>
	/// Another object with the same key is already in the identity map.
	/// </summary>
	public class ObjectCacheException : Exception {
		/// <summary>
		/// In the message, {1} is the new object, {0} its key and {2} the object already held; the
		/// three values stay available as properties to handlers.
		/// </summary>
		public ObjectCacheException(object id, object theObject, object oldObject)
			: base(string.Format("Cannot add '{1}' with the key '{0}' to the identity map: it holds '{2}' with that key.", id, theObject, oldObject)) {
			Id = id;
			Object = theObject;
			OldObject = oldObject;
		}
		public object Id { get; private set; }
		public object Object { get; private set; }
		public object OldObject { get; private set; }
	}
	public class TypeNotFoundException : Exception {
		public TypeNotFoundException(int typeId) : base("No persistent type is stored with the id " + typeId + ".") { }
	}
}
