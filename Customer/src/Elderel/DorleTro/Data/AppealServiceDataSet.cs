/*
 * Loads, lists and checks appeal records in EB_APPEAL, together with the linked customer in
 * EB_CUSTOMER and customer product in EB_CUSTOMER_PRODUCT. The constructor registers the three
 * table infos, the V_APPEAL list view, the not-empty constraints and the search fields, and the
 * framework overrides below are called from outside. FillUpdateTables loads the appeal row by key
 * first, because the customer and product keys are read from that row. It then fills code tables
 * for user names, areas, product category, centers and process history according to the page
 * style. GetArea fills the province, city, county and village code lists from the customer row.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using Elderel.Library2.Data;
using Elderel.Library2.Right;
using Elderel.Library2.Exceptions;
using System.Data.SqlClient;
using Elderel.Library2.Utility;


namespace Elderel.DorleTro.Data
{
	/// <summary>
	/// 投诉资料
	/// </summary>
	[DataSetAttribute("AppealService", Description="投诉资料", Author="author3", CreateDate = "2004-05-25")]
	public class AppealServiceDataSet:XmlDataSet
	{
		/// <summary>
		/// Matches the Source value in the URL built by GetDefaultPage.
		/// </summary>
		public const string CLASS_ALIAS_NAME = "AppealService";

		public AppealServiceDataSet()
		{
			this.TableName = "EB_APPEAL";
			this.KeyFields = "AP_ID";
			this.Fields = "*";

			this.TableInfo.ResolveDataSet = this;
			// Customer and product rows are loaded through these two table infos, which are added
			// to TableInfoCollection below.
			this.fCustomer = new SQLTableInfo("CUS_ID, CUS_NAME, CUS_SEX, CUS_EMAIL, CUS_POST, CUS_PROV, CUS_CITY, CUS_COUNT, CUS_VILLAGE, CUS_REGION_CODE, CUS_HOME_PHONE, CUS_OFFICE_PHONE, CUS_MOBILE_PHONE, CUS_CONFIRM_PHONE, CUS_ADDRESS, CUS_CAT, CUS_MEMO, CUS_CREATE_ID, CUS_CREATE_DATE, CUS_UPDATE_ID, CUS_UPDATE_DATE", "CUS_ID", "EB_CUSTOMER", this);
			this.fCustomerProduct = new SQLTableInfo("CP_ID, CP_CUS_ID, CP_CATEGORY, CP_CODE,CP_PRODUCE_DATE, CP_BUY_DATE, CP_INVOICE_NO, CP_INNER_NO, CP_OUTTER_NO, CP_COLD_CATE, CP_GUARANTEE_NO, CP_PRODUCT_LEVEL, CP_SOLD_COMPANY, CP_MACHINE_NO,CP_SOLD_PHONE, CP_MEMO", "CP_ID", "EB_CUSTOMER_PRODUCT", this);

			this.DefaultOrder = "DESC";
			this.ResourceFile = "";
			this.ResourceName = "Resx.Repair";

			DateSpanSearch.Add(this.MidSearches, "AP_CREATE_DATE");
			this.TableInfoCollection.Add(fCustomer);
			this.TableInfoCollection.Add(fCustomerProduct);
			// List pages read this view, and fFieldNames sorts by its columns.
			ViewInfo = new SQLTableInfo("AP_ID,AP_CODE,CUS_NAME, CUS_REGION_CODE, CUS_ADDRESS, CP_CODE, AP_CENTER_ID,AP_CREATE_ID,AP_WF_STATUS,AP_CREATE_DATE,AP_IS_APPEAL,CUS_HOME_PHONE,CUS_OFFICE_PHONE,CUS_MOBILE_PHONE","AP_ID","V_APPEAL",this);
			// The labels come from the Resx.Repair resource set above.
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_NAME", RcManager.GetString("CUS_NAME")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_REGION_CODE", RcManager.GetString("CUS_REGION_CODE")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER_PRODUCT", "CP_CATEGORY", RcManager.GetString("CP_CATEGORY")));
			MidSearchFields.Add("EB_CUSTOMER_PRODUCT","CP_CODE",RcManager.GetString("CP_CODE"),"CPCODE");
			// A search on CUS_HOME_PHONE matches any of the customer's three phone columns.
			this.MidSearches.Add("CUS_HOME_PHONE",new MultiTeleMidSearch());
			MidSearchFields.Add("EB_APPEAL","AP_CREATE_ID",RcManager.GetString("AP_CREATE_ID"),"UR");

			this.SupportData = true;
		}

		/// <summary>
		/// The two appeal tables are restricted by their AP_CENTER_ID owner field; every other
		/// table is marked Checked.
		/// </summary>
		protected override void SetRightProperties(DataRightEventArgs e)
		{
			e.RightType="com";
			if(e.TableName=="V_APPEAL" || e.TableName=="EB_APPEAL")
				e.OwnerField="AP_CENTER_ID";
			else
				e.Checked=true;
		}
		/// <summary>
		/// The V_APPEAL search fields are added before the base call, so the base list fill can use
		/// them.
		/// </summary>
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			MidSearchFields.Add("V_APPEAL","CP_CODE",RcManager.GetString("CP_CODE"),"CPCODE");
			MidSearchFields.Add("V_APPEAL","AP_CREATE_ID",RcManager.GetString("AP_CREATE_ID"),"UR");
			MidSearchFields.Add("V_APPEAL","AP_CENTER_ID","","CENTER");

			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}

		protected override void AddCodeTable(StringCollection codeTables)
		{
			base.AddCodeTable(codeTables);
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

			// Only categories whose PC_LAYER is three characters long go into CD_PROD_CATEGORY.
			string condition1 = string.Format("SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
			BrowseInfo.ChangeSql(condition1,"CD_PROD_CATEGORY",DbConnection,this);

			if (ViewInfo==null)
				BrowseInfo.ChangeSql(string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME  AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'", Tables[TableName].Rows[0]["RP_CENTER_ID"].ToString()), "CD_CENTER", DbConnection, this);
		}

		/// <summary>
		/// Needs the appeal row in Tables[TableName]. Update style loads the full province list
		/// plus the children of each level the customer has chosen; Detail style loads only the
		/// chosen names.
		/// </summary>
		private void GetArea(object key,PageStyle style)
		{
			string condition = "";
			DataSet ds = new DataSet();
			// The customer row is filled into a separate DataSet, so this data set's own
			// EB_CUSTOMER table is left untouched.
			DataRow customerRow = this.fCustomer.SetKeyValueAndFill(this.DbConnection, Tables[this.TableName].Rows[0]["AP_CUS_ID"], ds);
			if (style == PageStyle.Update)
			{
				
				// Provinces are the SYS_PCR rows whose parent is '-1'.
				condition = "SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_PARENT = '-1'";
				BrowseInfo.ChangeSql(condition, "CD_PROVINCE", DbConnection, this);
				if (customerRow["CUS_PROV"].ToString() != null && customerRow["CUS_PROV"].ToString()!= "")
				{
					// The length of PCR_LAYER picks the level: 6 gives cities under the province,
					// 9 counties under the city, and 12 villages under the county.
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 6 AND PCR_PARENT = '{0}'", customerRow["CUS_PROV"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_CITY", DbConnection, this);
				}

				if (customerRow["CUS_CITY"].ToString() != null && customerRow["CUS_CITY"].ToString()!= "")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 9 AND PCR_PARENT = '{0}'", customerRow["CUS_CITY"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_COUNT", DbConnection, this);
				}

				if (customerRow["CUS_COUNT"].ToString() != null && customerRow["CUS_COUNT"].ToString()!= "")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 12 AND PCR_PARENT = '{0}'", customerRow["CUS_COUNT"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_VILLAGE", DbConnection, this);
				}
			}
			else if (style == PageStyle.Detail)
			{
				// In Detail style, '-1' counts as unset, like an empty value, and loads no name.
				if (customerRow["CUS_PROV"].ToString() != null && customerRow["CUS_PROV"].ToString()!= "" && customerRow["CUS_PROV"].ToString()!= "-1")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE  PCR_ID = '{0}'", customerRow["CUS_PROV"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_PROVINCE", DbConnection, this);
				}

				if (customerRow["CUS_CITY"].ToString() != null && customerRow["CUS_CITY"].ToString()!= "" && customerRow["CUS_CITY"].ToString()!= "-1")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", customerRow["CUS_CITY"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_CITY", DbConnection, this);
				}

				if (customerRow["CUS_COUNT"].ToString() != null && customerRow["CUS_COUNT"].ToString()!= "" && customerRow["CUS_COUNT"].ToString()!= "-1")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", customerRow["CUS_COUNT"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_COUNT", DbConnection, this);
				}

				if (customerRow["CUS_VILLAGE"].ToString() != null && customerRow["CUS_VILLAGE"].ToString()!= "" && customerRow["CUS_VILLAGE"].ToString()!= "-1")
				{
					condition = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", customerRow["CUS_VILLAGE"].ToString());
					BrowseInfo.ChangeSql(condition, "CD_VILLAGE", DbConnection, this);
				}
			}
		}

		/// <summary>
		/// The appeal row must be loaded first, because AP_CUS_ID and AP_PROD_ID are read from it.
		/// Delete style stops after these three loads.
		/// </summary>
		protected override void FillUpdateTables(object key, PageStyle style)
		{
			this.TableInfo.SetKeyValueAndFill(this.DbConnection, key, this);
			this.fCustomer.SetKeyValueAndFill(this.DbConnection, Tables[this.TableName].Rows[0]["AP_CUS_ID"], this);			
			this.fCustomerProduct.SetKeyValueAndFill(this.DbConnection, Tables[this.TableName].Rows[0]["AP_PROD_ID"], this);

			if (style == PageStyle.Delete)
				return;

			this.MidSearchFields.FillDataSet(this);

			DataRow row = Tables[this.TableName].Rows[0];
			string condition1, condition2,condition3,condition4,condition5;
			// Builds a quoted list of the creator and updater ids, so that both names are fetched
			// in one query.
			string idString = "'" + row["AP_CREATE_ID"].ToString() + "', '" + row["AP_UPDATE_ID"].ToString() + "'";
			condition1 = string.Format("SELECT DISTINCT USER_ID CODE_VALUE,USER_NAME CODE_NAME FROM UR_USERS WHERE USER_ID IN({0})", idString);
			BrowseInfo.ChangeSql(condition1, "UR_USERS", DbConnection, this);
			if (style == PageStyle.Detail || style == PageStyle.Update)
			{
				//----------------------------
				//获取填写省市区信息
				//----------------------------
				GetArea(key,style);
			
				// Needs the product row filled above; its CP_CODE is looked up as a PC_ID.
				condition2 = string.Format("select CODE_VALUE = PC_ID,CODE_NAME = PC_NAME from SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'", Tables[this.fCustomerProduct.TableName].Rows[0]["CP_CODE"].ToString());
				BrowseInfo.ChangeSql(condition2, "CUST_PROD_CODE", DbConnection, this);

				// Detail and Update list the centers of repairs made on this appeal's product.
				condition3 = string.Format("SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID IN (SELECT RP_CENTER_ID FROM EB_REPAIR WHERE RP_CP_ID ='{0}')", Tables[this.TableInfo.TableName].Rows[0]["AP_PROD_ID"].ToString());
				BrowseInfo.ChangeSql(condition3, "CD_CENTER", DbConnection, this);
			}

			if (style == PageStyle.Update)
			{
				// Update style also loads the organizations with ORG_LEVEL '03' under the same
				// CD_CENTER name.
				condition4 = string.Format("SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_LEVEL = '03'");
				BrowseInfo.ChangeSql(condition4, "CD_CENTER", DbConnection, this);
			}
			// The process history is loaded for every style except Delete, newest first, with the
			// key quote-doubled.
			condition5 = string.Format("SELECT * FROM EB_APPEAL_PROCESS WHERE APP_AP_ID = '{0}' ORDER BY APP_PROCESS_DATE DESC", key.ToString().Replace("'", "''"));
			
			BrowseInfo.ChangeSql(condition5, "EB_APPEAL_PROCESS", DbConnection, this);
		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			// After an update is posted, the user is sent to the detail page of the saved AP_ID,
			// read from PostDataSet.
			if (isPost && style == PageStyle.Update)
				return "../Library/WebDetailPage.aspx?Source=AppealService&ID=" + PostDataSet.Tables[TableInfo.TableName].Rows[0]["AP_ID"].ToString();
			return base.GetDefaultPage(style, isPost);
		}

		/// <summary>
		/// GetXslFile indexes this array by the numeric PageStyle value, so the entries must follow
		/// the enum order. Positions 0 and 3 give an empty string, and a value of 6 or more throws
		/// IndexOutOfRangeException.
		/// </summary>
		private string[] IeXslFiles=new string[]{"","CustomerCall/AppealServiceInsert.xslt","CustomerCall/AppealServiceUpdate.xslt","","CustomerCall/AppealServiceDetail.xslt","CustomerCall/AppealServiceList.xslt"};

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}

		private const string CHAR_ORDER_FIELD_NAME = "AP_CODE";
		public override string CharOrderFieldName
		{
			get
			{
				return CHAR_ORDER_FIELD_NAME;
			}
		}

		/// <summary>
		/// Entry 0 is the fallback used by GetOrderFieldName, and entry 1 repeats it, so index 1
		/// also sorts by AP_CODE.
		/// </summary>
		private string[] fFieldNames = new string[]{
													 "AP_CODE",
													 "AP_CODE",
													 "AP_CENTER_ID",
													 "CUS_NAME",
													 "CUS_REGION_CODE",
													 "CUS_ADDRESS",
													 "CP_CODE",
													 "AP_WF_STATUS",
													 "AP_CREATE_ID",
													 "AP_CREATE_DATE",
													 "CUS_HOME_PHONE",
													 "CUS_OFFICE_PHONE",
													 "CUS_MOBILE_PHONE",
													 "AP_IS_APPEAL"
												   };
		/// <summary>
		/// Example: index 3 gives CUS_NAME; index 0, a negative index or 14 and above give AP_CODE.
		/// </summary>
		public override string GetOrderFieldName(int index)
		{
			if (index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];
			return this.fFieldNames[index];
		}		

		private SQLTableInfo fCustomer;
		private SQLTableInfo fCustomerProduct;
		public class MultiTeleMidSearch:IMidSearch
		{
			/// <summary>
			/// Example: a value of 123 gives (CUS_HOME_PHONE = '123' OR CUS_OFFICE_PHONE = '123' OR
			/// CUS_MOBILE_PHONE = '123').
			/// </summary>
			public string GetCondition(string fieldName,string fieldValue)
			{
				string safeValue = fieldValue == null ? null : fieldValue.Replace("'", "''");
				return string.Format("(CUS_HOME_PHONE = '{0}' OR  CUS_OFFICE_PHONE = '{0}' OR CUS_MOBILE_PHONE = '{0}')",safeValue);
			}
		}
	}
}
