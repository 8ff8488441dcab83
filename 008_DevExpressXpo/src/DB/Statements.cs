using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo.DB {
	public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }
	public enum UpdateSchemaResult { SchemaExists, FirstTableNotExists }
	public enum SortingDirection { Ascending, Descending }
	/// <summary>
	/// The store a data layer sends its statements to: tables are created or checked by
	/// UpdateSchema, rows read by select statements and changed by modification statements.
	/// </summary>
	public interface IDataStore {
		AutoCreateOption AutoCreateOption { get; }
		UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables);
		SelectedData SelectData(params SelectStatement[] selects);
		ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
	}
	public class DBColumn {
		public DBColumn() { }
		public DBColumn(string name, bool isKey, Type columnType, int size) {
			Name = name;
			IsKey = isKey;
			ColumnType = columnType;
			Size = size;
		}
		public string Name;
		public bool IsKey;
		public bool IsIdentity;
		public Type ColumnType;
		public int Size;
	}
	public class DBIndex {
		public DBIndex(string column, bool isUnique) {
			Columns.Add(column);
			IsUnique = isUnique;
		}
		public readonly List<string> Columns = new List<string>();
		public bool IsUnique;
	}
	/// <summary>
	/// A column holding the key of a row in another table.
	/// </summary>
	public class DBForeignKey {
		public DBForeignKey(string column, string primaryKeyTable, string primaryKeyColumn) {
			Column = column;
			PrimaryKeyTable = primaryKeyTable;
			PrimaryKeyColumn = primaryKeyColumn;
		}
		public string Column;
		public string PrimaryKeyTable;
		public string PrimaryKeyColumn;
	}
	public class DBTable {
		public DBTable() { }
		public DBTable(string name) {
			Name = name;
		}
		public string Name;
		public readonly List<DBColumn> Columns = new List<DBColumn>();
		public readonly List<DBIndex> Indexes = new List<DBIndex>();
		public readonly List<DBForeignKey> ForeignKeys = new List<DBForeignKey>();
		public string PrimaryKey;
		public DBColumn GetColumn(string name) {
			foreach(DBColumn column in Columns)
				if(string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
					return column;
			return null;
		}
		public void AddColumn(DBColumn column) {
			if(GetColumn(column.Name) == null)
				Columns.Add(column);
		}
	}
	public class SortingColumn {
		public SortingColumn(CriteriaOperator property, SortingDirection direction) {
			Property = property;
			Direction = direction;
		}
		public CriteriaOperator Property;
		public SortingDirection Direction;
	}
	/// <summary>
	/// A statement on one table. Operands are column expressions: a column name, or a path
	/// "Column.OtherColumn" through a foreign key.
	/// </summary>
	public abstract class BaseStatement {
		protected BaseStatement(string tableName) {
			TableName = tableName;
		}
		public string TableName;
		public CriteriaOperator Condition;
		public readonly CriteriaOperatorCollection Operands = new CriteriaOperatorCollection();
	}
	public class SelectStatement : BaseStatement {
		public SelectStatement(string tableName) : base(tableName) { }
		public readonly List<SortingColumn> SortProperties = new List<SortingColumn>();
		public int TopSelectedRecords;
	}
	/// <summary>
	/// Parameters give the values written to the columns named by Operands, in the same order.
	/// With RecordsAffected above zero the store fails the batch unless that many rows match.
	/// </summary>
	public abstract class ModificationStatement : BaseStatement {
		protected ModificationStatement(string tableName) : base(tableName) { }
		public readonly List<OperandValue> Parameters = new List<OperandValue>();
		public int RecordsAffected;
	}
	/// <summary>
	/// With an IdentityParameter the store generates the key of the new row into IdentityColumn and
	/// sets the parameter's value to it.
	/// </summary>
	public class InsertStatement : ModificationStatement {
		public InsertStatement(string tableName) : base(tableName) { }
		public ParameterValue IdentityParameter;
		public string IdentityColumn;
	}
	public class UpdateStatement : ModificationStatement {
		public UpdateStatement(string tableName) : base(tableName) { }
	}
	public class DeleteStatement : ModificationStatement {
		public DeleteStatement(string tableName) : base(tableName) { }
	}
	public class SelectStatementResultRow {
		public SelectStatementResultRow(object[] values) {
			Values = values;
		}
		public readonly object[] Values;
	}
	public class SelectStatementResult {
		public SelectStatementResult(SelectStatementResultRow[] rows) {
			Rows = rows;
		}
		public readonly SelectStatementResultRow[] Rows;
	}
	public class SelectedData {
		public SelectedData(params SelectStatementResult[] resultSet) {
			ResultSet = resultSet;
		}
		public readonly SelectStatementResult[] ResultSet;
	}
	/// <summary>
	/// The identities generated by the batch's inserts, in statement order.
	/// </summary>
	public class ModificationResult {
		public ModificationResult(ParameterValue[] identities) {
			Identities = identities;
		}
		public readonly ParameterValue[] Identities;
	}
}
namespace DevExpress.Xpo.DB.Exceptions {
	public class SchemaCorrectionNeededException : Exception {
		public SchemaCorrectionNeededException(string message) : base(message) { }
	}
	/// <summary>
	/// A changed or deleted row was changed by someone else since it was read (its lock value no
	/// longer matches).
	/// </summary>
	public class LockingException : Exception {
		public LockingException() : base("Cannot persist the object. It was modified or deleted (purged) by another application.") { }
	}
	public class ConstraintViolationException : Exception {
		public ConstraintViolationException(string message) : base(message) { }
	}
}
