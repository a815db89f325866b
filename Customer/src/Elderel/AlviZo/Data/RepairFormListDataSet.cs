/*
 * Lists repair forms from the V_REPAIR view, restricted to the bill kind named in the query string
 * and to status '01'. FillListTables adds a one-row BillKind table for the stylesheet, registers
 * the search fields, extends the filter and then defers to the base paging. Sorting goes by column
 * index through GetOrderFieldName, defaulting to descending order, and data rights are checked
 * against RP_OWNER_ID.
 */
namespace Elderel.AlviZo.Data
{
	using System;
	using System.Data;
	using Elderel.Library2.Data;
	using Elderel.Library2.Utility;
	using Elderel.Library2.Right;
	/// <summary>
	/// RepairFormListDataSet 的摘要说明。
	/// </summary>
	[DataSet( RepairFormListDataSet.CLASS_ALIAS_NAME, Description="维修单列表", Author="dev-b", CreateDate="2004-05-25")]
	public class RepairFormListDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairFormList";
		public RepairFormListDataSet():base()
		{			
			ViewInfo = new SQLTableInfo("RP_ID,RP_CODE,CUS_NAME, CUS_REGION_CODE, CUS_ADDRESS, CP_CODE, RP_CENTER_ID,RP_SHOP_ID,RP_BILL_KIND,RP_OWNER_ID",
				"RP_ID","V_REPAIR",this);
			this.DefaultOrder = "DESC";
			this.ResourceFile = "";
			this.ResourceName = "Resx.Repair";
			this.SupportData = true;
		}

		#region Indexer definition
		/// <summary>
		/// 单号主排序
		/// </summary>
		private const string CHAR_ORDER_FIELD_NAME = "RP_CODE";
		/// <summary>
		/// Position 0 is the fallback. Index 1 repeats RP_CODE, so a request for 0, 1 or any
		/// out-of-range index sorts by form code.
		/// </summary>
		private string[] fFieldNames = new string[]
			{
				"RP_CODE",
				"RP_CODE",				
				"CUS_NAME",
				"CUS_REGION_CODE",				
				"CUS_ADDRESS",
				"CP_CODE",
				"RP_CENTER_ID",
				"RP_SHOP_ID"
				
			};
		public override string CharOrderFieldName
		{
			get
			{
				return CHAR_ORDER_FIELD_NAME;
			}
		}
		public override string GetOrderFieldName(int index)
		{
			// For example, index 0, 8 or -1 returns RP_CODE, while index 3 returns
			// CUS_REGION_CODE.
			if (index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];
			else
				return this.fFieldNames[index];
		}
		#endregion

		#region SetRightProperties
		protected override void SetRightProperties(DataRightEventArgs e)
		{
			e.RightType = "com";
			e.OwnerField = "RP_OWNER_ID";
		}
		#endregion

		#region FillListTables
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			// Null when BillKind is absent. The echo table then holds null, and the filter
			// compares against an empty string.
			string billKind = this.QueryString["BillKind"];		
			DataTable bill = new DataTable("BillKind");
			bill.Columns.Add(new DataColumn("Kind", typeof(string)));
			bill.Rows.Add(bill.NewRow());
			bill.Rows[0][0] = billKind;
			// Copies the requested kind into the dataset, so the stylesheet can read it back.
			this.Tables.Add(bill);

			this.MidSearchFields.Add("V_REPAIR","CP_CODE",this.RcManager.GetString("CP_CODE"),"CPCODE");
			this.MidSearchFields.Add("V_REPAIR","RP_CENTER_ID",this.RcManager.GetString("RP_CENTER_ID"),"OG");			
			this.MidSearchFields.Add("V_REPAIR","RP_SHOP_ID",this.RcManager.GetString("RP_SHOP_ID"),"OG");			

			// Single quotes in the bill kind are doubled before the value goes into the SQL
			// literal.
			sqlCon = StringUtil.GetSqlCon(sqlCon,string.Format("RP_BILL_KIND='{0}' AND RP_BILL_STATUS = '{1}'",
				(billKind ?? string.Empty).Replace("'", "''"),"01",this.Info.UserID));


			// The base call runs last, so it sees the added table, the search fields and the
			// extended condition.
			base.FillListTables (viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
			
		}
		#endregion

		#region GetXslFile
		public override string GetXslFile(PageStyle style, bool isIe)
		{			
			return "RepairCreate/RepairFormList.xslt";
		}
		#endregion
	}
}
