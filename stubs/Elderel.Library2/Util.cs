// Stand-in for Elderel.Library2's helpers (see the README): SQL and XML utilities, the error
// page exception and the data-right arguments that the repair-service pages call.
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace Elderel.Library2.Utility
{
	public static class DataSetUtil
	{
		/// <summary>
		/// The first value of the query's result, DBNull when it gives none; runs any statement.
		/// </summary>
		public static object ExecuteScalar(string sql, IDbConnection connection)
		{
			return Data.Db.Scalar(connection, sql);
		}

		/// <summary>
		/// Each row of each table as an element named after its table, holding one element per
		/// column that has a value.
		/// </summary>
		public static string DataTablesToXml(DataTableCollection tables)
		{
			var text = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
			{
				foreach (DataTable table in tables)
					foreach (DataRow row in table.Rows)
					{
						if (row.RowState == DataRowState.Deleted) continue;
						writer.WriteStartElement(XmlConvert.EncodeLocalName(table.TableName));
						foreach (DataColumn column in table.Columns)
						{
							object value = row[column];
							if (value == DBNull.Value) continue;
							writer.WriteElementString(XmlConvert.EncodeLocalName(column.ColumnName),
								value is DateTime ? ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
						}
						writer.WriteEndElement();
					}
			}
			return text.ToString();
		}

		internal static string ToDocument(DataTableCollection tables)
		{
			return "<?xml version='1.0' encoding='UTF-8'?><Elderel>" + DataTablesToXml(tables) + "</Elderel>";
		}

		/// <summary>
		/// The field's values of all rows, each quoted and the quotes in it doubled, joined by the
		/// separator; two quotes when there are none.
		/// </summary>
		public static string CopyFieldToString(DataTable table, string field, char separator, char quote)
		{
			var text = new StringBuilder();
			foreach (DataRow row in table.Rows)
			{
				if (text.Length > 0) text.Append(separator);
				text.Append(quote).Append(row[field].ToString().Replace(quote.ToString(), new string(quote, 2))).Append(quote);
			}
			return text.Length > 0 ? text.ToString() : new string(quote, 2);
		}

		public static void CopyRowByName(DataRow source, DataRow target, int fromIndex, int toIndex)
		{
			for (int i = fromIndex; i <= toIndex; i++)
			{
				string name = source.Table.Columns[i].ColumnName;
				if (target.Table.Columns.Contains(name)) target[name] = source[i];
			}
		}

		public static DataTable CreateDataTable(string tableName, params string[] columns)
		{
			var table = new DataTable(tableName);
			foreach (string column in columns) table.Columns.Add(column, typeof(string));
			return table;
		}
	}

	public static class StringUtil
	{
		/// <summary>
		/// Adds the condition to a WHERE clause, or makes one.
		/// </summary>
		public static string GetSqlCon(string sqlCon, string condition)
		{
			return IsEmpty(sqlCon) ? " WHERE " + condition : sqlCon + " AND " + condition;
		}

		public static bool IsEmpty(string value) { return value == null || value.Trim().Length == 0; }
	}

	public static class WebUtil
	{
		public static string GetDefaultStr(string value) { return value ?? string.Empty; }

		public static int GetDefaultInt(string value)
		{
			int number;
			return int.TryParse(value, out number) ? number : 0;
		}
	}
}

namespace Elderel.Library2.Xml
{
	public enum HtmlPosition { SCRIPT_FILE, CSS_FILE }

	public static class XmlTransform
	{
		/// <summary>
		/// The stylesheets are not shipped (see the README): the document is given as it is.
		/// </summary>
		public static string Transform(string xml, string xslPath) { return xml; }
	}
}

namespace Elderel.Library2.Exceptions
{
	/// <summary>
	/// Stops a page with an error page of these titles and text.
	/// </summary>
	public class ErrorPageException : Exception
	{
		public ErrorPageException() { }
		public string PageTitle { get; set; }
		public string ErrorTitle { get; set; }
		public string ErrorBody { get; set; }
		public override string Message { get { return ErrorTitle + ": " + ErrorBody; } }
	}
}

namespace Elderel.Library2.Right
{
	/// <summary>
	/// Asks a data set which rights check applies to a table. Every user is an open user here,
	/// so the answer filters nothing.
	/// </summary>
	public class DataRightEventArgs : EventArgs
	{
		public DataRightEventArgs(string tableName) { TableName = tableName; }
		public string TableName { get; private set; }
		public string RightType { get; set; }
		public string OwnerField { get; set; }
		public bool Checked { get; set; }
	}
}

// Namespaces that the pages import and use nothing of.
namespace Elderel.Library2 { class Namespace { } }
namespace Elderel.Library2.Configuration { class Namespace { } }
namespace Elderel.Library2.Data.IO { class Namespace { } }
namespace Elderel.Library2.Data.Css { class Namespace { } }
namespace Elderel.Library2.Resource { class Namespace { } }
namespace Elderel.Library2.Security { class Namespace { } }
namespace Elderel.Library2.Auth { class Namespace { } }
namespace Elderel.Library2.Collections { class Namespace { } }
namespace Elderel.Library2.FacadeUtil { class Namespace { } }
namespace Elderel.Library2.Xsl { class Namespace { } }
namespace Elderel.Library2.DAL { class Namespace { } }
namespace Elderel.Library2.Communication { class Namespace { } }
