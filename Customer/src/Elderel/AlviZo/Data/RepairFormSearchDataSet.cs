/*
 * Looks up a repair form before a reversal record (冲红单) is created for it. On GET it builds a
 * blank one-row Repair table for the search form. On POST, GetDefaultPage rejects a code that
 * already has an EB_REPAIR_MINUS entry or has no EB_REPAIR_HISTORY row. Otherwise it redirects to
 * the RepairMinus insert page, carrying the found id.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using Elderel.Library2.Exceptions;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;


	/// <summary>
	/// RepairFormSearchDataSet 的摘要说明。
	/// </summary>
	[DataSet( RepairFormSearchDataSet.CLASS_ALIAS_NAME, Description="查找维修单", Author="dev-b", CreateDate="2004-05-25")]
	public class RepairFormSearchDataSet : XmlDataSet 
	{
		public const string CLASS_ALIAS_NAME = "RepairFormSearch";
		public RepairFormSearchDataSet():base()
		{
			this.SupportCache = false;
		}

		#region 填充数据
		protected override void FillInsertTables(bool isPost)
		{
			// Removed on both GET and POST, so no default table is loaded or saved.
			TableInfoCollection.Remove(this.TableInfo);
			if( !isPost )
			{
				// A single empty row gives the search form something to bind to.
				DataTable table = this.Tables.Add("Repair");
				table.Columns.Add("RepairID",typeof(string));

				DataRow row = table.NewRow();
				table.Rows.Add(row); 
			}    
			
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "RepairMinus/RepairFormSearch.xslt";
		}

		#endregion

		#region 保存数据

		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			if(isPost)
			{
				string strSQL="";
				object obj;
				// Reads RpCode from the first posted Repair row and doubles single quotes so it
				// can go into the SQL literal.
				string rpCode = Convert.ToString(this.PostDataSet.Tables["Repair"].Rows[0]["RpCode"]).Replace("'", "''");

				//检查查询中的维修单号是否已经生成了冲红单
				strSQL = string.Format(@"SELECT RPM_RP_CODE FROM EB_REPAIR_MINUS WHERE RPM_RP_CODE = '{0}'",
					rpCode);
				obj=DataSetUtil.ExecuteScalar(strSQL,this.DbConnection);
                
				// Any non-empty scalar means a reversal already exists, and the flow stops with an
				// error page.
				if(obj.ToString().Length>0)
				{
					//退出
					ErrorPageException ex = new ErrorPageException();
					ex.ErrorTitle = "该维修单已经生成了冲红单";
					ex.ErrorBody = "该维修单已经生成了冲红单";
					throw ex;
				}

				//检查查询中的维修单号 是否在系统中存在 
				strSQL = string.Format(@"SELECT RP_ID FROM EB_REPAIR_HISTORY WHERE RP_CODE = '{0}'",
					rpCode);
				string RepairID=DataSetUtil.ExecuteScalar(strSQL,this.DbConnection).ToString();

				// An empty result means no history row has that code.
				if(RepairID == null || RepairID.Length<1)
				{
					ErrorPageException ex = new ErrorPageException();
					ex.ErrorTitle = "找不到需要冲红的维修单";
					ex.ErrorBody = "找不到需要冲红的维修单";
					throw ex;
				}

				// The redirect hands the history row's RP_ID to the insert page as RepairID.
				return string.Format("../Library/WebInsertPage.aspx?Source=RepairMinus&RepairID={0}",RepairID);
			}
			else
				return base.GetDefaultPage (style, isPost);
		}
		#endregion
	}
}
