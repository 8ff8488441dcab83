/*
 * Keeps named tables of rows as object arrays and serves a data layer's schema, select and
 * modification requests against them, each under a lock on the store. Selects filter rows with an
 * expression evaluator, sort them, cut them to the top count and then evaluate the output columns.
 * Dotted column paths are followed to other tables through foreign keys by the row descriptor. A
 * modification batch copies each touched table's rows before the first statement on it and puts
 * the copies back if any statement throws, so a batch applies whole or not at all. Inserts may
 * take a generated identity, and inserts and updates are checked against the key and the unique
 * indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.Xpo.DB {
	/// <summary>
	/// A data store that keeps its tables and rows in memory. A batch of modifications is applied
	/// as one transaction: when a statement fails, the rows are restored as they were.
	/// </summary>
	public class InMemoryDataStore : IDataStore {
		/// <summary>
		/// Table names are matched case-insensitively, as column names are in GetColumnIndex.
		/// </summary>
		readonly Dictionary<string, InMemoryTable> tables = new Dictionary<string, InMemoryTable>(StringComparer.OrdinalIgnoreCase);
		readonly AutoCreateOption autoCreateOption;
		/// <summary>
		/// One counter serves all tables, so generated keys never repeat across tables; a failed
		/// batch restores rows but does not rewind the counter.
		/// </summary>
		int nextIdentity = 1;
		public InMemoryDataStore() : this(AutoCreateOption.DatabaseAndSchema) { }
		public InMemoryDataStore(AutoCreateOption autoCreateOption) {
			this.autoCreateOption = autoCreateOption;
		}
		public AutoCreateOption AutoCreateOption { get { return autoCreateOption; } }
		internal InMemoryTable GetTable(string name) {
			InMemoryTable table;
			if(!tables.TryGetValue(name, out table))
				throw new SchemaCorrectionNeededException("Table '" + name + "' does not exist");
			return table;
		}
		public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] schema) {
			lock(this) {
				for(int i = 0; i < schema.Length; i++) {
					InMemoryTable table;
					// An existing table only gains its missing columns and never loses any;
					// SchemaOnly and DatabaseAndSchema allow adding them.
					if(tables.TryGetValue(schema[i].Name, out table)) {
						foreach(DBColumn column in schema[i].Columns)
							if(table.Schema.GetColumn(column.Name) == null) {
								if(autoCreateOption == AutoCreateOption.None || autoCreateOption == AutoCreateOption.SchemaAlreadyExists)
									throw new SchemaCorrectionNeededException("Column '" + column.Name + "' of table '" + schema[i].Name + "' does not exist");
								table.AddColumn(column);
							}
						continue;
					}
					// Only index 0 is checked, and nothing has been created before it, so this
					// return leaves the store unchanged.
					if(i == 0 && dontCreateIfFirstTableNotExist)
						return UpdateSchemaResult.FirstTableNotExists;
					if(autoCreateOption == AutoCreateOption.None || autoCreateOption == AutoCreateOption.SchemaAlreadyExists)
						throw new SchemaCorrectionNeededException("Table '" + schema[i].Name + "' does not exist");
					tables.Add(schema[i].Name, new InMemoryTable(schema[i]));
				}
				return UpdateSchemaResult.SchemaExists;
			}
		}
		public SelectedData SelectData(params SelectStatement[] selects) {
			lock(this) {
				SelectStatementResult[] results = new SelectStatementResult[selects.Length];
				for(int i = 0; i < selects.Length; i++)
					results[i] = Select(selects[i]);
				return new SelectedData(results);
			}
		}
		SelectStatementResult Select(SelectStatement select) {
			InMemoryTable table = GetTable(select.TableName);
			InMemoryRowDescriptor descriptor = new InMemoryRowDescriptor(this);
			// Rows are filtered before sorting and before the top cut, so the cut keeps the first
			// matches in sort order.
			List<InMemoryRow> rows = Find(table, select.Condition);
			if(select.SortProperties.Count > 0) {
				ExpressionEvaluator[] keys = new ExpressionEvaluator[select.SortProperties.Count];
				for(int k = 0; k < keys.Length; k++)
					keys[k] = new ExpressionEvaluator(descriptor, select.SortProperties[k].Property);
				InMemoryRow[] sorted = rows.ToArray();
				object[][] values = new object[sorted.Length][];
				// Each sort key is evaluated once per row up front rather than on every
				// comparison.
				for(int r = 0; r < sorted.Length; r++) {
					values[r] = new object[keys.Length];
					for(int k = 0; k < keys.Length; k++)
						values[r][k] = keys[k].Evaluate(sorted[r]);
				}
				int[] order = new int[sorted.Length];
				for(int r = 0; r < order.Length; r++)
					order[r] = r;
				// A stable order: equal rows keep their insertion order.
				Array.Sort(order, (a, b) => {
					for(int k = 0; k < keys.Length; k++) {
						// Example: the values null, 3 and 1 sort ascending as null, 1, 3;
						// descending negates each result, giving 3, 1, null.
						int c = CompareNullsFirst(values[a][k], values[b][k]);
						if(c != 0)
							return select.SortProperties[k].Direction == SortingDirection.Ascending ? c : -c;
					}
					return a.CompareTo(b);
				});
				rows.Clear();
				foreach(int r in order)
					rows.Add(sorted[r]);
			}
			// Zero or less means no limit. Example: top 2 over 5 matching rows removes the 3 rows
			// starting at index 2.
			if(select.TopSelectedRecords > 0 && rows.Count > select.TopSelectedRecords)
				rows.RemoveRange(select.TopSelectedRecords, rows.Count - select.TopSelectedRecords);
			// Output columns are evaluated only for the rows that survive the cut.
			ExpressionEvaluator[] columns = new ExpressionEvaluator[select.Operands.Count];
			for(int c = 0; c < columns.Length; c++)
				columns[c] = new ExpressionEvaluator(descriptor, select.Operands[c]);
			SelectStatementResultRow[] result = new SelectStatementResultRow[rows.Count];
			for(int r = 0; r < rows.Count; r++) {
				object[] values = new object[columns.Length];
				for(int c = 0; c < columns.Length; c++)
					values[c] = columns[c].Evaluate(rows[r]);
				result[r] = new SelectStatementResultRow(values);
			}
			return new SelectStatementResult(result);
		}
		static int CompareNullsFirst(object a, object b) {
			// Null sorts before any value and equals another null; two non-null values are
			// compared by the evaluator.
			if(a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			return ExpressionEvaluator.CompareValues(a, b);
		}
		List<InMemoryRow> Find(InMemoryTable table, CriteriaOperator condition) {
			ExpressionEvaluator evaluator = new ExpressionEvaluator(new InMemoryRowDescriptor(this), condition);
			List<InMemoryRow> result = new List<InMemoryRow>();
			// Each wrapper shares the table's value array, so writing through row.Values changes
			// the stored row itself.
			foreach(object[] values in table.Rows) {
				InMemoryRow row = new InMemoryRow(table, values);
				if(evaluator.Fit(row))
					result.Add(row);
			}
			return result;
		}
		public ModificationResult ModifyData(params ModificationStatement[] dmlStatements) {
			lock(this) {
				// One snapshot per table, taken before the first statement on that table, so a
				// rollback returns to the state before the batch rather than before the failing
				// statement.
				Dictionary<InMemoryTable, List<object[]>> saved = new Dictionary<InMemoryTable, List<object[]>>();
				List<ParameterValue> identities = new List<ParameterValue>();
				try {
					foreach(ModificationStatement statement in dmlStatements) {
						InMemoryTable table = GetTable(statement.TableName);
						if(!saved.ContainsKey(table))
							saved.Add(table, table.CopyRows());
						if(statement is InsertStatement)
							Insert(table, (InsertStatement)statement, identities);
						else {
							List<InMemoryRow> rows = Find(table, statement.Condition);
							// This count is checked before any row is touched. Example: a locking
							// update expects 1 row; when the lock value has changed, 0 rows match
							// and the whole batch is rolled back.
							if(statement.RecordsAffected > 0 && rows.Count != statement.RecordsAffected)
								throw new LockingException();
							foreach(InMemoryRow row in rows) {
								if(statement is DeleteStatement)
									table.Rows.Remove(row.Values);
								else {
									object[] before = (object[])row.Values.Clone();
									SetValues(table, row.Values, statement);
									// The check runs after the write, so a clash is found against
									// the new values, and the exception leads to the rollback
									// below.
									table.CheckUnique(row.Values, before);
								}
							}
						}
					}
				} catch {
					// Replacing Rows with the saved lists undoes updated, deleted and inserted
					// rows alike.
					foreach(KeyValuePair<InMemoryTable, List<object[]>> pair in saved)
						pair.Key.Rows = pair.Value;
					throw;
				}
				// The identity parameters of the batch's inserts, in statement order.
				return new ModificationResult(identities.ToArray());
			}
		}
		static void SetValues(InMemoryTable table, object[] values, ModificationStatement statement) {
			for(int i = 0; i < statement.Operands.Count; i++)
				values[table.GetColumnIndex(((OperandProperty)statement.Operands[i]).PropertyName)] = statement.Parameters[i].Value;
		}
		void Insert(InMemoryTable table, InsertStatement statement, List<ParameterValue> identities) {
			object[] values = new object[table.Schema.Columns.Count];
			SetValues(table, values, statement);
			// Example: with the counter at 7 and an Int32 key column, the row gets 7, the
			// parameter's value becomes 7 and the counter moves to 8.
			if(!ReferenceEquals(statement.IdentityParameter, null)) {
				int index = table.GetColumnIndex(statement.IdentityColumn);
				// The counter is converted to the column's type, so an Int64 key column gets a
				// long rather than a boxed int.
				object identity = Convert.ChangeType(nextIdentity++, table.Schema.Columns[index].ColumnType);
				values[index] = identity;
				statement.IdentityParameter.Value = identity;
				identities.Add(statement.IdentityParameter);
			}
			// The check runs before the row is added, so the new row is compared with every
			// existing row and a duplicate is never stored.
			table.CheckUnique(values, null);
			table.Rows.Add(values);
		}
	}
}
namespace DevExpress.Xpo.DB.Helpers {
	internal class InMemoryTable {
		public readonly DBTable Schema;
		public List<object[]> Rows = new List<object[]>();
		public InMemoryTable(DBTable schema) {
			// The schema is rebuilt with new lists, so columns added later by AddColumn do not
			// change the DBTable passed in; the column, index and key objects themselves are
			// shared.
			Schema = new DBTable(schema.Name);
			Schema.PrimaryKey = schema.PrimaryKey;
			Schema.ForeignKeys.AddRange(schema.ForeignKeys);
			Schema.Indexes.AddRange(schema.Indexes);
			foreach(DBColumn column in schema.Columns)
				Schema.Columns.Add(column);
		}
		public void AddColumn(DBColumn column) {
			Schema.Columns.Add(column);
			// Existing rows are widened to the new column count, and the new column reads as null
			// in them.
			for(int i = 0; i < Rows.Count; i++) {
				object[] values = Rows[i];
				Array.Resize(ref values, Schema.Columns.Count);
				Rows[i] = values;
			}
		}
		public int GetColumnIndex(string name) {
			for(int i = 0; i < Schema.Columns.Count; i++)
				if(string.Equals(Schema.Columns[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			// A result of -1 means the column is absent; GetPropertyValue checks for it.
			return -1;
		}
		public List<object[]> CopyRows() {
			List<object[]> copy = new List<object[]>(Rows.Count);
			foreach(object[] values in Rows)
				copy.Add((object[])values.Clone());
			return copy;
		}
		public object[] FindByKey(object key) {
			// A linear scan that compares the key column with object.Equals; it returns the first
			// match, or null when none matches.
			int index = GetColumnIndex(Schema.PrimaryKey);
			foreach(object[] values in Rows)
				if(object.Equals(values[index], key))
					return values;
			return null;
		}
		/// <summary>
		/// The key and each unique index must not repeat the values of another row.
		/// </summary>
		public void CheckUnique(object[] values, object[] before) {
			// Each entry is a set of columns that together must be unique: first the key as one
			// column, then each unique index.
			List<List<string>> unique = new List<List<string>>();
			if(Schema.PrimaryKey != null)
				unique.Add(new List<string> { Schema.PrimaryKey });
			foreach(DBIndex index in Schema.Indexes)
				if(index.IsUnique)
					unique.Add(index.Columns);
			foreach(List<string> columns in unique) {
				foreach(object[] other in Rows) {
					// During an update the row itself is in Rows, so it is skipped by reference.
					if(ReferenceEquals(other, values))
						continue;
					bool same = true;
					foreach(string column in columns) {
						int i = GetColumnIndex(column);
						// A null in any column makes the rows differ, so several rows may hold
						// null in a unique column. Example: with a unique index on A and B, rows
						// (1, 2) and (1, 3) do not clash, but (1, 2) and (1, 2) do.
						same &= values[i] != null && object.Equals(values[i], other[i]);
					}
					if(same)
						throw new ConstraintViolationException("Duplicate value of '" + string.Join(", ", columns.ToArray()) + "' in table '" + Schema.Name + "'");
				}
			}
		}
	}
	internal class InMemoryRow {
		public readonly InMemoryTable Table;
		public readonly object[] Values;
		public InMemoryRow(InMemoryTable table, object[] values) {
			Table = table;
			Values = values;
		}
	}
	/// <summary>
	/// Reads a column of a row; "Column.Other" follows the column's foreign key to the referenced
	/// row of the other table.
	/// </summary>
	internal class InMemoryRowDescriptor : EvaluatorContextDescriptor {
		readonly InMemoryDataStore store;
		public InMemoryRowDescriptor(InMemoryDataStore store) {
			this.store = store;
		}
		public override object GetPropertyValue(object source, string propertyPath) {
			InMemoryRow row = (InMemoryRow)source;
			string[] path = propertyPath.Split('.');
			// Each step reads one path part. The loop ends by returning at the last part, at a
			// null link or at a missing referenced row.
			for(int i = 0; ; i++) {
				int index = row.Table.GetColumnIndex(path[i]);
				if(index < 0)
					throw new SchemaCorrectionNeededException("Column '" + path[i] + "' of table '" + row.Table.Schema.Name + "' does not exist");
				object value = row.Values[index];
				if(i == path.Length - 1 || value == null)
					return value;
				// The foreign key is found by the column just read, which holds the referenced
				// row's key. Example: for 'Owner.Name' the code reads Owner, goes to its foreign
				// key's table, finds the row with that key, then reads Name there.
				DBForeignKey fk = row.Table.Schema.ForeignKeys.Find(f => string.Equals(f.Column, path[i], StringComparison.OrdinalIgnoreCase));
				if(fk == null)
					throw new SchemaCorrectionNeededException("Column '" + path[i] + "' of table '" + row.Table.Schema.Name + "' references no table");
				InMemoryTable target = store.GetTable(fk.PrimaryKeyTable);
				object[] values = target.FindByKey(value);
				// A key with no matching row reads as null, like a null link.
				if(values == null)
					return null;
				row = new InMemoryRow(target, values);
			}
		}
		public override IEnumerable GetCollectionContexts(object source, string collectionName) {
			throw new NotSupportedException("Aggregates over collections are not supported by the in-memory data store");
		}
	}
}
