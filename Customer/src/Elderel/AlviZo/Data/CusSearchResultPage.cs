/*
 * Fills the result page of a customer search, in a general variant and in two variants for
 * creating repair bills at a center or at a shop. SetOtherData is the hook that fills the result
 * data set. It loads code tables through ProcessCodeTables. When zero or one customer was found,
 * it loads that customer's region rows through ProcessMidSearchs and picks a single-customer form;
 * otherwise it picks a list form. The center and shop subclasses first stamp the first EB_REPAIR
 * row with organization ids and a bill kind. They also narrow CD_CENTER and CD_SHOP to those
 * organizations. The shop variant carries its ids in fields from SetOtherData into
 * ProcessCodeTables, so that call order matters.
 */
using System;
using System.Data;
using System.Web.UI;
using Elderel.Library2.Data;

namespace Elderel.AlviZo.Data
{	
	#region CusSearchResultPage

	/// <summary>
	/// 填写单据之前的查找客户数据的页面例子
	/// </summary>

	[WebPage("CusSearchResultPage", Description = "填写单据之前的查找客户数据的页面例子", Author = "DeveloperA", CreateDate = "2004-2-2")]
	public class CusSearchResultPage : Elderel.Customer.Page.IFSearchCusBasePage
	{

        public const string ALIAS_NAME="CusSearchResultPage";

	

