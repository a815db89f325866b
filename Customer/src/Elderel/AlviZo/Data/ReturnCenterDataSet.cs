/*
 * Sends a repair-history row back for reprocessing by the center. A handling note (RP_MANAGE_NOTE)
 * is required. On save, RP_BILL_STATUS is set to '11', the status that CenterProcessRepairDataSet
 * lists, and no user or time is stamped. The stylesheet comes from PageStyle index 2 only.
 */
namespace Elderel.AlviZo.Data
{
	using System.Data;
	using System.Data.SqlClient;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	/// <summary>
	/// ReturnCenterDataSet 的摘要说明。
	/// </summary>
	[DataSet( ReturnCenterDataSet.CLASS_ALIAS_NAME, Description="打回中心重新处理", Author="dev-a", CreateDate="2004-06-16")]
	public class ReturnCenterDataSet : XmlDataSet
	{
		#region  Constructor and Properties
		public const string CLASS_ALIAS_NAME = "ReturnCenter";
		public ReturnCenterDataSet():base()
		{
			this.TableName = "EB_REPAIR_HISTORY";
			this.KeyFields = "RP_ID";
			this.Fields = "*";
			this.TableInfo.ResolveDataSet = this;
			this.Constraints.Add( new NotEmptyConstraint("EB_REPAIR_HISTORY","RP_MANAGE_NOTE","处理意见") );
		}
		private string[] IeXslFiles = new string[]{"","","RepairDoubt/ReturnCenterUpdate.xslt","","",""};
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR_HISTORY":
					e.Row["RP_BILL_STATUS"] = "11";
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
