/*
 * Configures a list data set over the EB_REPAIR_DELETE_LOG table, keyed by RP_ID and sorted
 * descending by default. The constructor sets the table and resource settings. FillListTables
 * registers lookup search fields and then hands off to the base list fill. The other overrides
 * supply the list stylesheet path and the sort columns.
 */
using System.Data;
using System.Text;
using Elderel.Library2.Data;


namespace Elderel.AlviZo.Data
{
	[DataSetAttribute("RepairDeleteLog",Description="维修单删除日志",Author="devA",CreateDate="2004-05-25")]
	public class RepairDeleteLogDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairDeleteLog";
		private const string CHAR_ORDER_FIELD_NAME="RP_CODE";
		private string[] fFieldNames = new string[] {	"RP_CODE",	"RP_CODE",	"CUS_NAME",	"CUS_REGION_CODE",	"CUS_ADDRESS",	"CP_CODE",	"RP_CENTER_ID",	"RP_SHOP_ID"	};
		
		public RepairDeleteLogDataSet()
		{
			TableName = "EB_REPAIR_DELETE_LOG";
			Fields = "*";
			KeyFields = "RP_ID";
			// The table info points back at this instance so that loads and saves resolve into
			// this data set.
			TableInfo.ResolveDataSet = this;
			DefaultOrder = "DESC";
			ResourceFile = "";
			ResourceName = "Resx.Repair";
		}

		/// <summary>
		/// The lookup fields are added on every list fill, before the base call builds the list.
		/// </summary>
		protected override void FillListTables(SQLTableInfo viewInfo,string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			MidSearchFields.Add("EB_REPAIR_DELETE_LOG","RP_CP_CODE",RcManager.GetString("RP_CP_CODE"),"CPCODE");
			MidSearchFields.Add("EB_REPAIR_DELETE_LOG","RP_CENTER_ID",RcManager.GetString("RP_CENTER_ID"),"OG");
			MidSearchFields.Add("EB_REPAIR_DELETE_LOG","RP_SHOP_ID",RcManager.GetString("RP_SHOP_ID"),"OG");
			MidSearchFields.Add("EB_REPAIR_DELETE_LOG","RP_DELETE_ID","删除人","UR");
			base.FillListTables(viewInfo,sqlCon, order, pageNumber, pageSize, isPost);
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "RepairDelete/RepairDeleteLogList.xslt";
		}
		
		public override string CharOrderFieldName
		{
			get
			{
				return CHAR_ORDER_FIELD_NAME;
			}
		}
		
		/// <summary>
		/// Index 0 and any index outside 1 to Length-1 fall back to element 0. So 0, 1 and 99 all
		/// sort by RP_CODE, and 2 sorts by CUS_NAME.
		/// </summary>
		public override string GetOrderFieldName(int index)
		{
			if(index >= 1 && index < fFieldNames.Length)
				return fFieldNames[index];
			else
				return fFieldNames[0];
		}
	}
}
