/*
 * Moves a true bill back into doubt. There are no constraints; on save, OnUpdating sets bill type
 * '03' and status '11' and stamps the current user and time. Status '11' puts the row into the
 * list that CenterProcessRepairDataSet shows.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// TrueToFalseBillDataSet 的摘要说明。
	/// </summary>
	[DataSet( TrueToFalseBillDataSet.CLASS_ALIAS_NAME, Description="真单置疑", Author="dev-a", CreateDate="2004-06-16")]
	public class TrueToFalseBillDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "TrueToFalseBill";
		public TrueToFalseBillDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
		}
		/// <summary>
		/// Indexed by the PageStyle value; only index 2 has a stylesheet.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/TrueToDoubtBill.xslt","","",""};
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_BILL_TYPE"] = "03";
					e.Row["RP_BILL_STATUS"] = "11";
					e.Row["RP_TRUETODOUBT_MAN"] = this.Info.UserID;
					e.Row["RP_TRUETODOUBT_DATE"] = DateTime.Now;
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
