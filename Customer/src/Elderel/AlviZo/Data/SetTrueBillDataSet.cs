/*
 * Marks a doubted bill as true by setting RP_BILL_TYPE to '01'. This is allowed only up to the
 * settlement day: after loading, FillUpdateTables refuses if today is past the 10th of the month
 * following RP_FINISH_DATE, and points the user to compensation instead. Save stamps the user and
 * time, and the status is left as it is.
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
	/// SetTrueBillDataSet 的摘要说明。
	/// </summary>
	[DataSet( SetTrueBillDataSet.CLASS_ALIAS_NAME, Description="置真单", Author="dev-a", CreateDate="2004-06-16")]
	public class SetTrueBillDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "SetTrueBill";
		public SetTrueBillDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
		}
		/// <summary>
		/// Only PageStyle index 2 maps to a stylesheet.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/SetTrueBill.xslt","","",""};
		protected override void FillUpdateTables( object key, PageStyle style)
		{
			base.FillUpdateTables (key,style);
			DateTime now = DateTime.Now;
			// Needs the row loaded by the base call. An unparsable finish date throws.
			DateTime finishDate = DateTime.Parse(this.Tables[this.TableName].Rows[0]["RP_FINISH_DATE"].ToString());
			DateTime nextJieSuanDate = new DateTime(finishDate.AddMonths(1).Year,finishDate.AddMonths(1).Month,10);
			// The settlement day itself passes, because CompareTo returns 0; from the next day on,
			// the request is refused. This is the complement of the test in CompensateBillDataSet.
			if(now.Date.CompareTo(nextJieSuanDate.Date) > 0)
			{
				ErrorPageException ex=new ErrorPageException();
				ex.ErrorTitle="操作错误";
				ex.ErrorBody=string.Format("单据已经结算，该单据的结算日为{0}晚上，不能直接置真单，您需要给该单据补款。",nextJieSuanDate.Date.ToShortDateString());
				throw ex;
			}
		}
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_DOUBTTOTRUE_MAN"] = this.Info.UserID;
					e.Row["RP_DOUBTTOTRUE_DATE"] = DateTime.Now;
					e.Row["RP_BILL_TYPE"] = "01";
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
