// Stand-in for the data sets of Elderel.Library2 (see the README): a screen's data set fills its
// tables for a page style, takes the posted XML, checks its constraints and saves its tables.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Right;
using Elderel.Library2.Utility;
using Elderel.Library2.Web;

namespace Elderel.Library2.Data
{
	/// <summary>
	/// The signed-in user: UserID is the user, RoleID the organisation that the user works for.
	/// </summary>
	public class UserInfo
	{
		public string UserID { get; set; }
		public string RoleID { get; set; }
	}

	/// <summary>
	/// Display names of fields. No resource files come with the pages, so a field's name is its
	/// display name.
	/// </summary>
	public class ResourceLookup
	{
		public string GetString(string key) { return key; }
	}

	public class BaseDataSet : DataSet
	{
		string fConnectionStr;
		IDbConnection fConnection;
		UserInfo fInfo;

		public BaseDataSet() { DataSetName = "Elderel"; }

		public string ConnectionStr
		{
			get { return fConnectionStr ?? AppGbl.ConnectionStr; }
			set { fConnectionStr = value; fConnection = null; }
		}

		public IDbConnection DbConnection
		{
			get { return fConnection ?? (fConnection = new SqlConnection(ConnectionStr)); }
		}

		public UserInfo Info
		{
			get { return fInfo ?? (fInfo = SessionGbl.Info); }
			set { fInfo = value; }
		}
	}

	public class ConstraintCollection : List<BaseConstraint>
	{
		readonly XmlDataSet fOwner;
		internal ConstraintCollection(XmlDataSet owner) { fOwner = owner; }
		public new void Add(BaseConstraint constraint)
		{
			constraint.DataSet = fOwner;
			base.Add(constraint);
		}
	}

	/// <summary>
	/// Fields whose codes are shown by name: each field's codes and names go into a table named
	/// after the field (CODE_VALUE, CODE_NAME), looked up by the kind of code.
	/// </summary>
	public class MidSearchFieldCollection
	{
		readonly List<string[]> fItems = new List<string[]>();
		readonly BaseDataSet fOwner;
		internal MidSearchFieldCollection(BaseDataSet owner) { fOwner = owner; }

		public void Add(string tableName, string fieldName, string displayName, string kind)
		{
			fItems.Add(new[] { tableName, fieldName, displayName, kind });
		}

		static string LookupSql(string kind)
		{
			switch (kind)
			{
				case "UR": return "SELECT USER_ID, USER_NAME FROM UR_USERS WHERE USER_ID IN ({0})";
				case "CPCODE": return "SELECT PC_ID, PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE PC_ID IN ({0})";
				case "Prov": return "SELECT PCR_ID, PCR_NAME FROM SYS_PCR WHERE PCR_ID IN ({0})";
				default: return "SELECT ORG_ID, ORG_NAME FROM SYS_ORGANIZATION WHERE ORG_ID IN ({0})";
			}
		}

		public void FillDataSet(DataSet dataSet)
		{
			foreach (string[] item in fItems)
			{
				DataTable source = dataSet.Tables[item[0]];
				if (source == null || !source.Columns.Contains(item[1])) continue;
				var codes = new List<object>();
				var marks = new List<string>();
				foreach (DataRow row in source.Rows)
					if (row.RowState != DataRowState.Deleted && row[item[1]] != DBNull.Value && !codes.Contains(row[item[1]].ToString()))
					{
						marks.Add("@p" + codes.Count);
						codes.Add(row[item[1]].ToString());
					}
				DataTable names = dataSet.Tables[item[1]];
				if (names == null)
					names = dataSet.Tables.Add(item[1]);
				if (!names.Columns.Contains("CODE_VALUE"))
				{
					names.Columns.Add("CODE_VALUE", typeof(string));
					names.Columns.Add("CODE_NAME", typeof(string));
				}
				if (codes.Count == 0) continue;
				var found = new DataSet();
				Db.Fill(fOwner.DbConnection, string.Format(LookupSql(item[3]), string.Join(",", marks.ToArray())), found, "LOOKUP", codes.ToArray());
				foreach (DataRow row in found.Tables[0].Rows)
					if (names.Select("CODE_VALUE = '" + row[0].ToString().Replace("'", "''") + "'").Length == 0)
						names.Rows.Add(row[0].ToString(), row[1].ToString());
			}
		}
	}

	public class XmlDataSet : BaseDataSet
	{
		readonly SQLTableInfo fTableInfo;
		readonly SQLTableInfoCollection fTableInfoCollection = new SQLTableInfoCollection();
		readonly SQLTableInfo fBrowseInfo = new SQLTableInfo();
		readonly MidSearchCollection fMidSearches = new MidSearchCollection();
		readonly ResourceLookup fRcManager = new ResourceLookup();
		readonly ConstraintCollection fConstraints;
		readonly MidSearchFieldCollection fMidSearchFields;

