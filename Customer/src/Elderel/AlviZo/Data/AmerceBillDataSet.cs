/*
 * Records a penalty fee on one EB_REPAIR_HISTORY row, keyed by RP_ID. The constructor requires
 * RP_PENALIZE_FEE to be present and between 0 and double.MaxValue. Before the row is saved,
 * OnUpdating stamps the current user and time as both penalizer and confirmer, sets the confirm
 * flag, and sets fixed bill type and status codes. GetXslFile chooses the stylesheet by page
 * style.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// AmerceBillDataSet 的摘要说明。
	/// </summary>
	[DataSet( AmerceBillDataSet.CLASS_ALIAS_NAME, Description="假单罚款", Author="dev-a", CreateDate="2004-06-16")]
	public class AmerceBillDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "AmerceBill";
		public AmerceBillDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_PENALIZE_FEE","罚款金额") );
			this.Constraints.Add( new DoubleRangeConstraint("EB_REPAIR_HISTORY","RP_PENALIZE_FEE","罚款金额",0,double.MaxValue) );
		}
		/// <summary>
		/// Indexed by the integer value of PageStyle. Only index 2 names a stylesheet, so any other
		/// style gets an empty name.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/AmerceBill.xslt","","",""};
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				// Only rows of EB_REPAIR_HISTORY are stamped; rows of any other table pass through
				// unchanged.
				case "EB_REPAIR_HISTORY":
					e.Row["RP_PENALIZE_MAN"] = this.Info.UserID;
					e.Row["RP_PENALIZE_DATE"] = DateTime.Now;
					e.Row["RP_CONFIRM_JIESUAN"] = 1;
					e.Row["RP_CONFIRM_MAN"] = this.Info.UserID;
					e.Row["RP_CONFIRM_DATE"] = DateTime.Now;
					e.Row["RP_BILL_TYPE"] = "04";
					e.Row["RP_BILL_STATUS"] = "06";
					break;
			}
		}
		#endregion

		#region Overrides
		public override string GetXslFile(Library2.Data.PageStyle style, bool isIe)
		{
			return IeXslFiles[(int) style];
		}
		#endregion

	}
}
