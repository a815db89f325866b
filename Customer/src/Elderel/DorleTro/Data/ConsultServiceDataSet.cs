/*
 * Runs the pages for consultation records in EB_CONSULTING, keyed by CST_ID, together with the
 * customer row in EB_CUSTOMER and the product row in EB_CUSTOMER_PRODUCT that each record points
 * to. The constructor sets up both related tables, a V_CONSULTING view for lists, non-empty checks
 * and search fields; list loading adds view search fields before the base query runs. On save,
 * both related tables join the update set and a blank CST_IS_ANSWER becomes 0. On view or edit,
 * the record is read first, then its customer and product rows, and lookup lists for users,
 * regions, product code and service centre are built from them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Elderel.Library2.FacadeUtil;
using Elderel.Library2.Utility;
using Elderel.Library2.Right;
using Elderel.Library2.Communication;
using Elderel.Library2.Data;
namespace Elderel.DorleTro.Data
{
	[DataSetAttribute("ConsultService", Description="咨询资料", Author="dev2", CreateDate="2004-05-25")]
	public class ConsultServiceDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "ConsultService";
		private const string CHAR_ORDER_FIELD_NAME = "CST_CODE";

		/// <summary>
		/// These customer and customer-product descriptors are built once in the constructor. They
		/// are added to TableInfoCollection only when an update or detail page is filled.
		/// </summary>
		private SQLTableInfo fCustomer = null;
		private SQLTableInfo fCustomerProduct = null;

		/// <summary>
		/// GetXslFile picks an entry by the numeric value of PageStyle. Positions 0 and 3 hold
		/// empty strings.
		/// </summary>
		private string[] IeXslFiles = new string[] { 
													   "",  
													   "CustomerCall/ConsultServiceInsert.xslt", 
													   "CustomerCall/ConsultServiceUpdate.xslt", 
													   "", 
													   "CustomerCall/ConsultServiceDetail.xslt", 
													   "CustomerCall/ConsultServiceList.xslt"}; 

		/// <summary>
		/// CST_CODE sits at both position 0 and position 1, so index 1 and every out-of-range
		/// fallback return the same column.
		/// </summary>
		private string[] fFieldNames = new string[] { 
														CHAR_ORDER_FIELD_NAME, 
														"CST_CODE",
														"CUS_NAME", 
														"CUS_REGION_CODE", 
														" CUS_ADDRESS", 
														"CP_CODE",
														"CST_IS_ANSWER",
														"CST_CREATE_ID",
														"CST_CREATE_DATE",
														"CST_BILL_TYPE",
														"CST_SOURCE"}; 
		public ConsultServiceDataSet() : base()
		{
			TableName = "EB_CONSULTING";
			KeyFields = "CST_ID";
			Fields = "*";
			TableInfo.ResolveDataSet = this;

			fCustomer = new SQLTableInfo("CUS_ID, CUS_NAME, CUS_SEX, CUS_EMAIL, CUS_POST, CUS_PROV, CUS_CITY, CUS_COUNT, CUS_VILLAGE, CUS_REGION_CODE, CUS_HOME_PHONE, CUS_OFFICE_PHONE, CUS_MOBILE_PHONE, CUS_CONFIRM_PHONE, CUS_ADDRESS, CUS_CAT, CUS_MEMO, CUS_CREATE_ID, CUS_CREATE_DATE, CUS_UPDATE_ID, CUS_UPDATE_DATE", "CUS_ID", "EB_CUSTOMER", this);
			fCustomerProduct = new SQLTableInfo("CP_ID, CP_CUS_ID, CP_CATEGORY, CP_CODE,CP_PRODUCE_DATE, CP_BUY_DATE, CP_INVOICE_NO, CP_INNER_NO, CP_OUTTER_NO, CP_COLD_CATE, CP_GUARANTEE_NO, CP_PRODUCT_LEVEL, CP_SOLD_COMPANY, CP_SOLD_PHONE, CP_MEMO", "CP_ID", "EB_CUSTOMER_PRODUCT", this);

			DefaultOrder = "DESC";
			ResourceFile = "";
			ResourceName = "Resx.Repair";

			DateSpanSearch.Add(MidSearches, "CST_CREATE_DATE");
			// Lists read from the V_CONSULTING view, and SetRightProperties checks ownership for
			// that view and the base table.
			ViewInfo = new SQLTableInfo("*", "CST_ID", "V_CONSULTING", this);
			
			// Saving requires a customer name, a region code and a product category. The error
			// labels come from RcManager.
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_NAME", RcManager.GetString("CUS_NAME")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_REGION_CODE", RcManager.GetString("CUS_REGION_CODE")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER_PRODUCT", "CP_CATEGORY", RcManager.GetString("CP_CATEGORY")));
			MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_CODE", RcManager.GetString("CP_CODE"), "CPCODE");
			// With SmallIntMidSearch, searching CST_IS_ANSWER for 1 matches answered rows, and any
			// other value matches rows holding 0 or NULL.
			MidSearches.Add("CST_IS_ANSWER", new SmallIntMidSearch());

			SupportFunction = true;
			FunctionKey = "50";//维修 咨询服务
		}
		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
		/// a'b becomes a''b. Each row value placed in a query below goes through this method.
		/// </summary>
		private static string SqlText(string value)
		{
			return value.Replace("'", "''");
		}
		protected override void SetRightProperties(DataRightEventArgs e)
		{
			// Rows of the view and the base table are restricted through CST_OWNER_ID; every other
			// table is marked as already checked.
			if (e.TableName == "EB_CONSULTING" || e.TableName == "V_CONSULTING")
				e.OwnerField = "CST_OWNER_ID";
			else
				e.Checked = true;
		}
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			// These view search fields are registered on every list fill, before the base builds
			// the query from viewInfo.
			MidSearchFields.Add("V_CONSULTING", "CP_CODE", RcManager.GetString("CP_CODE"), "CPCODE");
			MidSearchFields.Add("V_CONSULTING", "CST_CREATE_ID", RcManager.GetString("CST_CREATE_ID"), "UR");
			base.FillListTables (viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}

		protected override void AddCodeTable(System.Collections.Specialized.StringCollection codeTables)
		{
			// Names are added after the base entries. CD_PROD_CATEGORY and CD_YES_NO below are
			// supplied as SQL through BrowseInfo.ChangeSql instead.
			base.AddCodeTable (codeTables);
			codeTables.Add("CD_SEX");
			codeTables.Add("CD_APPEAL_SOURCE");
			codeTables.Add("CD_APPEAL_TYPE");
			codeTables.Add("CD_REPAIR_SOURCE");
			codeTables.Add("CD_CONSULT_TYPE");
			codeTables.Add("CD_CONSULT_PLAN_TIME");
			codeTables.Add("CD_REPAIR_CATEGORY");
			codeTables.Add("CD_REPAIR_PRIORITY");
			codeTables.Add("CD_PERSONAL_SERVICE");
			codeTables.Add("CD_COLD_CATE");
			codeTables.Add("CD_PRODUCT_LEVEL");
			codeTables.Add("CD_CONSULTING_BILL_TYPE");
			codeTables.Add("CD_CONSULTING_SOURCE");
			// Keeps only the categories whose PC_LAYER is three characters long.
			string lSql = string.Format("SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3", "");
			BrowseInfo.ChangeSql(lSql, "CD_PROD_CATEGORY", DbConnection, this);
			lSql = "SELECT CODE_VALUE='1',CODE_NAME='是' UNION ALL SELECT CODE_VALUE='0',CODE_NAME='否'";
			
			BrowseInfo.ChangeSql(lSql, "CD_YES_NO", DbConnection, this);

			//获客户服务中心
			if (ViewInfo == null)
				BrowseInfo.ChangeSql(string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME  AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'",SqlText(Tables[TableName].Rows[0]["RP_CENTER_ID"].ToString())), "CD_CENTER", DbConnection, this);
		}
		protected override void FillUpdateTables(DataSet updateSet)
		{
			// Both related tables are added before the base update runs. A blank CST_IS_ANSWER is
			// stored as 0, which SmallIntMidSearch treats the same as NULL.
			TableInfoCollection.Add(fCustomer);
			TableInfoCollection.Add(fCustomerProduct);
			if (StringUtil.IsEmpty(PostDataSet.Tables[TableName].Rows[0]["CST_IS_ANSWER"].ToString()))
				PostDataSet.Tables[TableName].Rows[0]["CST_IS_ANSWER"]="0";
			base.FillUpdateTables (updateSet);
		}
		protected override void FillUpdateTables(object key, PageStyle style)
		{
			// The consultation row is loaded first because its CST_CUS_ID and CST_PROD_ID locate
			// the customer and product rows. A delete page needs only this row.
			TableInfo.SetKeyValueAndFill(DbConnection, key, this);
			if (style == PageStyle.Delete)
				return;

			TableInfoCollection.Add(fCustomer);
			TableInfoCollection.Add(fCustomerProduct);
			fCustomer.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["CST_CUS_ID"], this);
			fCustomerProduct.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["CST_PROD_ID"], this);
			MidSearchFields.FillDataSet(this);

			DataRow lRow = Tables[TableName].Rows[0];

			// The creator and last-updater ids are each quoted to build an IN list, so the
			// UR_USERS lookup can name both. For example, ids u1 and u2 give 'u1', 'u2'.
			string lID = "'" + SqlText(lRow["CST_CREATE_ID"].ToString()) + "', '" + SqlText(lRow["CST_UPDATE_ID"].ToString()) + "'";

			
			string sql = string.Format("SELECT DISTINCT USER_ID CODE_VALUE,USER_NAME CODE_NAME FROM UR_USERS WHERE USER_ID IN({0})", lID);
			BrowseInfo.ChangeSql(sql, "UR_USERS", DbConnection, this);

			// View and update pages also get the region lists, the category name for CP_CODE, and
			// the service centres found on EB_REPAIR rows for this product.
			if ( style == PageStyle.View|| style == PageStyle.Update)
			{
				this.GetArea(key,style);
				sql = string.Format("select CODE_VALUE = PC_ID,CODE_NAME = PC_NAME from SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'", SqlText(Tables[fCustomerProduct.TableName].Rows[0]["CP_CODE"].ToString())); 	
				BrowseInfo.ChangeSql(sql, "CUST_PROD_CODE", DbConnection, this);

				//获客户服务中心
				sql=string.Format("SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID IN (SELECT RP_CENTER_ID FROM EB_REPAIR WHERE RP_CP_ID ='{0}')",SqlText(Tables[TableInfo.TableName].Rows[0]["CST_PROD_ID"].ToString()));
				BrowseInfo.ChangeSql(sql, "CD_CENTER", DbConnection, this);
			}
	
			// On update pages, CD_CENTER is set a second time, after the query above, to every
			// organisation whose ORG_LEVEL is '03'.
			if (style == PageStyle.Update)
			{
				sql="SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_LEVEL = '03'";
				BrowseInfo.ChangeSql(sql, "CD_CENTER", DbConnection, this);
			}
	
		}
		/// <summary>
		/// Reads the customer row again into a local DataSet. Region lookups are then filled from
		/// its CUS_PROV, CUS_CITY, CUS_COUNT and CUS_VILLAGE codes.
		/// </summary>
		private void GetArea(object key, PageStyle style)
		{
			string aSql = "";
			DataSet aDs = new DataSet();
			DataRow aRow =  fCustomer.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["CST_CUS_ID"], aDs);
			// Edit pages get full choice lists: all provinces (PCR_PARENT '-1'), then, for each
			// level that is filled, its children, picked by a PCR_LAYER length of 6, 9 or 12. For
			// example, a CUS_PROV of p loads the cities whose parent is p.
			if (style == PageStyle.Update)
			{
				aSql = "SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_PARENT = '-1'";
				BrowseInfo.ChangeSql(aSql, "CD_PROVINCE", DbConnection, this);
				if (aRow["CUS_PROV"].ToString() != null && aRow["CUS_PROV"].ToString() != "")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 6 AND PCR_PARENT = '{0}'",SqlText(aRow["CUS_PROV"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_CITY", DbConnection, this);
				}
				if (aRow["CUS_CITY"].ToString() != null && aRow["CUS_CITY"].ToString() != "")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 9 AND PCR_PARENT = '{0}'",SqlText(aRow["CUS_CITY"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_COUNT", DbConnection, this);
				}
				if (aRow["CUS_COUNT"].ToString() != null && aRow["CUS_COUNT"].ToString() != "")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 12 AND PCR_PARENT = '{0}'",SqlText(aRow["CUS_COUNT"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_VILLAGE", DbConnection, this);
				}

			}
			else if (style == PageStyle.View)
			{
				// View pages need only names, so each code that is set and is not -1 looks up its
				// single SYS_PCR row.
				if (aRow["CUS_PROV"].ToString() != null && aRow["CUS_PROV"].ToString() != "" && aRow["CUS_PROV"].ToString() != "-1")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE  PCR_ID = '{0}'",SqlText(aRow["CUS_PROV"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_PROVINCE", DbConnection, this);
				}
				if (aRow["CUS_CITY"].ToString() != null && aRow["CUS_CITY"].ToString() != "" && aRow["CUS_CITY"].ToString() != "-1")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'",SqlText(aRow["CUS_CITY"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_CITY", DbConnection, this);
				}
				if (aRow["CUS_COUNT"].ToString() != null && aRow["CUS_COUNT"].ToString() != "" && aRow["CUS_COUNT"].ToString() != "-1")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'",SqlText(aRow["CUS_COUNT"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_COUNT", DbConnection, this);
				}
				if (aRow["CUS_VILLAGE"].ToString() != null && aRow["CUS_VILLAGE"].ToString() != "" && aRow["CUS_VILLAGE"].ToString() != "-1")
				{
					aSql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'",SqlText(aRow["CUS_VILLAGE"].ToString()));
					BrowseInfo.ChangeSql(aSql, "CD_VILLAGE", DbConnection, this);
				}
			}

		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			// Only a posted update goes to the detail page, using CST_ID from the posted data.
			// Inserts and pages that have not been posted take the base page.
			if (isPost && style == PageStyle.Update)
				return "../Library/WebDetailPage.aspx?Source=ConsultService&ID="+PostDataSet.Tables[TableInfo.TableName].Rows[0]["CST_ID"].ToString();
			else 
				return base.GetDefaultPage(style, isPost);
		}
		#region IXmlData 成员

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
		public override string CharOrderFieldName    //自定义一个存储关键字
		{
			get {return CHAR_ORDER_FIELD_NAME;}
		}

		public override string GetOrderFieldName(int index)
		{
			// Index 0, negative indexes and indexes from 11 up return CST_CODE. For example, 3
			// gives CUS_REGION_CODE and 10 gives CST_SOURCE.
			if ( index < 1 || index >= fFieldNames.Length) return fFieldNames[0];
			return fFieldNames[index];
		}
		#endregion
	}
}