		public XmlDataSet()
		{
			fTableInfo = new SQLTableInfo("*", "", "", this);
			fTableInfoCollection.Add(fTableInfo);
			fConstraints = new ConstraintCollection(this);
			fMidSearchFields = new MidSearchFieldCollection(this);
			SupportData = true;
		}

		#region Properties
		public string TableName { get { return fTableInfo.TableName; } set { fTableInfo.TableName = value; } }
		public string KeyFields { get { return fTableInfo.KeyFields; } set { fTableInfo.KeyFields = value; } }
		public string Fields { get { return fTableInfo.Fields; } set { fTableInfo.Fields = value; } }
		public string DefaultOrder { get; set; }
		public string ResourceFile { get; set; }
		public string ResourceName { get; set; }
		public bool SupportData { get; set; }
		public bool SupportCache { get; set; }
		public bool SupportFunction { get; set; }
		public string FunctionKey { get; set; }
		public SQLTableInfo TableInfo { get { return fTableInfo; } }
		public SQLTableInfo ViewInfo { get; set; }
		public SQLTableInfo BrowseInfo { get { return fBrowseInfo; } }
		public SQLTableInfoCollection TableInfoCollection { get { return fTableInfoCollection; } }
		public ConstraintCollection Constraints { get { return fConstraints; } }
		public MidSearchFieldCollection MidSearchFields { get { return fMidSearchFields; } }
		public MidSearchCollection MidSearches { get { return fMidSearches; } }
		public ResourceLookup RcManager { get { return fRcManager; } }
		public HttpRequest Request { get { return HttpContext.Current.Request; } }
		public NameValueCollection QueryString { get { return Request.QueryString; } }
		public DataSet PostDataSet { get; internal set; }

		public DataSetAttribute CustomAttribute
		{
			get { return (DataSetAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DataSetAttribute), true); }
		}
		#endregion

		#region Hooks
		public virtual string GetXslFile(PageStyle style, bool isIe) { return string.Empty; }

		protected virtual void OnUpdating(UpdatingEventArgs e) { }

		internal void RaiseUpdating(UpdatingEventArgs e) { OnUpdating(e); }

		public virtual string CharOrderFieldName { get { return KeyFields; } }

		public virtual string GetOrderFieldName(int index) { return CharOrderFieldName; }

		protected virtual void SetRightProperties(DataRightEventArgs e) { }

		/// <summary>
		/// A new, empty row in each table that is saved with this data set.
		/// </summary>
		protected virtual void FillInsertTables(bool isPost)
		{
			foreach (SQLTableInfo info in TableInfoCollection.ToArray())
				if (!Tables.Contains(info.TableName) || Tables[info.TableName].Rows.Count == 0)
					info.InsertData(this, DbConnection);
		}

		protected virtual void FillUpdateTables(object key, PageStyle style)
		{
			TableInfo.SetKeyValueAndFill(DbConnection, key, this);
		}

		/// <summary>
		/// Each table that is saved with this data set, loaded by the key of its posted row.
		/// </summary>
		protected virtual void FillUpdateTables(DataSet updateDataSet)
		{
			foreach (SQLTableInfo info in TableInfoCollection.ToArray())
			{
				DataTable posted = updateDataSet.Tables[info.TableName];
				if (posted != null && posted.Rows.Count > 0 && posted.Columns.Contains(info.KeyFields))
					info.SetKeyValueAndFill(DbConnection, posted.Rows[0][info.KeyFields].ToString(), this);
			}
		}

