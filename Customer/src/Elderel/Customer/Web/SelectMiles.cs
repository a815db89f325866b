/*
 * Builds a one-row DISTANCE table that relates a service shop to a customer. The row holds the
 * shop's visit distance for the customer's area, the distance limit from the shop's property
 * template, and the shop's busy status. The condition is "shopId;customerId". The area match uses
 * the customer's most specific filled location, and the three results are joined into display
 * text, with the raw distance and busy code kept beside it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Web.SessionState;
using System.Data.SqlClient;

using Elderel.Library2.Configuration;
using Elderel.Library2.Data;
using Elderel.Library2.Data.IO;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Resource;
using Elderel.Library2.Security;
using Elderel.Library2.Utility;
using AlvizoUtil;

namespace Elderel.Customer.Web
{
	/// <summary>
	/// SelectMiles 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("SelectMiles", Description="根据维修站和客户，得出里程", Author="authorD", CreateDate="2004-07-9")]
	public class SelectMiles : SelectItemsBaseDataSet 
	{
		/// <summary>
		/// 节点的别名常量 - SelectMiles
		/// </summary>
		public const string CLASS_ALIAS_NAME = "SelectMiles";

		#region 构造函数
		public SelectMiles() : base()
		{
		}
		#endregion

		#region SelectMiles类的Set方法
		public override void SetData(string condition)
		{
			// The condition needs both parts; without a ';' the read of conditions[1] throws.
			string[] conditions = condition.Split(';');
			// 设置里程
			string strMiles = "";
			DataRow drShopProp = ShopPropUtil.GetShopProp(conditions[0], this.DbConnection);
			if (drShopProp == null)
				strMiles = "0";
			// The template is looked up only when a property row exists, because SR_TMPL_ID comes
			// from that row.
			DataRow drShopPropTmpl = drShopProp == null ? null : ShopPropUtil.GetShopPropTmpl(drShopProp["SR_TMPL_ID"].ToString(), this.DbConnection);
			if (drShopPropTmpl == null)
				strMiles = "0";
			// strMiles also works as a flag here: "0" means the property or template is missing,
			// so ST_MAX_DIS is read only when both rows were found.
			if (strMiles != "0")
				strMiles = drShopPropTmpl["ST_MAX_DIS"].ToString();
			// 获取网点上门里程
			string strSql = string.Format("SELECT CUS_PROV,CUS_CITY,CUS_COUNT,CUS_VILLAGE FROM EB_CUSTOMER WHERE CUS_ID = '{0}'", conditions[1].Replace("'", "''"));
			SQLTableInfo tableInfo = new SQLTableInfo();
			tableInfo.ChangeSql(strSql, "EB_CUSTOMER", this.DbConnection, this);
			// The customer must exist, because the first row is read without checking the count.
			DataRow drCusLoc = this.Tables["EB_CUSTOMER"].Rows[0];
			string strSql2 = "";
			string strLogDis = "";
			// "-1" and empty both count as unset. Each coarser level also requires the shop row's
			// next finer field to be unset. For example, village "-1" and county "C7" give
			// PS_COUNT = 'C7' AND PS_VILLAGE empty or -1.
			if (drCusLoc["CUS_VILLAGE"].ToString() != "-1" && drCusLoc["CUS_VILLAGE"].ToString() != "")
				strSql2 = string.Format("PS_VILLAGE = '{0}'", drCusLoc["CUS_VILLAGE"].ToString().Replace("'", "''"));
			else if (drCusLoc["CUS_COUNT"].ToString() != "-1" && drCusLoc["CUS_COUNT"].ToString() != "")
				strSql2 = string.Format("PS_COUNT = '{0}' AND (PS_VILLAGE = '' OR PS_VILLAGE = '-1')", drCusLoc["CUS_COUNT"].ToString().Replace("'", "''"));
			else if (drCusLoc["CUS_CITY"].ToString() != "-1" && drCusLoc["CUS_CITY"].ToString() != "")
				strSql2 = string.Format("PS_CITY = '{0}' AND (PS_COUNT = '' OR PS_COUNT = '-1')", drCusLoc["CUS_CITY"].ToString().Replace("'", "''"));
			else if (drCusLoc["CUS_PROV"].ToString() != "-1" && drCusLoc["CUS_PROV"].ToString() != "")
				strSql2 = string.Format("PS_PRV = '{0}' AND (PS_CITY = '' OR PS_CITY = '-1')", drCusLoc["CUS_PROV"].ToString().Replace("'", "''"));
			// With no usable location the distance query is skipped and strLogDis stays empty.
			// Convert.ToString also returns empty when the query finds no row.
			if (strSql2 != "")
			{
				strSql = string.Format("SELECT PS_DISTANCE FROM SYS_PCR_SHOP WHERE PS_SHOP_ID = '{0}' AND {1}", conditions[0].Replace("'", "''"), strSql2);
				strLogDis = Convert.ToString(DataSetUtil.ExecuteScalar(strSql, this.DbConnection));
			}
			// 获取网点销售状态
			string strBusyID = DataSetUtil.ExecuteScalar("SELECT ORG_UNUSED1 FROM SYS_ORGANIZATION WHERE ORG_ID = '" + conditions[0].Replace("'", "''") + "'", this.DbConnection).ToString();
			string strBusyName = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("SELECT CODE_NAME FROM CD_BUSY WHERE CODE_VALUE = '{0}'", strBusyID.Replace("'", "''")), this.DbConnection));
			// 合并里程
			DataTable table = new DataTable("DISTANCE");
			table.Columns.Add("MILES", typeof(System.String));
			table.Columns.Add("RP_REFERENCE_MILE", typeof(System.String));
			table.Columns.Add("SHOP_BUSY", typeof(System.String));
			DataRow dr = table.NewRow();
			// For example, distance 12, limit 30 and busy name X give the three labelled values in
			// that order. The raw distance and busy code are stored in their own columns.
			dr["MILES"] = "上门里程：" + strLogDis + " 里程限制：" + strMiles + " 网点状态：" + strBusyName;
			dr["RP_REFERENCE_MILE"] = strLogDis;
			dr["SHOP_BUSY"] = strBusyID;
			table.Rows.Add(dr);
			this.Tables.Add(table);
		}
		#endregion
	}
}
