/*
 * Backs a search form that turns a repair code into the insert page for a RepairSellMinus bill. On
 * first display it drops the dataset's own table info and offers a one-row Repair table. On post
 * it rejects codes that already have a row in EB_REPAIR_SELL_MINUS or match no repair record.
 * Otherwise it redirects with the found RP_ID.
 */
#region Auto Generated Code ----------Begin, Version:1.41

using System;
using System.Data;
using System.Data.SqlClient;
//
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
//
using Elderel.Library2.Data;

namespace Elderel.AlviZo.Data
{
	[DataSetAttribute("RepairSellFormSearch", Description = "查找商品机维修单", Author = "DeveloperC", CreateDate = "2009-02-25")]
	public class RepairSellFormSearchDataSet : Elderel.Library2.Data.XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairSellFormSearch";

		public RepairSellFormSearchDataSet()
		{
			SupportCache = false;
		}
		
		#region "－－－－－－－－－－－－－－-IWebPageDataSet Members"

		#region Fill Tables And Class

		/// <summary>
		/// 插入前的准备工作
		/// </summary>
		/// <param name="isPost"></param>
		protected override void FillInsertTables(bool isPost)
		{
			//去掉表记录
			TableInfoCollection.Remove(TableInfo);
			// On first display a one-row Repair table is built for the form; on post nothing is
			// added here, because the values arrive in PostDataSet.
			if (!isPost)
			{
				DataTable SearchTable = Tables.Add("Repair");
				SearchTable.Columns.Add("RepairID",typeof(string));
				DataRow SearchRow = SearchTable.NewRow();
				SearchTable.Rows.Add(SearchRow);
			}
		}

		#endregion

		#region Static Member

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "RepairSellMinus/RepairSellFormSearch.xslt";
		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
        {
            if (isPost)
            {
				string sqlcode = "";
				// A posted RpCode already present in EB_REPAIR_SELL_MINUS is rejected before any
				// repair lookup; quotes are doubled in both queries.
				sqlcode = string.Format("SELECT RPM_RP_CODE FROM EB_REPAIR_SELL_MINUS WHERE RPM_RP_CODE = '{0}'",
										PostDataSet.Tables["Repair"].Rows[0]["RpCode"].ToString().Replace("'", "''"));
				if (DataSetUtil.ExecuteScalar(sqlcode,DbConnection).ToString().Length>0)
				{
					ErrorPageException error = new ErrorPageException();
					error.ErrorTitle = "该商品机维修单已经生成了冲红单";
					error.ErrorBody = "该商品机维修单已经生成了冲红单";
					throw error;
				}

				sqlcode = string.Format("SELECT RP_ID FROM EB_REPAIR_HISTORY WHERE RP_CODE = '{0}'",
					PostDataSet.Tables["Repair"].Rows[0]["RpCode"].ToString().Replace("'", "''"));
				string repairID = DataSetUtil.ExecuteScalar(sqlcode,DbConnection).ToString();
				// An empty result means no repair record has that RP_CODE.
				if (repairID == null ||repairID.Length< 1)
				{
					ErrorPageException error = new ErrorPageException();
					error.ErrorTitle = "找不到需要冲红的商品机维修单";
					error.ErrorBody = "找不到需要冲红的商品机维修单";
					throw error;
				}
				// The found RP_ID is passed as RepairID to the RepairSellMinus insert page.
				return string.Format("../Library/WebInsertPage.aspx?Source=RepairSellMinus&RepairID={0}",repairID);
			}
			// Pages that were not posted use the base default.
			return base.GetDefaultPage(style, isPost);
		}
		#endregion
		#endregion

	}
}
#endregion
