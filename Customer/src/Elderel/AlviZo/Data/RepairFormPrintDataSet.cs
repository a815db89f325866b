/*
 * Gathers the data needed to print one repair form. FillUpdateTables loads the EB_REPAIR row by
 * key, then the customer-product and customer rows it points to. It then adds one code/name lookup
 * per coded field, plus the two latest history records for the same customer and product. Each
 * step reads row 0 of a table filled earlier, so the loads must keep their order.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Exceptions;
	/// <summary>
	/// RepairFormPrintDataSet 的摘要说明。
	/// </summary>
	[DataSet( RepairFormPrintDataSet.CLASS_ALIAS_NAME, Description="维修单打印", Author="dev-b", CreateDate="2004-06-03")]
	public class RepairFormPrintDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairFormPrint";
		public RepairFormPrintDataSet():base()
		{
			this.TableName = "EB_REPAIR";
			this.KeyFields = "RP_ID";			
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;			
		}

		#region 填充数据
		/// <summary>
		/// Turns the value into a string, with null becoming empty, and doubles single quotes so it
		/// can sit inside a quoted SQL literal.
		/// </summary>
		private static string SqlText(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		protected override void FillUpdateTables(object key, PageStyle style)
		{
			this.TableInfo.SetKeyValueAndFill(this.DbConnection,key,this);
			// Assumes the key matched a row; an empty table throws here, before any other query
			// runs.
			DataRow rowRepair = this.Tables[this.TableName].Rows[0];

			SQLTableInfo TineProductInfo = new SQLTableInfo("*","CP_ID","EB_CUSTOMER_PRODUCT",this);
			// Uses RP_CP_ID from the repair row as the key into EB_CUSTOMER_PRODUCT.
			TineProductInfo.SetKeyValueAndFill(this.DbConnection,rowRepair["RP_CP_ID"],this);
			DataRow rowCustomerProduct = this.Tables["EB_CUSTOMER_PRODUCT"].Rows[0];

			SQLTableInfo CustomerInfo = new SQLTableInfo("*","CUS_ID","EB_CUSTOMER",this);
			// Uses RP_CUS_ID from the repair row as the key into EB_CUSTOMER.
			CustomerInfo.SetKeyValueAndFill(this.DbConnection,rowRepair["RP_CUS_ID"],this);
			DataRow rowCustomer = this.Tables["EB_CUSTOMER"].Rows[0];

			string sqlCondition = "";
			sqlCondition = string.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_SEX WHERE CODE_VALUE = '{0}'",SqlText(rowCustomer["CUS_SEX"]));
			// Each ChangeSql call passes a single-row lookup query together with the name its
			// result goes under, here the customer's CUS_SEX code.
			this.BrowseInfo.ChangeSql (sqlCondition,"CUS_SEX",this.DbConnection,this);

			sqlCondition = string.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_CUSTOMER_CATEGORY WHERE CODE_VALUE = '{0}'",SqlText(rowCustomer["CUS_CAT"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"CUS_CAT",this.DbConnection,this);

			sqlCondition = string.Format("SELECT PC_ID AS CODE_VALUE,PC_NAME AS CODE_NAME FROM SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'",SqlText(rowCustomerProduct["CP_CATEGORY"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"CP_CATEGORY",this.DbConnection,this);	

			// CP_CODE is resolved against SYS_PRODUCT_CATEGORY by PC_ID, the same way as
			// CP_CATEGORY.
			sqlCondition = string.Format("SELECT PC_ID AS CODE_VALUE,PC_NAME AS CODE_NAME FROM SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'",SqlText(rowCustomerProduct["CP_CODE"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"CP_CODE",this.DbConnection,this);	

			sqlCondition = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'",SqlText(rowRepair["RP_SHOP_ID"]));
			// The shop id is resolved against SYS_ORGANIZATION, and its result is named CD_SHOP
			// rather than after the column.
			this.BrowseInfo.ChangeSql (sqlCondition,"CD_SHOP",this.DbConnection,this);

			sqlCondition = string.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_REPAIR_CATEGORY WHERE CODE_VALUE = '{0}'",SqlText(rowRepair["RP_CATEGORY"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"RP_CATEGORY",this.DbConnection,this);

			sqlCondition = string.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_PROMISE_TIMESPAN WHERE CODE_VALUE = '{0}'",SqlText(rowRepair["RP_CENTER_PROMISE_TIMESPAN"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"RP_CENTER_PROMISE_TIMESPAN",this.DbConnection,this);

			// 相同客户在相同机型上的最后两次历史服务记录			
			sqlCondition = string.Format("SELECT TOP 2 * FROM EB_REPAIR_HISTORY WHERE RP_CUS_ID = '{0}' AND RP_CP_ID = '{1}' ORDER BY RP_ID DESC",SqlText(rowRepair["RP_CUS_ID"]), SqlText(rowRepair["RP_CP_ID"]));
			this.BrowseInfo.ChangeSql (sqlCondition,"EB_REPAIR_HISTORY",this.DbConnection,this);
		}
		#endregion
	}
}
