/*
 * Handles the information center's second revisit of doubted rows, listing those with
 * RP_BILL_STATUS '12', which center processing assigns when no revisitor is recorded. A normal
 * save requires a revisit note, stamps the revisitor and time, and sets the status to '13'. With
 * OpType=TurnToManager the row is instead updated directly by SQL, using a fixed note, and the
 * edit table is dropped.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// RevisitDoubtRepairDataSet 的摘要说明。
	/// </summary>
	[DataSet( "RevisitDoubtBill", Description="信息中心再次回访", Author="dev-a", CreateDate="2004-06-16")]
	public class RevisitDoubtRepairDataSet : RepairHistory
	{
		public RevisitDoubtRepairDataSet():base()
		{
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_REVISIT_NOTE","再次回访内容") );
		}
		/// <summary>
		/// Indexed by the PageStyle value; indexes 2, 4 and 5 have stylesheets.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/RevisitProcessUpdate.xslt","","RepairDoubt/RevisitProcessDetail.xslt","RepairDoubt/RevisitProcessList.xslt"};

		#region 过滤条件设置
		protected override string SetSqlCondtion(string sqlCon)
		{
			if( sqlCon != string.Empty )
				sqlCon += " AND ";

			// An empty input gives only the status clause; otherwise the clause is joined with
			// AND.
			sqlCon += "(RP_BILL_STATUS = '12')";
			return sqlCon;
		}
		#endregion

		#region FillUpdateTables

		private static string SqlText(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		protected override void FillUpdateTables(object key, PageStyle style)
		{
			string opType = this.Request["OpType"];
			if(opType!=null && opType == "TurnToManager")
			{
				// Sets the same fields as OnUpdating, with a fixed note meaning "referred to the
				// management section". Every value goes through SqlText.
				string strSql = string.Format("UPDATE EB_REPAIR_HISTORY SET RP_REVISIT_ID='{0}', RP_REVISIT_DATE = '{1}', RP_BILL_STATUS = '13', RP_REVISIT_NOTE = '转管理科处理' WHERE RP_ID = '{2}'",
					SqlText(this.Info.UserID),SqlText(DateTime.Now),SqlText(key));
				DataSetUtil.ExecuteScalar(strSql,DbConnection);
				// Removing the table info after the direct update keeps the row from being loaded
				// for the edit form.
				this.TableInfoCollection.Remove(this.TableInfo);
			}
			else
			{
				base.FillUpdateTables(key,style);
			}
			
		}
		#endregion

		#region OnUpdating
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_REVISIT_ID"] = this.Info.UserID;
					e.Row["RP_REVISIT_DATE"] = DateTime.Now;
					e.Row["RP_BILL_STATUS"] = "13";
					break;
			}
		}
		#endregion

		#region Overrides
		public override string GetXslFile(Library2.Data.PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
		#endregion
	}
}