		/// <summary>
		/// One page of the view, ordered; the PageInfo table tells the page and the row count.
		/// sqlCon is empty or a WHERE clause.
		/// </summary>
		protected virtual void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			string sql = string.Format("SELECT {0} FROM {1} {2}", viewInfo.Fields, viewInfo.TableName, sqlCon);
			if (!StringUtil.IsEmpty(order)) sql += " ORDER BY " + order;
			DataTable table = Db.Fill(DbConnection, sql, this, viewInfo.TableName);
			int count = table.Rows.Count;
			for (int i = count - 1; i >= 0; i--)
				if (i < (pageNumber - 1) * pageSize || i >= pageNumber * pageSize)
					table.Rows.RemoveAt(i);
			table.AcceptChanges();
			DataTable pageInfo = DataSetUtil.CreateDataTable("PageInfo", "PageNumber", "PageSize", "RecordCount");
			pageInfo.Rows.Add(pageNumber.ToString(), pageSize.ToString(), count.ToString());
			if (Tables.Contains("PageInfo")) Tables.Remove("PageInfo");
			Tables.Add(pageInfo);
			MidSearchFields.FillDataSet(this);
		}

		public virtual string GetDefaultPage(PageStyle style, bool isPost)
		{
			return "../Library/WebListPage.aspx?Source=" + CustomAttribute.AliasName;
		}

		protected virtual void AddCodeTable(StringCollection codeTables) { }

		protected virtual void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, object key) { }

		/// <summary>
		/// After a post that broke a constraint: the code tables beside the posted rows.
		/// </summary>
		public virtual void SetErrorData(UpdateKind kind) { LoadCodeTables(); }

		protected virtual void CommittingData() { }
		#endregion

		/// <summary>
		/// Saves the tables in one transaction; CommittingData may add tables to the save first.
		/// The transaction is the server's (BEGIN TRANSACTION), so that any command that the
		/// screen's OnUpdating runs on the connection is part of it.
		/// </summary>
		public void CommitData()
		{
			Db.Use(DbConnection, () =>
			{
				Db.Execute(DbConnection, "BEGIN TRANSACTION");
				try
				{
					CommittingData();
					TableInfoCollection.Update(this);
					Db.Execute(DbConnection, "COMMIT TRANSACTION");
				}
				catch
				{
					Db.Execute(DbConnection, "ROLLBACK TRANSACTION");
					throw;
				}
				return 0;
			});
		}

		/// <summary>
		/// Copies the values of the source row into the columns of the same name in the target.
		/// </summary>
		public void CopyRow(DataRow source, DataRow target, int startIndex, UpdateKind kind, PageStyle style)
		{
			DataSetUtil.CopyRowByName(source, target, startIndex, source.Table.Columns.Count - 1);
		}

		#region The page's run
		internal void FillDetail(object key)
		{
			FillRecord(key, PageStyle.Detail);
			LoadCodeTables();
		}

		void FillRecord(object key, PageStyle style)
		{
			FillUpdateTables(key, style);
			if (style == PageStyle.Detail)
				AddDetailListTable(new StringCollection(), new StringCollection(), key);
		}

		void LoadCodeTables()
		{
			var codeTables = new StringCollection();
			AddCodeTable(codeTables);
			foreach (string name in codeTables)
				if (!Tables.Contains(name))
					Db.Fill(DbConnection, "SELECT * FROM " + name, this, name);
		}

		static readonly string[] Reserved = { "Source", "ID", "Order", "PageNumber", "PageSize" };

		/// <summary>
		/// The search fields of the query string as a WHERE clause: a field with its own search
		/// gives that search's condition, any other column of the view a LIKE.
		/// </summary>
		string SearchCondition(SQLTableInfo viewInfo)
		{
			var parts = new List<string>();
			HashSet<string> columns = Db.Columns(DbConnection, viewInfo.TableName);
			foreach (string field in Request.QueryString.AllKeys)
			{
				string value = Request.QueryString[field];
				if (field == null || Array.IndexOf(Reserved, field) >= 0 || StringUtil.IsEmpty(value)) continue;
				IMidSearch search = MidSearches[field];
				if (search != null) parts.Add(search.GetCondition(field, value));
				else if (columns.Contains(field)) parts.Add(string.Format("{0} LIKE '%{1}%'", field, value.Replace("'", "''")));
			}
			return parts.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", parts.ToArray());
		}

		static object ToColumn(string value, Type type)
		{
			if (type == typeof(string)) return value;
			if (value.Trim() == "") return DBNull.Value;
			if (type == typeof(DateTime)) return DateTime.Parse(value);
			if (type == typeof(bool)) return value == "1" || value.ToLower() == "true";
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// The posted texts that do not convert to their column's type: table, field, row, text.
		readonly List<string[]> fUnconverted = new List<string[]>();

		/// <summary>
		/// The posted values into the rows of the tables that are saved, row by row: a posted row
		/// is saved even when none of its values differ.
		/// </summary>
		void MergePosted()
		{
			foreach (SQLTableInfo info in TableInfoCollection.ToArray())
			{
				DataTable table = Tables[info.TableName], posted = PostDataSet.Tables[info.TableName];
				if (table == null || posted == null) continue;
				for (int i = 0; i < Math.Min(table.Rows.Count, posted.Rows.Count); i++)
					foreach (DataColumn column in posted.Columns)
					{
						object value = posted.Rows[i][column];
						if (value == DBNull.Value || !table.Columns.Contains(column.ColumnName)) continue;
						DataColumn target = table.Columns[column.ColumnName];
						try { table.Rows[i][target] = ToColumn(value.ToString(), target.DataType); }
						catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
						{
							fUnconverted.Add(new[] { info.TableName, target.ColumnName, i.ToString(), value.ToString() });
						}
					}
			}
		}

		DataTable ConstraintErrors()
		{
			DataTable errors = DataSetUtil.CreateDataTable("ERROR", "TABLE_NAME", "FIELD_NAME", "ERROR_VALUE", "POSITION");
			foreach (BaseConstraint constraint in Constraints)
			{
				DataTable table = Tables[constraint.TableName];
				if (table == null) continue;
				for (int i = 0; i < table.Rows.Count; i++)
				{
					string[] cell = fUnconverted.Find(c => c[0] == constraint.TableName && string.Equals(c[1], constraint.FieldName, StringComparison.OrdinalIgnoreCase) && c[2] == i.ToString());
					string value = cell != null ? cell[3] : table.Columns.Contains(constraint.FieldName) ? table.Rows[i][constraint.FieldName].ToString() : "";
					if (!constraint.CheckError(value, i))
					{
						BaseErrorObject error = constraint.NewErrorObject(i);
						errors.Rows.Add(error.TableName, error.FieldName, error.DisplayName, error.Position.ToString());
					}
				}
			}
			// A text that does not convert and that no constraint rejects is its field's error.
			foreach (string[] cell in fUnconverted)
				if (errors.Select(string.Format("TABLE_NAME = '{0}' AND FIELD_NAME = '{1}' AND POSITION = '{2}'", cell[0], cell[1], cell[2])).Length == 0)
					errors.Rows.Add(cell[0], cell[1], cell[1], cell[2]);
			return errors;
		}

		/// <summary>
		/// What a generic host page does for this data set: fill it for the page style (or take
		/// the post and save it), then write its XML or send the browser on.
		/// </summary>
		internal void Run(PageStyle style, HttpResponse response)
		{
			string key = Request.QueryString["ID"];
			if (Request.HttpMethod == "POST" && (style == PageStyle.Insert || style == PageStyle.Update))
			{
				PostDataSet = WebBaseXmlPage.ReadPost(Request);
				if (style == PageStyle.Insert) FillInsertTables(true);
				else FillUpdateTables(PostDataSet);
				MergePosted();
				DataTable errors = ConstraintErrors();
				if (errors.Rows.Count > 0)
				{
					SetErrorData(style == PageStyle.Insert ? UpdateKind.Insert : UpdateKind.Update);
					Tables.Add(errors);
					response.Write(DataSetUtil.ToDocument(Tables));
					return;
				}
				CommitData();
				response.Redirect(GetDefaultPage(style, true), false);
				return;
			}
			switch (style)
			{
				case PageStyle.List:
					SQLTableInfo view = ViewInfo ?? TableInfo;
					SetRightProperties(new DataRightEventArgs(view.TableName));
					string order = GetOrderFieldName(WebUtil.GetDefaultInt(Request.QueryString["Order"])) + " " + DefaultOrder;
					int pageNumber = Math.Max(1, WebUtil.GetDefaultInt(Request.QueryString["PageNumber"]));
					int pageSize = WebUtil.GetDefaultInt(Request.QueryString["PageSize"]);
					FillListTables(view, SearchCondition(view), order.Trim(), pageNumber, pageSize > 0 ? pageSize : 20, false);
					break;
				case PageStyle.Insert:
					FillInsertTables(false);
					break;
				case PageStyle.Delete:
					FillUpdateTables(key, style);
					foreach (SQLTableInfo info in TableInfoCollection.ToArray())
						if (Tables.Contains(info.TableName))
							foreach (DataRow row in new List<DataRow>(Tables[info.TableName].Select()))
								row.Delete();
					CommitData();
					response.Redirect(GetDefaultPage(style, true), false);
					return;
				default:
					FillRecord(key, style);
					break;
			}
			LoadCodeTables();
			response.Write(DataSetUtil.ToDocument(Tables));
		}
		#endregion
	}

	/// <summary>
	/// A data set with no table of its own, filled by the page that uses it.
	/// </summary>
	public class EmptyXmlDataSet : XmlDataSet
	{
		public EmptyXmlDataSet()
		{
			TableInfoCollection.Remove(TableInfo);
		}
	}

	/// <summary>
	/// The choices of a drop-down list, filled for a condition (the parent's code and the like).
	/// </summary>
	public class SelectItemsBaseDataSet : EmptyXmlDataSet
	{
		public virtual void SetData(string condition) { }
	}
}
