/*
 * Defines data sets for repair bills and their process notes, built on XmlDataSet.
 * RepairServiceDataSet ties the EB_REPAIR table to its customer table (EB_CUSTOMER) and
 * customer-product table (EB_CUSTOMER_PRODUCT), and lists through the V_REPAIR view limited to
 * RP_CUSTOMER_TYPE '01'. Filling an update or detail page loads the repair row first, then uses
 * its RP_CUS_ID and RP_CP_ID to load the other two tables, then adds lookup tables for region,
 * centre and user fields. Three subclasses change the XSLT files, and the centre and shop variants
 * also add a list filter on bill kind and status. RepairServiceProcess manages EB_REPAIR_PROCESS
 * notes linked by RPP_RP_ID: it assigns an id and a timestamp on insert and, after a post,
 * redirects to the parent repair's detail page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Right;
using Elderel.Library2.Web;

namespace Elderel.DorleTro.Data
{
	public class RepairServiceDataSet : XmlDataSet
	{
		/// <summary>
		/// Reported by CharOrderFieldName; FillUpdateTables also reads this column as the bill code
		/// whose prefix picks a shop capability column.
		/// </summary>
		private const string CHAR_ORDER_FIELD_NAME = "RP_CODE";
		/// <summary>
		/// Order columns looked up by GetOrderFieldName; entry 0 is the fallback for out-of-range
		/// indexes.
		/// </summary>
		private string[] fFieldNames = new string[] {"RP_CODE", 
					   "RP_CODE",
					   "CUS_NAME",
					   "CUS_REGION_CODE",
					   "CUS_ADDRESS",
					   "CP_CODE",
					   "RP_BILL_STATUS",
					   "RP_CENTER_ID",
					   "RP_SHOP_ID",
					   "RP_CREATE_ID",  
					   "RP_CREATE_DATE",  
					   "RP_FINISH_DATE",  
					   "RP_REPAIR_DATE",  
					   "CUS_HOME_PHONE",
					   "CUS_OFFICE_PHONE",    
					   "CUS_MOBILE_PHONE", 
					   "RP_BILL_KIND",
					   "RP_SOURCE"
					   };
		/// <summary>
		/// Customer table keyed by CUS_ID, loaded from the repair row's RP_CUS_ID in
		/// FillUpdateTables and GetArea.
		/// </summary>
		public SQLTableInfo fCustomer;
		/// <summary>
		/// Customer product table keyed by CP_ID, loaded from the repair row's RP_CP_ID.
		/// </summary>
		public SQLTableInfo fCustomerProduct;

		public RepairServiceDataSet() : base()
		{
			// The main table is EB_REPAIR keyed on RP_ID, while lists read from the V_REPAIR view
			// set below.
			TableName = "EB_REPAIR";
			KeyFields = "RP_ID";
			Fields = "*";
			
			TableInfo.ResolveDataSet = this;
			// Only the listed customer columns are read and written; the product table takes all
			// columns.
			fCustomer = new SQLTableInfo("CUS_ID, CUS_NAME, CUS_SEX, CUS_EMAIL, CUS_POST, CUS_PROV, CUS_CITY, CUS_COUNT, CUS_VILLAGE, CUS_REGION_CODE, CUS_HOME_PHONE, CUS_OFFICE_PHONE, CUS_MOBILE_PHONE, CUS_CONFIRM_PHONE, CUS_ADDRESS, CUS_CAT, CUS_MEMO, CUS_CREATE_ID, CUS_CREATE_DATE, CUS_UPDATE_ID, CUS_UPDATE_DATE,CUS_IDENTITY_CARD", "CUS_ID", "EB_CUSTOMER", this);
			fCustomerProduct = new SQLTableInfo("*","CP_ID", "EB_CUSTOMER_PRODUCT",this);

			DefaultOrder = "DESC";
			
			ResourceFile = "";
			ResourceName = "Resx.Repair";
			TableInfoCollection.Add(fCustomer);
			TableInfoCollection.Add(fCustomerProduct);
			ViewInfo = new SQLTableInfo("*", "RP_ID", "V_REPAIR", this);

			// Customer name, region code and sex must be non-empty, and name is capped at 20
			// characters and region code at 10; field names come through RcManager.
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_NAME", RcManager.GetString("CUS_NAME")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_REGION_CODE", RcManager.GetString("CUS_REGION_CODE")));
			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER", "CUS_SEX", RcManager.GetString("CUS_SEX")));
			Constraints.Add(new StringLengthConstraint("EB_CUSTOMER", "CUS_NAME",RcManager.GetString("CUS_NAME"),20));
			Constraints.Add(new StringLengthConstraint("EB_CUSTOMER", "CUS_REGION_CODE",RcManager.GetString("CUS_REGION_CODE"),10));
			
			// Each of the three date columns gets a date-span search entry in MidSearches.
			DateSpanSearch.Add(this.MidSearches, "RP_CREATE_DATE");
			DateSpanSearch.Add(this.MidSearches, "RP_FINISH_DATE");
			DateSpanSearch.Add(this.MidSearches, "RP_REPAIR_DATE");

			Constraints.Add(new NotEmptyConstraint("EB_CUSTOMER_PRODUCT", "CP_CATEGORY", RcManager.GetString("CP_CATEGORY")));
			
			// A search on CUS_HOME_PHONE matches the value against the home, office or mobile
			// phone.
			MidSearches.Add("CUS_HOME_PHONE", new MultiTeleMidSearch());

			MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_CODE", RcManager.GetString("CP_CODE"), "CPCODE");
			MidSearchFields.Add("EB_REPAIR","RP_SHOP_ID",RcManager.GetString("RP_SHOP_ID"), "WD");
			SupportData = true;
		}

		/// <summary>
		/// Access checks on the repair table and its view go through the RP_OWNER_ID column; every
		/// other table is marked as already checked.
		/// </summary>
		protected override void SetRightProperties(DataRightEventArgs e)
		{
			e.RightType = "com";
			if (e.TableName == "V_REPAIR" || e.TableName == "EB_REPAIR") e.OwnerField = "RP_OWNER_ID";
			else e.Checked = true;
		}

		/// <summary>
		/// Loads the process notes and used spare parts of the bill whose id is key, each into a
		/// table named after its source, before the base class adds its own detail tables. Spare
		/// parts are left-joined to SYS_FITTINGS, so a part with no matching fitting row still
		/// appears.
		/// </summary>
		protected override void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, Object key)
		{
			string mySql = string.Format("SELECT * FROM EB_REPAIR_PROCESS WHERE RPP_RP_ID = '{0}'", 
				key.ToString().Replace("'", "''"));
			BrowseInfo.ChangeSql(mySql, "EB_REPAIR_PROCESS", DbConnection, this); 

			mySql = string.Format("SELECT * FROM EB_REPAIR_SPAIRS LEFT OUTER JOIN SYS_FITTINGS ON FT_ID = RPS_FT_ID WHERE RPS_RP_ID = '{0}'", 
				key.ToString().Replace("'", "''"));
			BrowseInfo.ChangeSql(mySql, "EB_REPAIR_SPAIRS", DbConnection, this); 

			base.AddDetailListTable(detailTables, detailCodeTables, key);
		}

		/// <summary>
		/// Registers lookups for the view's code, creator, centre and shop columns, then adds
		/// RP_CUSTOMER_TYPE = '01' to the filter. An empty sqlCon becomes a whole where clause, and
		/// a non-empty one must already hold its own where; for example, " where CP_CODE='A'"
		/// becomes " where CP_CODE='A' AND RP_CUSTOMER_TYPE = '01'".
		/// </summary>
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order,
			int pageNumber, int pageSize, bool isPost)
		{
			MidSearchFields.Add("V_REPAIR", "CP_CODE", RcManager.GetString("CP_CODE"),"CPCODE");
			MidSearchFields.Add("V_REPAIR", "RP_CREATE_ID", RcManager.GetString("RP_CREATE_ID"),"UR");
			MidSearchFields.Add("V_REPAIR", "RP_CENTER_ID", RcManager.GetString("RP_CENTER_ID"), "CENTER");
			MidSearchFields.Add("V_REPAIR","RP_SHOP_ID",RcManager.GetString("RP_SHOP_ID"), "WD");
			
			if(sqlCon == string.Empty)
				sqlCon = " where RP_CUSTOMER_TYPE = '01'";
			else
				sqlCon += " AND RP_CUSTOMER_TYPE = '01'";

			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}


		/// <summary>
		/// Adds the fixed code tables after the base ones, then two computed tables: product
		/// categories whose PC_LAYER has length 3, and a one-row EB_CONFIG table whose ST_SOURCE
		/// holds this data set's alias name.
		/// </summary>
		protected override void AddCodeTable(StringCollection codeTables)
		{
			base.AddCodeTable(codeTables);
			
			codeTables.Add("CD_SEX");
			codeTables.Add("CD_REPAIR_SOURCE");
			codeTables.Add("CD_REPAIR_CATEGORY");
			codeTables.Add("CD_REPAIR_PRIORITY");
			codeTables.Add("CD_PERSONAL_SERVICE");
			codeTables.Add("CD_PROMISE_TIMESPAN");
			codeTables.Add("CD_COLD_CATE");
			codeTables.Add("CD_PRODUCT_LEVEL");
			codeTables.Add("CD_CUSTOMER_CATEGORY");
			codeTables.Add("CD_REPAIR_BILL_STATUS");
            codeTables.Add("CD_REPAIR_GUARANTEE_TYPE");
			codeTables.Add("CD_SERVICE_TYPE");
			codeTables.Add("CD_GO_HOME");
			codeTables.Add("CD_FITTINGS_COLOR");
			codeTables.Add("CD_REPAIR_LEVEL");
			codeTables.Add("CD_REPAIR_BILL_KIND");
			codeTables.Add("CD_REPAIR_REPORT_TYPE");
			codeTables.Add("CD_VIP_CATEGORY");
			codeTables.Add("CD_FACTORY_COLOR");

			String mySql = string.Format("SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
			BrowseInfo.ChangeSql(mySql, "CD_PROD_CATEGORY", DbConnection, this); 
			
			//添加一个临时的Code表，来源
			DataTable dt = DataSetUtil.CreateDataTable("EB_CONFIG", "ST_SOURCE");
			dt.Rows.Add(new object[]{CustomAttribute.AliasName});
			Tables.Add(dt);
		}

		/// <summary>
		/// Loads the repair row for key and stops with an ErrorPageException when the bill is
		/// missing or its RP_CUSTOMER_TYPE is not '01'. It then loads the linked customer and
		/// product. Export pages stop there; detail and update pages go on to the dispatch check
		/// and the lookup tables.
		/// </summary>
		protected override void FillUpdateTables(Object key, PageStyle style)
		{
			TableInfo.SetKeyValueAndFill(DbConnection, key, this);

			// No row for key means the bill no longer exists, and the thrown exception puts the
			// error text in place of the page.
			if(Tables[TableName].Rows.Count == 0)
			{
				ErrorPageException error = new ErrorPageException();
				error.ErrorBody = "错误的数据访问方式:<br>1.如果是收藏夹或主页中的客服网址中含有 ?ID= 字样,请点系统首页后重新收藏。<br>2.请不要不处理完单据后点后退<br>如有问题请与系统管理员联系";
				error.ErrorTitle = "维修单已经不存在";
				throw(error);
			}
			if (Tables[TableName].Rows[0]["RP_CUSTOMER_TYPE"].ToString() != "01")
			{
				ErrorPageException error = new ErrorPageException();
				error.ErrorBody = "非个人机";
				error.ErrorTitle = "必须是个人机";
				throw(error);
			}


			// These loads must come after the checks above, because both keys are read from the
			// first repair row.
			fCustomer.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["RP_CUS_ID"], this);
			fCustomerProduct.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["RP_CP_ID"], this);

			// An export needs only the three data tables, so no lookup tables are added.
			if (style == PageStyle.ExportPage) return;

			if(style == PageStyle.Detail)
			{
				DataRow myRow = Tables["EB_REPAIR"].Rows[0];
				// The assigned shop is checked only on a detail page, and only for a bill whose
				// kind is not '01' and whose status is '01'.
				if(myRow["RP_BILL_KIND"].ToString() != "01" && myRow["RP_BILL_STATUS"].ToString()== "01")
				{
					string checkCode = myRow[CHAR_ORDER_FIELD_NAME].ToString();
					string shopField = "";
					// The bill code's prefix picks which EB_SHOP column flags the shop's support
					// for that business. For example, a code starting with KTWX reads
					// SHOP_BUSINESS_KIND_A, and a code matching none of the three prefixes reads
					// SHOP_BUSINESS_KIND_R.
					if(checkCode.Substring(0,4) == "KTAZ")
						shopField = "SHOP_BUSINESS_KIND_I";
					else if (checkCode.Substring(0,4) == "KTWX")
						shopField = "SHOP_BUSINESS_KIND_A";
					else if (checkCode.Substring(0,5) == "XYJWX")
						shopField = "SHOP_BUSINESS_KIND_X";
					else 
						shopField = "SHOP_BUSINESS_KIND_R";

					// The column name comes from the fixed choices above, and only the shop id is
					// quoted. Any result other than the string "1" stops the dispatch with an
					// error.
					string shopId = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("SELECT {0} FROM EB_SHOP WHERE SHOP_ID = '{1}'", shopField, myRow["RP_SHOP_ID"].ToString().Replace("'", "''")), DbConnection));
					if(shopId != "1")
					{
						ErrorPageException error = new ErrorPageException();
						error.ErrorBody = "对不起，此维修站不能处理该业务，请选择其他维修站。";
						error.ErrorTitle = "派工错误";
						throw(error);
					}
				
				}
			}

			// Detail and update pages both need the region lookups, plus user lookups for the
			// creator and updater columns of all three tables; FillDataSet then adds those lookups
			// to this data set.
			if(style == PageStyle.Detail || style == PageStyle.Update)
			{
				GetArea(key,style);

				if(style == PageStyle.Detail)
				{
					// On detail pages, the centre list holds only centres that appear on any
					// repair of the same customer product.
					string santHeDirectory = string.Format("SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID IN (SELECT RP_CENTER_ID FROM EB_REPAIR WHERE RP_CP_ID ='{0}')",Tables[TableInfo.TableName].Rows[0]["RP_CP_ID"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(santHeDirectory,"CD_CENTER",DbConnection,this);
				}

				MidSearchFields.Add("EB_REPAIR", "RP_CREATE_ID", "创建人", "UR");
				MidSearchFields.Add("EB_REPAIR", "RP_UPDATE_ID", "修改人", "UR");
				MidSearchFields.Add("EB_CUSTOMER", "CUS_CREATE_ID", "创建人", "UR");
				MidSearchFields.Add("EB_CUSTOMER", "CUS_UPDATE_ID", "修改人", "UR");
				MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_CREATE_ID", "创建人", "UR");
				MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_UPDATE_ID", "修改人", "UR");
				MidSearchFields.FillDataSet(this);

			}
			if(style == PageStyle.Update)
			{
				// Update pages instead offer every organisation at level '03' as a centre.
				string scriptLib = "SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_LEVEL = '03'";
				BrowseInfo.ChangeSql(scriptLib, "CD_CENTER", DbConnection, this);
			}
		}

		/// <summary>
		/// Fills the area code tables for the customer of the current repair. The customer row is
		/// loaded into a separate DataSet, not into this one, so the EB_CUSTOMER table already
		/// filled is left as it is.
		/// </summary>
		private void GetArea(Object key, PageStyle style)
		{
			string mySql = "";
			DataSet ds=new DataSet();
			DataRow custRow = fCustomer.SetKeyValueAndFill(DbConnection, Tables[TableName].Rows[0]["RP_CUS_ID"], ds);
			// Update pages list every province (PCR_PARENT '-1') and, for each level the customer
			// has set, the children of that level. PCR_LAYER grows by three characters per level:
			// 6 for CD_CITY, 9 for CD_COUNT and 12 for CD_VILLAGE.
			if(style == PageStyle.Update)
			{

				mySql = "SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_PARENT = '-1'";
				BrowseInfo.ChangeSql(mySql ,"CD_PROVINCE", DbConnection, this); 
				if (custRow["CUS_PROV"].ToString() != null && custRow["CUS_PROV"].ToString() != "") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 6 AND PCR_PARENT = '{0}'", custRow["CUS_PROV"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_CITY", DbConnection, this);
				}
				if (custRow["CUS_CITY"].ToString() != null && custRow["CUS_CITY"].ToString() != "") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 9 AND PCR_PARENT = '{0}'", custRow["CUS_CITY"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_COUNT", DbConnection, this);
				}
				if (custRow["CUS_COUNT"].ToString() != null && custRow["CUS_COUNT"].ToString() != "") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 12 AND PCR_PARENT = '{0}'", custRow["CUS_COUNT"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_VILLAGE", DbConnection, this);
				}
			}
			else if(style == PageStyle.Detail)
			{
				// Detail pages need only the names of the chosen areas, so each table holds just
				// the customer's own entry; an empty or '-1' value leaves that table unfilled.
				if (custRow["CUS_PROV"].ToString() != null && custRow["CUS_PROV"].ToString() != ""&& custRow["CUS_PROV"].ToString() != "-1") 
				{
					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE  PCR_ID = '{0}'", custRow["CUS_PROV"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_PROVINCE", DbConnection, this); 
				}
				if (custRow["CUS_CITY"].ToString() != null && custRow["CUS_CITY"].ToString() != ""&& custRow["CUS_CITY"].ToString() != "-1") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", custRow["CUS_CITY"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_CITY", DbConnection, this);
				}
				if (custRow["CUS_COUNT"].ToString() != null && custRow["CUS_COUNT"].ToString() != ""&& custRow["CUS_COUNT"].ToString() != "-1") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", custRow["CUS_COUNT"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_COUNT", DbConnection, this);
				}
				if (custRow["CUS_VILLAGE"].ToString() != null && custRow["CUS_VILLAGE"].ToString() != ""&& custRow["CUS_VILLAGE"].ToString() != "-1") 
				{

					mySql = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_ID = '{0}'", custRow["CUS_VILLAGE"].ToString().Replace("'", "''"));
					BrowseInfo.ChangeSql(mySql ,"CD_VILLAGE", DbConnection, this);
				}
			}
		}
		/// <summary>
		/// Before saving, copies the customer name and product category into the repair row, and
		/// stamps the current user and time on whichever of the three tables is being written.
		/// RP_CP_CODE is read from the posted product table, not the loaded one.
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.TableName)
			{
				case "EB_REPAIR":
					e.Row["RP_CUS_NAME"] = Tables["EB_CUSTOMER"].Rows[0]["CUS_NAME"];
					e.Row["RP_CP_CATEGORY"] = Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"];
					e.Row["RP_CP_CODE"] = PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"];
					e.Row["RP_UPDATE_ID"] = Info.UserID;
					e.Row["RP_UPDATE_DATE"] = DateTime.Now;
					break;
				case "EB_CUSTOMER":
					e.Row["CUS_UPDATE_ID"] = Info.UserID;
					e.Row["CUS_UPDATE_DATE"] = DateTime.Now;
					break;
				case "EB_CUSTOMER_PRODUCT":
					e.Row["CP_UPDATE_ID"] = Info.UserID;
					e.Row["CP_UPDATE_DATE"] = DateTime.Now;
					break;
			}
		}

		public override string CharOrderFieldName
		{
			get
			{
				return CHAR_ORDER_FIELD_NAME;
			}
		}
	
		/// <summary>
		/// Index 0, or any index outside 1 to Length-1, gives the first field, RP_CODE; for
		/// example, index 2 gives CUS_NAME.
		/// </summary>
		public override string GetOrderFieldName(int index)
		{
			if(index < 1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			else
				return fFieldNames[index];
		}

		/// <summary>
		/// Builds the same three-phone OR condition as ConPhoneMidSearch, without the region
		/// filter.
		/// </summary>
		public class MultiTeleMidSearch: IMidSearch
		{
			public string GetCondition(string fieldName,string fieldValue)
			{
				return  string.Format("(CUS_HOME_PHONE = '{0}' OR  CUS_OFFICE_PHONE = '{0}' OR CUS_MOBILE_PHONE = '{0}')",fieldValue.Replace("'", "''"));
			}
		}
	}

	[DataSetAttribute("RepairService",
		Description="维修资料",
		Author="devA",
		CreateDate="2004-03-11")]
	public class RepairServiceHeadDataSet : RepairServiceDataSet
	{
		/// <summary>
		/// Hides the inherited alias constant with this data set's own alias.
		/// </summary>
		public new const string CLASS_ALIAS_NAME = "RepairService";
		/// <summary>
		/// XSLT paths indexed by the integer value of PageStyle; an empty entry gives an empty path
		/// for that style.
		/// </summary>
		private string[] IeXslFiles = new string[]{"",
					     "CustomerCall/RepairServiceInsert.xslt",
					     "CustomerCall/RepairServiceUpdate.xslt",
					     "",
						   "CustomerCall/RepairServiceDetail.xslt",
						   "CustomerCall/RepairServiceList.xslt"};

		public RepairServiceHeadDataSet() : base()
		{
			this.SupportFunction = true;
			this.FunctionKey = "5";
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
	}

	[DataSetAttribute("RepairServiceCenter",
		Description="维修中心创建维修资料",
		Author="devB",
		CreateDate="2004-03-11")]
	public class RepairServiceCenterDataSet : RepairServiceDataSet
	{
		public new const string CLASS_ALIAS_NAME = "RepairServiceCenter";
		private string[] IeXslFiles = new string[]{"",
					     "CustomerCall/RepairServiceInsert.xslt",
					     "CustomerCall/RepairServiceCenterUpdate.xslt",
					     "",
						   "CustomerCall/RepairServiceDetail.xslt",
						   "CustomerCall/RepairServiceList.xslt"};

		public RepairServiceCenterDataSet() : base()
		{
		}
		/// <summary>
		/// Adds bill kind '02' with status '01' to the incoming filter through
		/// StringUtil.GetSqlCon. The base override then also adds the customer-type filter.
		/// </summary>
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order,
			int pageNumber, int pageSize, bool isPost)
		{
			sqlCon = StringUtil.GetSqlCon(sqlCon, "RP_BILL_KIND='02' AND RP_BILL_STATUS = '01'");
			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}


		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
	}

	[DataSetAttribute("RepairServiceShop",
		Description="维修站创建维修资料",
		Author="devB",
		CreateDate="2004-03-11")]
	public class RepairServiceShopDataSet : RepairServiceDataSet
	{
		public new const string CLASS_ALIAS_NAME = "RepairServiceShop";
		private string[] IeXslFiles = new string[]{"",
					     "CustomerCall/RepairServiceInsert.xslt",
					     "CustomerCall/RepairServiceShopUpdate.xslt",
					     "",
																"CustomerCall/RepairServiceDetail.xslt",
																"CustomerCall/RepairServiceList.xslt"};

		public RepairServiceShopDataSet() : base()
		{
		}

		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order,
			int pageNumber, int pageSize, bool isPost)
		{
			// Same as the centre variant, but for bill kind '03'.
			sqlCon = StringUtil.GetSqlCon(sqlCon, "RP_BILL_KIND='03' AND RP_BILL_STATUS = '01'");
			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
	}

	[DataSetAttribute("RepairServiceProcess",
		 Description="维修服务进程",
		 Author="devA",
		 CreateDate="2004-05-10")]
	public class RepairServiceProcess : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairServiceProcess";
		/// <summary>
		/// The parent repair id column: it is the order field, it is preset on new notes, and it is
		/// the ID in the post redirect.
		/// </summary>
		private const string CHAR_ORDER_FIELD_NAME = "RPP_RP_ID";

		private string[] IeXslFiles = new string[]{"",
					     "RepairServiceProcess/RepairProcessInsert.xslt",
					     "RepairServiceProcess/RepairProcessUpdate.xslt",
					     "",
						   "RepairServiceProcess/RepairProcessDetail.xslt",
						   "RepairServiceProcess/RepairProcessList.xslt"};
		/// <summary>
		/// Order columns for GetOrderFieldName; out-of-range indexes fall back to RPP_RP_ID.
		/// </summary>
		private string[] fFieldNames = new string[] {"RPP_RP_ID",
					   "RPP_PROCESS_NOTE",
					   "RPP_PROCESS_DATE"};


		public RepairServiceProcess() : base()
		{
			TableName = "EB_REPAIR_PROCESS";
			KeyFields = "RPP_ID";
			// Only these four columns are read and written.
			Fields = "RPP_ID,RPP_RP_ID,RPP_PROCESS_NOTE,RPP_PROCESS_DATE";
			TableInfo.ResolveDataSet = this;
			DateSpanSearch.Add(this.MidSearches, "RPP_PROCESS_DATE");

			ResourceFile = "";
			ResourceName = "Resx.RepairProcess";
		}
			protected override void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, Object key)
	{
			base.AddDetailListTable(detailTables, detailCodeTables, key);

	}
	protected override void FillUpdateTables(Object key, PageStyle style)
	{
		base.FillUpdateTables(key, style);
	}

		/// <summary>
		/// On the first, non-posted request, puts the RP_ID query parameter into the parent id of
		/// the row the base call prepares, so the base call must run first.
		/// </summary>
		protected override void FillInsertTables(bool isPost)
		{
			base.FillInsertTables(isPost);
		
			if (!isPost)
			{
				// A missing RP_ID parameter makes ToString throw on the null value.
				string rpID = (string)(Request.QueryString["RP_ID"].ToString());
				Tables[TableName].Rows[0][CHAR_ORDER_FIELD_NAME] = rpID;
			}
		}

		/// <summary>
		/// On insert, takes a new RPP_ID from UniIdProc for EB_REPAIR_PROCESS and stamps the
		/// current time as the process date; updates change nothing here.
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{

		switch (e.Status)
		{
			case UpdateKind.Insert:
				e.Row["RPP_ID"] = UniIdProc.Execute(DbConnection, "EB_REPAIR_PROCESS");
				e.Row["RPP_PROCESS_DATE"] = DateTime.Now;

				break;
			case UpdateKind.Update:

				break;
		}

	}
		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}

		public override string CharOrderFieldName
		{
			get
			{
				return CHAR_ORDER_FIELD_NAME;
			}
		}
		public override string GetOrderFieldName(int index)
		{
			if(index < 1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			else
				return fFieldNames[index];
		}

		/// <summary>
		/// After a post, sends the browser to the parent repair's detail page, with RPP_RP_ID as
		/// its ID, instead of the base default page.
		/// </summary>
		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			if (isPost)
				return "../Library/WebDetailPage.aspx?Source=RepairService&ID=" + Tables[TableName].Rows[0][CHAR_ORDER_FIELD_NAME].ToString();
			return base.GetDefaultPage(style, isPost);
		}

	}
}
