/*
 * Reports a service shop's busy status. It reads the organization's ORG_UNUSED1 code, looks up
 * that code's name in CD_BUSY, and adds a one-row SHOP_STATUS table holding labelled status text
 * and the raw code. The condition is the ORG_ID alone.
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
	/// SelectShopStatus 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("SelectShopStatus", Description="查看网点是否拒绝接单", Author="authorD", CreateDate="2004-07-9")]
	public class SelectShopStatus : SelectItemsBaseDataSet 
	{
		/// <summary>
		/// 节点的别名常量 - SelectShopStatus
		/// </summary>
		public const string CLASS_ALIAS_NAME = "SelectShopStatus";

		#region 构造函数
		public SelectShopStatus() : base()
		{
		}
		#endregion

		#region SelectShopStatus类的Set方法
		/// <summary>
		/// The organization must exist, because ToString is called on the first result directly. A
		/// code with no CD_BUSY entry gets an empty name from Convert.ToString, which leaves only
		/// the label in the status text.
		/// </summary>
		public override void SetData(string condition)
		{
			// 获取网点销售状态
			string strBusyID = DataSetUtil.ExecuteScalar("SELECT ORG_UNUSED1 FROM SYS_ORGANIZATION WHERE ORG_ID = '" + condition.Replace("'", "''") + "'", this.DbConnection).ToString();
			string strBusyName = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("SELECT CODE_NAME FROM CD_BUSY WHERE CODE_VALUE = '{0}'", strBusyID.Replace("'", "''")), this.DbConnection));
			DataTable table = new DataTable("SHOP_STATUS");
			table.Columns.Add("SHOP_STATUS", typeof(System.String));
			table.Columns.Add("SHOP_BUSY", typeof(System.String));
			DataRow dr = table.NewRow();
			dr["SHOP_STATUS"] = " 网点状态：" + strBusyName;
			// The raw code is stored as well, so callers can test it without parsing the display
			// text.
			dr["SHOP_BUSY"] = strBusyID;
			table.Rows.Add(dr);
			this.Tables.Add(table);
		}
		#endregion
	}
}
