/*
 * Records a deduction on an EB_REPAIR_HISTORY row keyed by RP_ID. The constructor requires
 * RP_DETAIN_FEE to be present and non-negative. On save, OnUpdating stamps the deducting user and
 * time and, unlike the other bill operations here, leaves bill type and status untouched.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// DeductTrueBillDataSet 的摘要说明。
	/// </summary>
	[DataSet( DeductTrueBillDataSet.CLASS_ALIAS_NAME, Description="真单扣款", Author="dev-a", CreateDate="2004-06-16")]
	public class DeductTrueBillDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "DeductTrueBill";
		public DeductTrueBillDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_DETAIN_FEE","扣款金额") );
			this.Constraints.Add( new DoubleRangeConstraint("EB_REPAIR_HISTORY","RP_DETAIN_FEE","扣款金额",0,double.MaxValue) );
		}
		/// <summary>
		/// Indexed by the PageStyle value; only index 2 has a stylesheet.
		/// </summary>
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/DeductTrueBill.xslt","","",""};
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_DETAIN_MAN"] = this.Info.UserID;
					e.Row["RP_DETAIN_DATE"] = DateTime.Now;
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
