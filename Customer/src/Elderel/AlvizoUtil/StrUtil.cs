using System;
using System.Data;

namespace AlvizoUtil
{
	/// <summary>
	/// Bill numbers.
	/// </summary>
	public class StrUtil
	{
		/// <summary>
		/// The value padded with zeros on the left to the length: (6, "123") gives "000123".
		/// </summary>
		public static string GenerateFixedLenStrUtil(int len, string value)
		{
			return value.PadLeft(len, '0');
		}

		/// <summary>
		/// A repair bill's code: the product category's letters (SYS_PRODUCT_CATEGORY.PC_CODE),
		/// the repair category's letters (CD_REPAIR_CATEGORY.CODE_VALUE1) and the bill's id in
		/// eight digits, e.g. "KTWX00000123" for an air conditioner's repair.
		/// </summary>
		public static string GetCode(string rpId, string cpCategory, string rpCategory, IDbConnection connection)
		{
			string product = DbUtil.Scalar(connection, "SELECT PC_CODE FROM SYS_PRODUCT_CATEGORY WHERE PC_ID = @p0", cpCategory);
			string repair = DbUtil.Scalar(connection, "SELECT CODE_VALUE1 FROM CD_REPAIR_CATEGORY WHERE CODE_VALUE = @p0", rpCategory);
			return product + repair + GenerateFixedLenStrUtil(8, rpId);
		}
	}

	/// <summary>
	/// A shop's service-area rule (SYS_SHOP_RULE) and the rule's template (SYS_SHOP_TMPL).
	/// </summary>
	public class ShopPropUtil
	{
		public static DataRow GetShopProp(string shopId, IDbConnection connection)
		{
			return DbUtil.Row(connection, "SELECT * FROM SYS_SHOP_RULE WHERE SR_SHOP_ID = @p0", shopId);
		}

		public static DataRow GetShopPropTmpl(string tmplId, IDbConnection connection)
		{
			return DbUtil.Row(connection, "SELECT * FROM SYS_SHOP_TMPL WHERE ST_ID = @p0", tmplId);
		}
	}

	/// <summary>
	/// Queries with parameters, on the connection as it is or opened for the call.
	/// </summary>
	internal class DbUtil
	{
		public static IDbCommand Command(IDbConnection connection, IDbTransaction transaction, string sql, params object[] values)
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			command.Transaction = transaction;
			for (int i = 0; i < values.Length; i++)
			{
				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@p" + i;
				parameter.Value = values[i] ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		public static T Use<T>(IDbConnection connection, Func<T> work)
		{
			bool open = connection.State != ConnectionState.Open;
			if (open) connection.Open();
			try { return work(); }
			finally { if (open) connection.Close(); }
		}

		public static string Scalar(IDbConnection connection, string sql, params object[] values)
		{
			return Use(connection, () => Convert.ToString(Command(connection, null, sql, values).ExecuteScalar()));
		}

		public static DataRow Row(IDbConnection connection, string sql, params object[] values)
		{
			var table = new DataTable();
			Use(connection, () => { using (IDataReader reader = Command(connection, null, sql, values).ExecuteReader()) table.Load(reader); return 0; });
			return table.Rows.Count > 0 ? table.Rows[0] : null;
		}
	}
}
