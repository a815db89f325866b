// Stand-in for Elderel.Library2.Data (see the README): the table access, the enums, attributes,
// searches, constraints and the id allocator that the repair-service pages call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Elderel.Library2.Data
{
	public enum PageStyle
	{
		None = 0, Insert = 1, New = 1, Update = 2, Delete = 3, Detail = 4, ViewDetail = 4, View = 4, List = 5, Entry = 6, ExportPage = 7
	}

	public enum UpdateKind { Insert = 1, New = 1, Update = 2, Delete = 3, Ignore = 4 }

	[Flags]
	public enum AdapterCommand
	{
		Select = 1, Insert = 2, INSERT = 2, PostNew = 2, Update = 4, UPDATE = 4, Delete = 8, DELETE = 8
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DataSetAttribute : Attribute
	{
		public DataSetAttribute(string aliasName) { AliasName = aliasName; }
		public string AliasName { get; set; }
		public string Description { get; set; }
		public string Author { get; set; }
		public string CreateDate { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class WebPageAttribute : DataSetAttribute
	{
		public WebPageAttribute(string aliasName) : base(aliasName) { }
	}

	public class UpdatingEventArgs : EventArgs
	{
		public UpdatingEventArgs(string tableName, DataRow row, UpdateKind status) { TableName = tableName; Row = row; Status = status; }
		public string TableName { get; private set; }
		public DataRow Row { get; private set; }
		public UpdateKind Status { get; private set; }
	}

	public interface IMidSearch
	{
		string GetCondition(string fieldName, string fieldValue);
	}

	public class MidSearchCollection
	{
		readonly Dictionary<string, IMidSearch> fItems = new Dictionary<string, IMidSearch>();
		public void Add(string fieldName, IMidSearch search) { fItems[fieldName] = search; }
		public IMidSearch this[string fieldName]
		{
			get { IMidSearch search; return fieldName != null && fItems.TryGetValue(fieldName, out search) ? search : null; }
		}
	}

	/// <summary>
	/// A date field searched by a span "from~to" (either end may be empty).
	/// </summary>
	public class DateSpanSearch : IMidSearch
	{
		public static void Add(MidSearchCollection searches, string fieldName) { searches.Add(fieldName, new DateSpanSearch()); }

		public string GetCondition(string fieldName, string fieldValue)
		{
			string[] span = fieldValue.Split('~');
			var parts = new List<string>();
			if (span[0].Trim() != "") parts.Add(string.Format("{0} >= '{1:yyyy-MM-dd}'", fieldName, DateTime.Parse(span[0])));
			if (span.Length > 1 && span[1].Trim() != "") parts.Add(string.Format("{0} < '{1:yyyy-MM-dd}'", fieldName, DateTime.Parse(span[1]).AddDays(1)));
			return parts.Count == 0 ? "1=1" : string.Join(" AND ", parts.ToArray());
		}
	}

	public class BaseErrorObject
	{
		public BaseErrorObject(string tableName, string fieldName, string displayName, int position)
		{
			TableName = tableName; FieldName = fieldName; DisplayName = displayName; Position = position;
		}
		public string TableName { get; private set; }
		public string FieldName { get; private set; }
		public string DisplayName { get; private set; }
		public int Position { get; private set; }
	}

	public class BaseConstraint
	{
		public BaseConstraint(string tableName, string fieldName, string displayName)
		{
			TableName = tableName; FieldName = fieldName; DisplayName = displayName;
		}
		public string TableName { get; private set; }
		public string FieldName { get; private set; }
		public string DisplayName { get; private set; }
		public XmlDataSet DataSet { get; internal set; }
		/// <summary>True when the value passes.</summary>
		public virtual bool CheckError(string value, int position) { return true; }
		public virtual BaseErrorObject NewErrorObject(int position) { return new BaseErrorObject(TableName, FieldName, DisplayName, position); }
		public virtual string GetJavaScript() { return string.Empty; }
	}

	public class NotEmptyConstraint : BaseConstraint
	{
		public NotEmptyConstraint(string tableName, string fieldName, string displayName) : base(tableName, fieldName, displayName) { }
		public override bool CheckError(string value, int position) { return value != null && value.Trim() != ""; }
		public override BaseErrorObject NewErrorObject(int position) { return new BaseErrorObject(TableName, FieldName, DisplayName + "不能为空", position); }
	}

	public class DoubleRangeConstraint : BaseConstraint
	{
		readonly double fMin, fMax;
		public DoubleRangeConstraint(string tableName, string fieldName, string displayName, double min, double max) : base(tableName, fieldName, displayName) { fMin = min; fMax = max; }
		public override bool CheckError(string value, int position)
		{
			double number;
			return string.IsNullOrEmpty(value) || double.TryParse(value, out number) && number >= fMin && number <= fMax;
		}
		public override BaseErrorObject NewErrorObject(int position) { return new BaseErrorObject(TableName, FieldName, DisplayName + "超出范围", position); }
	}

	public class StringLengthConstraint : BaseConstraint
	{
		readonly int fMax;
		public StringLengthConstraint(string tableName, string fieldName, string displayName, int max) : base(tableName, fieldName, displayName) { fMax = max; }
		public override bool CheckError(string value, int position) { return value == null || value.Length <= fMax; }
		public override BaseErrorObject NewErrorObject(int position) { return new BaseErrorObject(TableName, FieldName, DisplayName + "太长", position); }
	}

	/// <summary>
	/// The id allocator: the next number of a key, kept in SYS_UNI_ID.
	/// </summary>
	public static class UniIdProc
	{
		public static string Execute(IDbConnection connection, string key)
		{
			return Db.Use(connection, () =>
			{
				if (Db.Execute(connection, "UPDATE SYS_UNI_ID SET UI_VALUE = UI_VALUE + 1 WHERE UI_KEY = @p0", key) == 0)
					Db.Execute(connection, "INSERT INTO SYS_UNI_ID (UI_KEY, UI_VALUE) VALUES (@p0, 1)", key);
				return Db.Scalar(connection, "SELECT UI_VALUE FROM SYS_UNI_ID WHERE UI_KEY = @p0", key).ToString();
			});
		}
	}

	/// <summary>
	/// Commands on a connection, in the transaction that the connection has open.
	/// </summary>
	static class Db
	{
		static readonly ConditionalWeakTable<IDbConnection, IDbTransaction> Transactions = new ConditionalWeakTable<IDbConnection, IDbTransaction>();
		static readonly Dictionary<string, HashSet<string>> ColumnsOf = new Dictionary<string, HashSet<string>>();

		public static void Enlist(IDbTransaction transaction)
		{
			Transactions.Remove(transaction.Connection);
			Transactions.Add(transaction.Connection, transaction);
		}

		public static T Use<T>(IDbConnection connection, Func<T> work)
		{
			bool open = connection.State != ConnectionState.Open;
			if (open) connection.Open();
			try { return work(); }
			finally { if (open) connection.Close(); }
		}

		static IDbCommand Command(IDbConnection connection, string sql, object[] values)
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			IDbTransaction transaction;
			if (Transactions.TryGetValue(connection, out transaction) && transaction.Connection != null)
				command.Transaction = transaction;
			for (int i = 0; i < values.Length; i++)
				command.Parameters.Add(new SqlParameter("@p" + i, values[i] ?? DBNull.Value));
			return command;
		}

		public static int Execute(IDbConnection connection, string sql, params object[] values)
		{
			return Use(connection, () => Command(connection, sql, values).ExecuteNonQuery());
		}

		public static object Scalar(IDbConnection connection, string sql, params object[] values)
		{
			return Use(connection, () => Command(connection, sql, values).ExecuteScalar() ?? DBNull.Value);
		}

		/// <summary>
		/// The result of the query as the table named tableName of the data set, in place of any
		/// table of that name.
		/// </summary>
		public static DataTable Fill(IDbConnection connection, string sql, DataSet dataSet, string tableName, params object[] values)
		{
			var table = new DataTable(tableName);
			Use(connection, () => new SqlDataAdapter((SqlCommand)Command(connection, sql, values)).Fill(table));
			if (dataSet.Tables.Contains(tableName)) dataSet.Tables.Remove(tableName);
			dataSet.Tables.Add(table);
			return table;
		}

		public static HashSet<string> Columns(IDbConnection connection, string tableName)
		{
			string key = connection.ConnectionString + "|" + tableName;
			lock (ColumnsOf)
			{
				HashSet<string> columns;
				if (!ColumnsOf.TryGetValue(key, out columns))
				{
					var table = Fill(connection, "SELECT * FROM " + tableName + " WHERE 1=0", new DataSet(), tableName);
					columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (DataColumn column in table.Columns) columns.Add(column.ColumnName);
					ColumnsOf[key] = columns;
				}
				return columns;
			}
		}
	}

	public class SQLTableInfo
	{
		AdapterCommand? fCommands;

		public SQLTableInfo() : this("*", "", "", null) { }

		public SQLTableInfo(string fields, string keyFields, string tableName, DataSet resolveDataSet)
		{
			Fields = fields; KeyFields = keyFields; TableName = tableName; ResolveDataSet = resolveDataSet;
		}

		public string Fields { get; set; }
		public string KeyFields { get; set; }
		public string TableName { get; set; }
		public DataSet ResolveDataSet { get; set; }

		public void ChangeSql(string sql, string tableName, IDbConnection connection, DataSet dataSet)
		{
			Db.Fill(connection, sql, dataSet, tableName);
		}

		public DataRow SetKeyValueAndFill(IDbConnection connection, object key, DataSet dataSet)
		{
			var table = Db.Fill(connection, string.Format("SELECT {0} FROM {1} WHERE {2} = @p0", Fields, TableName, KeyFields), dataSet, TableName, key);
			return table.Rows.Count > 0 ? table.Rows[0] : null;
		}

		public DataRow InsertData(IDbConnection connection) { return InsertData(ResolveDataSet, connection); }

		public DataRow InsertData(DataSet dataSet, IDbConnection connection)
		{
			FillData(dataSet, connection, "WHERE 1=0");
			DataTable table = dataSet.Tables[TableName];
			DataRow row = table.NewRow();
			table.Rows.Add(row);
			return row;
		}

		public void FillData(IDbConnection connection, string where) { FillData(ResolveDataSet, connection, where); }

		public void FillData(DataSet dataSet, IDbConnection connection, string where)
		{
			Db.Fill(connection, string.Format("SELECT {0} FROM {1} {2}", Fields, TableName, where), dataSet, TableName);
		}

		/// <summary>
		/// Which changes the next save writes; until it is called, all of them.
		/// </summary>
		public void SetCommands(AdapterCommand commands, IDbConnection connection) { fCommands = commands; }

		bool Allows(AdapterCommand command) { return fCommands == null || (fCommands.Value & command) != 0; }

		/// <summary>
		/// Writes the added, changed and deleted rows of this table of the data set. The data set
		/// that resolves this table sees each added or changed row first (OnUpdating).
		/// </summary>
		internal void Update(DataSet dataSet, IDbConnection connection)
		{
			DataTable table = dataSet.Tables[TableName];
			if (table == null) return;
			HashSet<string> columns = Db.Columns(connection, TableName);
			string[] keys = KeyFields.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var owner = ResolveDataSet as XmlDataSet;
			foreach (DataRow row in new ArrayList(table.Rows))
			{
				var values = new List<object>();
				var names = new List<string>();
				string sql;
				switch (row.RowState)
				{
					case DataRowState.Added:
						if (!Allows(AdapterCommand.Insert)) continue;
						if (owner != null) owner.RaiseUpdating(new UpdatingEventArgs(TableName, row, UpdateKind.Insert));
						foreach (DataColumn column in table.Columns)
							if (columns.Contains(column.ColumnName) && row[column] != DBNull.Value)
							{
								names.Add(column.ColumnName);
								values.Add(row[column]);
							}
						var marks = new List<string>();
						for (int i = 0; i < names.Count; i++) marks.Add("@p" + i);
						sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName, string.Join(",", names.ToArray()), string.Join(",", marks.ToArray()));
						break;
					case DataRowState.Modified:
						if (!Allows(AdapterCommand.Update)) continue;
						if (owner != null) owner.RaiseUpdating(new UpdatingEventArgs(TableName, row, UpdateKind.Update));
						foreach (DataColumn column in table.Columns)
							if (columns.Contains(column.ColumnName) && Array.IndexOf(keys, column.ColumnName) < 0)
							{
								names.Add(column.ColumnName + " = @p" + values.Count);
								values.Add(row[column]);
							}
						sql = string.Format("UPDATE {0} SET {1} WHERE {2}", TableName, string.Join(",", names.ToArray()), KeyCondition(row, keys, values));
						break;
					case DataRowState.Deleted:
						if (!Allows(AdapterCommand.Delete)) continue;
						sql = string.Format("DELETE FROM {0} WHERE {1}", TableName, KeyCondition(row, keys, values));
						break;
					default:
						continue;
				}
				if (Db.Execute(connection, sql, values.ToArray()) == 0 && row.RowState != DataRowState.Added)
					throw new DBConcurrencyException("数据并发冲突：" + TableName + " 的这一行已被他人修改或删除");
			}
			table.AcceptChanges();
		}

		static string KeyCondition(DataRow row, string[] keys, List<object> values)
		{
			var parts = new List<string>();
			foreach (string key in keys)
			{
				parts.Add(key + " = @p" + values.Count);
				values.Add(row[key, DataRowVersion.Original]);
			}
			return string.Join(" AND ", parts.ToArray());
		}
	}

	public class SQLTableInfoCollection : List<SQLTableInfo>
	{
		IDbTransaction fTransaction;

		public SQLTableInfo Add(string tableName, string keyFields, string fields)
		{
			var info = new SQLTableInfo(fields, keyFields, tableName, null);
			Add(info);
			return info;
		}

		public new void Remove(SQLTableInfo info) { base.Remove(info); }

		public void SetTransaction(IDbTransaction transaction)
		{
			fTransaction = transaction;
			Db.Enlist(transaction);
		}

		/// <summary>
		/// Saves each table in the order the collection holds them, in the transaction set last.
		/// </summary>
		public void Update(DataSet dataSet)
		{
			IDbConnection connection = fTransaction != null && fTransaction.Connection != null ? fTransaction.Connection : ((BaseDataSet)dataSet).DbConnection;
			foreach (SQLTableInfo info in ToArray())
				info.Update(dataSet, connection);
		}
	}
}
