/*
 * Records a supplementary payment on a repair-history row. This is only allowed after the row's
 * settlement day: FillUpdateTables loads the row and then refuses the request while today is on or
 * before the 10th of the month after RP_FINISH_DATE. On save, the current user and time are
 * stamped and the bill type and status are set to '01' and '05'. The amount must be present and
 * non-negative.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	using Elderel.Library2.Exceptions;
	/// <summary>
	/// CompensateBillDataSet 的摘要说明。
	/// </summary>
	[DataSet( CompensateBillDataSet.CLASS_ALIAS_NAME, Description="真单补款", Author="dev-a", CreateDate="2004-06-16")]
	public class CompensateBillDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "CompensateBill";
		public CompensateBillDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_COMPENSATE_FEE","补款金额") );
			this.Constraints.Add( new DoubleRangeConstraint("EB_REPAIR_HISTORY","RP_COMPENSATE_FEE","补款金额",0,double.MaxValue) );
		}
		/// <summary>
		/// Only PageStyle index 2 maps to a stylesheet.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/CompensateUpdate.xslt","","",""};
		protected override void FillUpdateTables( object key, PageStyle style)
		{
			base.FillUpdateTables (key,style);
			DateTime now = DateTime.Now;
			// Reads row 0 of the table the base call just filled. An empty or unparsable
			// RP_FINISH_DATE makes DateTime.Parse throw.
			DateTime finishDate = DateTime.Parse(this.Tables[this.TableName].Rows[0]["RP_FINISH_DATE"].ToString());
			// A finish date in month M gives the 10th of month M+1. AddMonths carries the year, so
			// a December finish gives the 10th of January in the following year.
			DateTime nextJieSuanDate = new DateTime(finishDate.AddMonths(1).Year,finishDate.AddMonths(1).Month,10);
			// A CompareTo result of 0 or less means today is the settlement day or earlier, and
			// the error points the user to set-true instead. SetTrueBillDataSet refuses on the
			// opposite test, so each bill fits exactly one of the two operations.
			if(now.Date.CompareTo(nextJieSuanDate.Date) <= 0)
			{
				ErrorPageException ex=new ErrorPageException();
				ex.ErrorTitle="操作错误";
				ex.ErrorBody=string.Format("单据还没结算，该单据的结算日为{0}晚上，不能补款，您可以直接置真单。",nextJieSuanDate.Date.ToShortDateString());
				throw ex;
			}
		}
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_COMPENSATE_MAN"] = this.Info.UserID;
					e.Row["RP_COMPENSATE_DATE"] = DateTime.Now;
					e.Row["RP_BILL_TYPE"] = "01";
					e.Row["RP_BILL_STATUS"] = "05";
					break;
			}
		}
		public override string GetXslFile(Library2.Data.PageStyle style, bool isIe)
		{
			return IeXslFiles[(int) style];
		}
		#endregion
	}
}
