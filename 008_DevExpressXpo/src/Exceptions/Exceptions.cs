/*
 * Defines the exceptions XPO raises for dictionary loading, associations, connection strings,
 * session state, purged objects, transaction order and duplicate table names. Six build their
 * message by passing their argument into a localized resource string through Res.GetString, and
 * the other three pass the given text through unchanged. Every class is marked Serializable.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Exceptions {
	[Serializable]
	public class XMLDictionaryException : Exception {
		/// <summary>
		/// The message is inserted into the resource text for XML load errors rather than used as
		/// the whole message.
		/// </summary>
		public XMLDictionaryException(string message)
			: base(Res.GetString("MetaData_XMLLoadError", message)) {
		}
	}

	[Serializable]
	public class AssociationInvalidException : Exception {
		public AssociationInvalidException(string message):base(message) {}
	}

	/// <summary>
	/// The true argument to Obsolete makes any reference to this type a compile error. Because it
	/// derives from AssociationInvalidException, handlers for that base type still cover it.
	/// </summary>
	[Serializable]
	[Obsolete("Use AssociationInvalidException instead", true)]
	public class PropertyTypeMismatchException : AssociationInvalidException {
		public PropertyTypeMismatchException(string message) : base(message) { }
	}

	[Serializable]
	public class CannotFindAppropriateConnectionProviderException : Exception {
		public CannotFindAppropriateConnectionProviderException(string connectionString)
			: base(Res.GetString("Session_WrongConnectionString", connectionString)) {}
	}

	[Serializable]
	public class DifferentObjectsWithSameKeyException : Exception
	{
		/// <summary>
		/// Takes no argument, so the whole message comes from the resource string.
		/// </summary>
		public DifferentObjectsWithSameKeyException() : base(Res.GetString("Session_DifferentObjectsWithSameKey")){}
	}

	[Serializable]
	public class CannotChangePropertyWhenSessionIsConnectedException : Exception
	{
		public CannotChangePropertyWhenSessionIsConnectedException(string propertyName)
			: base(Res.GetString("Session_CannotChangePropertyWhenSessionIsConnected", propertyName)) {}
	}

	[Serializable]
	public class CannotReloadPurgedObjectException : Exception
	{
		public CannotReloadPurgedObjectException(string objects)
			: base(Res.GetString("Session_CannotReloadPurgedObject", objects)) {}
	}

	[Serializable]
	public class TransactionSequenceException : Exception
	{
		public TransactionSequenceException(string explanation) : base(explanation) { }
	}

	[Serializable]
	public class SameTableNameException : Exception
	{
		/// <summary>
		/// Both arguments are dereferenced for FullName, so passing null throws
		/// NullReferenceException instead of this exception.
		/// </summary>
		public SameTableNameException(XPClassInfo firstClass, XPClassInfo secondClass)
			: base(Res.GetString("Metadata_SameTableName", firstClass.FullName, secondClass.FullName)) { }
	}
}