		/// <summary>
		/// Registers mid-search handlers under the keys ConName, ConPhone and MachineNo. Every
		/// subclass gets them, since each one chains to this constructor.
		/// </summary>
		public CusSearchResultPage(System.Web.UI.Page webPage) : base(webPage)
		{
			MidSearchs.Add("ConName", new ConNameMidSearch());
			MidSearchs.Add("ConPhone", new ConPhoneMidSearch());
			MidSearchs.Add("MachineNo", new MachineNoMidSearch());
		}

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal. A null value
		/// becomes an empty string through Convert.ToString.
		/// </summary>
		protected static string EscapeSql(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Calls the base first, so the stylesheet path set here replaces any value the base
		/// assigns.
		/// </summary>
		protected override void InitializeData()
		{
            base.InitializeData();

            IeXslFile = "CustomerCall\\SearchCus.xslt";
		}

		/// <summary>
		/// General variant: code tables first, then one blank row each in EB_APPEAL and
		/// EB_CONSULTING for the form, then a form chosen by customer count.
		/// </summary>
		protected override void SetOtherData(EmptyXmlDataSet resultDataSet, string SearchType, string SearchCon, int CustNum, IDbConnection dbConnection)
		{
            //初始化数据集			
            SQLTableInfo Sti = new SQLTableInfo();
            // The call is virtual, so the center and shop subclasses load their own code lists
            // here.
            ProcessCodeTables(resultDataSet,dbConnection);

            //添加诉求缺省行
            Sti.ChangeSql("SELECT * FROM EB_APPEAL WHERE 0=1", "EB_APPEAL", dbConnection, resultDataSet);
            resultDataSet.Tables["EB_APPEAL"].Rows.Add(resultDataSet.Tables["EB_APPEAL"].NewRow());
            
            //添加咨询缺省行
            Sti.ChangeSql("SELECT * FROM EB_CONSULTING WHERE 0=1", "EB_CONSULTING", dbConnection, resultDataSet);
            resultDataSet.Tables["EB_CONSULTING"].Rows.Add(resultDataSet.Tables["EB_CONSULTING"].NewRow());

            //如果只查到了一位客户，则FormXslFile使用表单，并添加中间查询，否则将IFXslFile使用客户列表XslFile文件
            switch (CustNum)
            {
                // Zero and one customer share the single-customer form. ProcessMidSearchs reads
                // row 0 of EB_CUSTOMER, so that row must exist even when CustNum is 0. Two or more
                // customers go to the list form.
                case 0:
                case 1:
                    ProcessMidSearchs(resultDataSet, dbConnection);
                    IFFormXslFile = "CustomerCall/OneCustomerForm.xslt";
                    break;
                default:
                    IFFormXslFile = "CustomerCall/MultiCusList.xslt";
                    break;
            }  
           PostDataSetName = "IFCustomerProcess";   			 
		}

        /// <summary>
        /// Loads each listed code table in full into a table of the same name. It then fills
        /// CD_CENTER with CODE_VALUE/CODE_NAME pairs from every organization whose ORG_LEVEL is
        /// '03'. The subclasses replace both the list and the CD_CENTER query.
        /// </summary>
        protected virtual void ProcessCodeTables(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        {
            string[] codeNames = { "CD_SEX",
                                     "CD_REPAIR_CATEGORY",
                                     "CD_REPAIR_PRIORITY",
                                     "CD_REPAIR_SOURCE",
                                     "CD_PERSONAL_SERVICE",
                                     "CD_APPEAL_SOURCE",
                                     "CD_APPEAL_TYPE",
                                     "CD_CONSULT_TYPE",
                                     "CD_CONSULT_PLAN_TIME",
                                     "CD_COLD_CATE",
                                     "CD_PRODUCT_LEVEL",
                                     "CD_REPAIR_REPORT_TYPE",
                                     "CD_CONSULTING_SOURCE",
                                     "CD_VIP_CATEGORY"
                                 };
            SQLTableInfo Sti = new SQLTableInfo();
            foreach (string codeName in codeNames)
                Sti.ChangeSql(string.Format("SELECT * FROM {0}", codeName), codeName, dbConnection, resultDataSet);

            Sti.ChangeSql(string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME  AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_LEVEL = '03'"), "CD_CENTER", dbConnection, resultDataSet);

           
        }

        /// <summary>
        /// Takes each region column of the first EB_CUSTOMER row and loads the SYS_PCR row whose
        /// PCR_ID equals that column's value into a table named after the column. For example, the
        /// customer's CUS_CITY id yields one CODE_VALUE/CODE_NAME row in table CUS_CITY, or no row
        /// if nothing matches.
        /// </summary>
        protected virtual void ProcessMidSearchs(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        {
            string[] tableNames = { "CUS_PROV",
                                      "CUS_CITY",
                                      "CUS_COUNT",
                                      "CUS_VILLAGE" };

            SQLTableInfo Sti = new SQLTableInfo();
            foreach (string tableName in tableNames)
                Sti.ChangeSql(string.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME "
                                                + " FROM SYS_PCR WHERE PCR_ID = '{0}'",
                                                resultDataSet.Tables["EB_CUSTOMER"].Rows[0][tableName].ToString().Replace("'", "''")),
                                                tableName, dbConnection, resultDataSet);            
        }
    
	}	
	#endregion

    #region CusSearchResultCenterPage

    /// <summary>
	/// 填写单据之前的查找客户数据的页面例子
	/// </summary>

    [WebPage("CusSearchResultCenterPage", Description = "维修中心建单时查找客户数据", Author = "DeveloperB", CreateDate = "2004-05-25")]
	public class CusSearchResultCenterPage : Elderel.AlviZo.Data.CusSearchResultPage
	{
		#region CusSearchResultCenterPage(System.Web.UI.Page webPage) : base(webPage)
		public CusSearchResultCenterPage(System.Web.UI.Page webPage) : base(webPage)
		{			
		}
		#endregion
		
		#region InitializeData()
		protected override void InitializeData()
		{
            base.InitializeData();

            IeXslFile = "CustomerCall\\SearchCus.xslt";
		}
		#endregion

		#region void SetOtherData()
		/// <summary>
		/// Unlike the base version, this override doesn't call base.SetOtherData. So it adds no
		/// default appeal and consulting rows and doesn't set PostDataSetName itself.
		/// </summary>
		protected override void SetOtherData(EmptyXmlDataSet resultDataSet, string searchType, string searchCon, int cusNum, IDbConnection dbConnection)
		{
            // Stamps only when EB_REPAIR exists and has a row. The role id becomes RP_CENTER_ID,
            // and RP_BILL_KIND becomes "02", the kind that RepairCreateDataSet.GetDefaultPage
            // sends to the center detail page.
            if (resultDataSet.Tables["EB_REPAIR"] != null && resultDataSet.Tables["EB_REPAIR"].Rows.Count > 0)
            {
                resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_CENTER_ID"] = resultDataSet.Info.RoleID;
                resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_BILL_KIND"] = "02";
            }
            ProcessCodeTables(resultDataSet, dbConnection);

            // Same customer-count rule as the base, but with the center's single-customer and list
            // stylesheets.
            switch (cusNum)
            {
                case 0:
                case 1:
                    ProcessMidSearchs(resultDataSet, dbConnection);
                    IFFormXslFile = "RepairCreate/OneCustomerCenter.xslt";
                    break;
                default:
                    IFFormXslFile = "RepairCreate/MultiCusListCenter.xslt";
                    break;
            }
		
		}
		#endregion

        #region void ProcessCodeTables(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        /// <summary>
        /// Adds CD_CUSTOMER_CATEGORY and CD_PROMISE_TIMESPAN to the base list and drops
        /// CD_REPAIR_REPORT_TYPE and CD_CONSULTING_SOURCE. CD_CENTER holds only the role's own
        /// organization. CD_SHOP holds the organizations whose ORG_PARENT_ID is the role id.
        /// </summary>
        protected override void ProcessCodeTables(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        {
            string[] codeNames = { "CD_SEX",
                                     "CD_CUSTOMER_CATEGORY",
                                     "CD_REPAIR_CATEGORY",
                                     "CD_REPAIR_PRIORITY",
                                     "CD_REPAIR_SOURCE",
                                     "CD_PERSONAL_SERVICE",
                                     "CD_APPEAL_SOURCE",
                                     "CD_APPEAL_TYPE",
                                     "CD_CONSULT_TYPE",
                                     "CD_CONSULT_PLAN_TIME",
                                     "CD_COLD_CATE",
                                     "CD_PRODUCT_LEVEL",
                                     "CD_PROMISE_TIMESPAN","CD_VIP_CATEGORY" };

            SQLTableInfo Sti = new SQLTableInfo();
            foreach (string codeName in codeNames)
                Sti.ChangeSql(string.Format("SELECT * FROM {0}", codeName), codeName, dbConnection, resultDataSet);

            string sql = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME  AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'", EscapeSql(resultDataSet.Info.RoleID));
            Sti.ChangeSql(sql, "CD_CENTER", dbConnection, resultDataSet);

            sql = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_PARENT_ID = '{0}'", EscapeSql(resultDataSet.Info.RoleID));
            Sti.ChangeSql(sql, "CD_SHOP", dbConnection, resultDataSet);
        }
        #endregion


	}
	#endregion

    #region CusSearchResultShopPage

    /// <summary>
	/// 填写单据之前的查找客户数据的页面
	/// </summary>
    [WebPage("CusSearchResultShopPage", Description = "维修站建单时查找客户数据", Author = "DeveloperB", CreateDate = "2004-05-25")]
	public class CusSearchResultShopPage : Elderel.AlviZo.Data.CusSearchResultPage
	{
		#region CusSearchResultShopPage(System.Web.UI.Page webPage) : base(webPage)
		public CusSearchResultShopPage(System.Web.UI.Page webPage) : base(webPage)
		{			
		}
		#endregion

        /// <summary>
        /// Set by SetOtherData from the first EB_REPAIR row and read by ProcessCodeTables. Both
        /// stay empty when there is no EB_REPAIR row.
        /// </summary>
        private string fCenterId = "";
        private string fShopId = "";
		#region InitializeData()
		protected override void InitializeData()
		{
            base.InitializeData();

            IeXslFile = "CustomerCall\\SearchCus.xslt";
		}
		#endregion

		#region void SetOtherData()
		protected override void SetOtherData(EmptyXmlDataSet resultDataSet, string searchType, string searchCon, int cusNum, IDbConnection dbConnection)
		{
            if (resultDataSet.Tables["EB_REPAIR"] != null && resultDataSet.Tables["EB_REPAIR"].Rows.Count > 0)
            {
                // The role id is taken as the shop, and its center is looked up as the shop's
                // ORG_PARENT_ID. Bill kind "03" is not "02", so RepairCreateDataSet.GetDefaultPage
                // sends it to the shop detail page.
                resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_SHOP_ID"] = resultDataSet.Info.RoleID;
                string sql = string.Format("SELECT ORG_PARENT_ID FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'",EscapeSql(resultDataSet.Info.RoleID));
                resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_CENTER_ID"] = Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(sql,resultDataSet.DbConnection);
                resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_BILL_KIND"] = "03";
                // Both ids are read back from the row after the assignments, so ProcessCodeTables
                // sees exactly what was stored.
                fCenterId = resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_CENTER_ID"].ToString();
                fShopId = resultDataSet.Tables["EB_REPAIR"].Rows[0]["RP_SHOP_ID"].ToString();
            }
            
            // Must follow the stamping above, because this class's ProcessCodeTables reads
            // fCenterId and fShopId.
            ProcessCodeTables(resultDataSet, dbConnection);

            switch (cusNum)
            {
                case 0:
                case 1:
                    ProcessMidSearchs(resultDataSet, dbConnection);
                    IFFormXslFile = "RepairCreate/OneCustomerShop.xslt";
                    break;
                default:
                    IFFormXslFile = "RepairCreate/MultiCusListShop.xslt";
                    break;
            }
		
		}
		#endregion

        #region void ProcessCodeTables(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        /// <summary>
        /// Same code tables as the center page, but CD_CENTER and CD_SHOP each hold just one
        /// organization: the center and shop kept in fCenterId and fShopId.
        /// </summary>
        protected override void ProcessCodeTables(EmptyXmlDataSet resultDataSet, IDbConnection dbConnection)
        {
            string[] codeNames = { "CD_SEX",
                                     "CD_CUSTOMER_CATEGORY",
                                     "CD_REPAIR_CATEGORY",
                                     "CD_REPAIR_PRIORITY",
                                     "CD_REPAIR_SOURCE",
                                     "CD_PERSONAL_SERVICE",
                                     "CD_APPEAL_SOURCE",
                                     "CD_APPEAL_TYPE",
                                     "CD_CONSULT_TYPE",
                                     "CD_CONSULT_PLAN_TIME",
                                     "CD_COLD_CATE",
                                     "CD_PRODUCT_LEVEL",
                                     "CD_PROMISE_TIMESPAN","CD_VIP_CATEGORY" };

            SQLTableInfo Sti = new SQLTableInfo();
            foreach (string codeName in codeNames)
                Sti.ChangeSql(string.Format("SELECT * FROM {0}", codeName), codeName, dbConnection, resultDataSet);

            string sql = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME  AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'", EscapeSql(fCenterId));
            Sti.ChangeSql(sql, "CD_CENTER", dbConnection, resultDataSet);

            sql = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'", EscapeSql(fShopId));
            Sti.ChangeSql(sql, "CD_SHOP", dbConnection, resultDataSet);
        }
        #endregion

	}	
	#endregion

}
