/*
 * Handles center processing of doubted repair-history rows, built on RepairHistory. The listing is
 * narrowed to RP_BILL_STATUS '11', the status that ReturnCenterDataSet and TrueToFalseBillDataSet
 * assign. Saving requires the center findings and notes, stamps the processor and time, and sets
 * the status to '13' or '12' depending on whether a revisit user is already recorded.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// CenterProcessRepairDataSet 的摘要说明。
	/// </summary>
	[DataSet( "CenterProcessRepair", Description="中心处理疑问单、假单", Author="dev-a", CreateDate="2004-06-16")]
	public class CenterProcessRepairDataSet : RepairHistory
	{
		public CenterProcessRepairDataSet():base()
		{
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_CENTER_DID","中心落实情况") );
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_CENTER_NOTE","中心处理意见") );
		}
		/// <summary>
		/// Indexed by the PageStyle value. Indexes 2, 4 and 5 have stylesheets; the rest are empty.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/CenterProcessUpdate.xslt","","RepairDoubt/CenterProcessDetail.xslt","RepairDoubt/CenterProcessList.xslt"};

		#region 过滤条件设置
		protected override string SetSqlCondtion(string sqlCon)
		{
			DateTime d3 = DateTime.Now.AddDays(-3);
			DateTime d7 = DateTime.Now.AddDays(-7);
			// The status clause is always added. An input of "A=1" becomes "A=1 AND
			// (RP_BILL_STATUS = '11')", and an empty input yields only the parenthesised clause.
			if( sqlCon != string.Empty )
				sqlCon += " AND ";
			sqlCon += "(RP_BILL_STATUS = '11')";
			return sqlCon;
		}
		#endregion

		#region OnUpdating
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_CENTER_PROCESS_ID"] = this.Info.UserID;
					e.Row["RP_CENTER_PROCESS_DATE"] = DateTime.Now;
					// A DBNull RP_REVISIT_ID turns into "" through ToString, so rows never
					// revisited go to '12', which RevisitDoubtRepairDataSet lists. Rows that
					// already have a revisitor skip that step and go to '13'.
					if(e.Row["RP_REVISIT_ID"].ToString()!="")
						e.Row["RP_BILL_STATUS"] = "13";
					else
						e.Row["RP_BILL_STATUS"] = "12";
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
