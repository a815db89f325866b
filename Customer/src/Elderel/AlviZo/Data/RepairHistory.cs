/*
 * Defines a repair-history data set, three data sets derived from it with narrower filters, and
 * three small pages that act on them. RepairHistory reads lists from the V_REPAIR_HISTORY view and
 * loads and saves single bills through EB_REPAIR_HISTORY. Every list is limited to
 * RP_CUSTOMER_TYPE '01', and the condition then passes through the virtual SetSqlCondtion, which
 * each subclass overrides to add its bill type and status filter. Each subclass also declares its
 * own stylesheet array and overrides GetXslFile to read it. Each page creates one subclass in
 * InitializeData, calls one method from ProcessPage with query-string values, and redirects.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.DAL;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;
using Elderel.Library2.Right;


namespace Elderel.AlviZo.Data
{
	[DataSetAttribute("RepairServiceHistory",Description="维修历史资料",Author="devB",CreateDate="2004-06-16")]
	public class RepairHistory : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairServiceHistory";

		/// <summary>
		/// Search handler registered for CUS_HOME_PHONE: one entered number matches any of the
		/// three phone columns. Single quotes are doubled before the value goes into the literal. A
		/// null value formats as an empty string, so the comparisons are then made against ''.
		/// </summary>
		public class MultiTeleMidSearch : IMidSearch
		{
			public string GetCondition(string fieldName, string fieldValue)
			{
				string value = fieldValue == null ? fieldValue : fieldValue.Replace("'", "''");
				return string.Format("(CUS_HOME_PHONE = '{0}' OR  CUS_OFFICE_PHONE = '{0}' OR CUS_MOBILE_PHONE = '{0}')",value);
			}
		}

		/// <summary>
		/// Indexed by the integer value of the PageStyle given to GetXslFile, so the order must
		/// follow that enum. An empty entry gives no stylesheet for that style.
		/// </summary>
		private string[] IeXslFiles = new string[] {
			"",
			"CustomerCall/RepairHistoryServiceInsert.xslt",
			"CustomerCall/RepairHistoryServiceUpdate.xslt",
			"",
			"CustomerCall/RepairHistoryServiceDetail.xslt",
			"CustomerCall/RepairHistoryServiceList.xslt" };

		private string [] fFieldNames = new string[] {"RP_CODE",	"RP_CODE",	"CUS_NAME",	"CUS_REGION_CODE",	"CUS_ADDRESS",	"CP_INSTALL_COM",	"CP_CODE",	"RP_BILL_STATUS","RP_BILL_TYPE","RP_CENTER_ID", "RP_SHOP_ID","RP_CREATE_ID", "RP_CREATE_DATE", "RP_FINISH_DATE", "RP_REPAIR_DATE", "RP_CENTER_DID", "RP_CENTER_NOTE", "RP_CENTER_PROCESS_DATE", "RP_PENALIZE_NOTE","CUS_HOME_PHONE", "CUS_OFFICE_PHONE", "CUS_MOBILE_PHONE", "RP_SOURCE","RP_REVERSE_MAN","RP_BILL_KIND","RP_CONFIRM_MAN","RP_CONFIRM_DATE","RP_CENTER_FEE"};
		public RepairHistory():base()
		{			
			TableName = "EB_REPAIR_HISTORY";
			
			KeyFields = "RP_ID";
			Fields = "*";
			DefaultOrder = "DESC";
			ResourceFile = "";
			ResourceName = "Resx.Repair";
			// Lists read through the V_REPAIR_HISTORY view, while TableName, which is used for
			// single-bill loads and saves, stays the base table.
			ViewInfo = new SQLTableInfo("*","RP_ID","V_REPAIR_HISTORY",this);
			
			// Date-range searches are registered once, at construction. The lookup fields added in
			// FillListTables, by contrast, are added again on every call.
			DateSpanSearch.Add(MidSearches,"RP_CREATE_DATE");
			DateSpanSearch.Add(MidSearches,"RP_FINISH_DATE");
			DateSpanSearch.Add(MidSearches,"RP_REPAIR_DATE");
			DateSpanSearch.Add(MidSearches,"RP_COMPENSATE_DATE");
			DateSpanSearch.Add(MidSearches,"RP_CONFIRM_DATE");

			MidSearchFields.Add("EB_CUSTOMER_PRODUCT","CP_CODE","","CPCODE");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_CREATE_ID","创建人","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_UPDATE_ID","修改人","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_CENTER_ID","","CENTER");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_SHOP_ID","","WD");	
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_PENALIZE_MAN","","UR");		
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_COMPENSATE_MAN","","UR");	
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_DETAIN_MAN","","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_TRUETODOUBT_MAN","","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_DOUBTTOTRUE_MAN","","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_CONFIRM_MAN","","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_CENTER_PROCESS_ID","","UR");
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_REVERSE_MAN","","UR");	
			MidSearchFields.Add("EB_REPAIR_HISTORY","RP_REVISIT_ID","","UR");	
			MidSearchFields.Add("EB_CUSTOMER","CUS_PROV","","Prov");	
			MidSearchFields.Add("EB_CUSTOMER","CUS_CITY","","Prov");
			MidSearchFields.Add("EB_CUSTOMER","CUS_COUNT","","Prov");
			MidSearchFields.Add("EB_CUSTOMER","CUS_VILLAGE","","Prov");
			this.MidSearches.Add("CUS_HOME_PHONE",new MultiTeleMidSearch());	
			SupportData = true;
			
		}

		/// <summary>
		/// Rows from the history table or view are rights-checked against RP_OWNER_ID. Rows of any
		/// other table, such as detail and lookup tables, are marked as already checked.
		/// </summary>
		protected override void SetRightProperties(DataRightEventArgs e)
		{
			e.RightType = "com";
			if(e.TableName == "V_REPAIR_HISTORY" || e.TableName == "EB_REPAIR_HISTORY")
				e.OwnerField = "RP_OWNER_ID";
			else
			   e.Checked = true;
		}


		/// <summary>
		/// Loads three detail tables for one bill key: its process steps, its spare parts and its
		/// recall entries of type 2 or 3. The parts query uses a left outer join, so a part with no
		/// matching SYS_FITTINGS row is still listed.
		/// </summary>
		protected override void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, object key)
		{	
			string sql = string.Format( "SELECT * FROM EB_REPAIR_PROCESS WHERE RPP_RP_ID = '{0}'",key.ToString().Replace("'", "''"));
			BrowseInfo.ChangeSql(sql,"EB_REPAIR_PROCESS",DbConnection,this);
			sql = string.Format("SELECT * FROM EB_REPAIR_SPAIRS LEFT OUTER JOIN SYS_FITTINGS ON FT_ID = RPS_FT_ID WHERE RPS_RP_ID = '{0}'",key.ToString().Replace("'", "''"));
			BrowseInfo.ChangeSql(sql,"EB_REPAIR_SPAIRS",DbConnection,this);
			sql = string.Format("SELECT REC_ID,REC_DATE,REC_NOTE FROM EB_RECALL_HISTORY WHERE (REC_TYPE = 2 OR REC_TYPE = 3) AND REC_FORM_ID = {0}",key.ToString());
			BrowseInfo.ChangeSql(sql,"EB_RECALL_HISTORY",DbConnection,this);
		}

		protected override void FillListTables(SQLTableInfo viewInfo,string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{	
			MidSearchFields.Add("V_REPAIR_HISTORY","CP_CODE",RcManager.GetString("CP_CODE"),"CPCODE");
			MidSearchFields.Add("V_REPAIR_HISTORY","RP_CREATE_ID",RcManager.GetString("RP_CREATE_ID"),"UR");
			MidSearchFields.Add("V_REPAIR_HISTORY","RP_CENTER_ID",RcManager.GetString("RP_CENTER_ID"),"CENTER");
			MidSearchFields.Add("V_REPAIR_HISTORY","RP_SHOP_ID",RcManager.GetString("RP_SHOP_ID"),"WD");
			MidSearchFields.Add("V_REPAIR_HISTORY","RP_CONFIRM_MAN","","UR");
			// An empty condition gets a leading " where ". An existing condition is extended with
			// AND, so a subclass filter applied afterwards always sees the customer-type clause
			// already present.
			if(sqlCon == string.Empty)
				sqlCon = " where RP_CUSTOMER_TYPE = '01'";
			else 
				sqlCon += " AND RP_CUSTOMER_TYPE = '01'";
            sqlCon = SetSqlCondtion(sqlCon);
			base.FillListTables(viewInfo,sqlCon,order,pageNumber,pageSize,isPost);		
		}

		protected virtual string SetSqlCondtion(string sqlCon)
		{
			return sqlCon;
		}

		/// <summary>
		/// The base code tables come first, then the history-specific ones. CD_PROD_CATEGORY is
		/// built from SYS_PRODUCT_CATEGORY with its columns renamed CODE_VALUE and CODE_NAME. It
		/// keeps only categories whose PC_LAYER is exactly three characters long.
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
			codeTables.Add("CD_VIP_CATEGORY");
			codeTables.Add("CD_FACTORY_COLOR");
			codeTables.Add("CD_COLD_CATE");
			codeTables.Add("CD_PRODUCT_LEVEL");
			codeTables.Add("CD_CUSTOMER_CATEGORY");
			codeTables.Add("CD_REPAIR_BILL_STATUS");
			codeTables.Add("CD_REPAIR_GUARANTEE_TYPE");
			codeTables.Add("CD_SERVICE_TYPE");
			codeTables.Add("CD_GO_HOME");
			codeTables.Add("CD_FITTINGS_COLOR");
			codeTables.Add("CD_REPAIR_LEVEL");
			codeTables.Add("CD_REPAIR_BILL_TYPE");
			codeTables.Add("CD_REPAIR_BILL_KIND");
			codeTables.Add("CD_REPAIR_REPORT_TYPE");
			string sql = string.Format( "SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
			BrowseInfo.ChangeSql(sql,"CD_PROD_CATEGORY",DbConnection,this);
		}

        /// <summary>
        /// After the base fill of posted data, an edit is refused in two cases: when the settlement
        /// cutoff has passed, or when the bill's RP_CENTER_ID differs from the user's RoleID. These
        /// checks run only when the data set's alias is RepairServiceHistory, not a derived set's
        /// alias. FillUpdateTables(object, PageStyle) runs the same checks when the update page
        /// loads.
        /// </summary>
        protected override void FillUpdateTables(DataSet updateDataSet)
		{
			base.FillUpdateTables(updateDataSet);
			if(CustomAttribute.AliasName == RepairHistory.CLASS_ALIAS_NAME)
			{
				//getting date validation
				DateTime dt = DateTime.Now;
				// DateTime.Parse throws a FormatException on an empty or DBNull finish date, so a
				// bill without RP_FINISH_DATE fails here.
				DateTime dt1 = DateTime.Parse(Tables[TableName].Rows[0]["RP_FINISH_DATE"].ToString());
				// The cutoff is the 10th of the month after the finish date; a finish on the 31st
				// gives the 10th of the next month. Year and month both come from AddMonths(1), so
				// a December finish gives the 10th of January of the following year. Only dates
				// strictly after the cutoff fail, so the 10th itself still passes.
				DateTime dt2 = new DateTime(dt1.AddMonths(1).Year,dt1.AddMonths(1).Month,10);
				if(dt.Date.CompareTo(dt2.Date) > 0)
				{
					ErrorPageException epe = new ErrorPageException();
					epe.ErrorTitle = "操作错误";
					epe.ErrorBody = string.Format("单据已经结算，该单据的结算日为{0}晚上，不能修改费用。",dt2.Date.ToShortDateString());
					throw epe;			
				}
				if(Tables["EB_REPAIR_HISTORY"].Rows[0]["RP_CENTER_ID"].ToString() != Info.RoleID.ToString())
				{
					ErrorPageException epe = new  ErrorPageException();
					epe.ErrorBody = "不能操作";
					epe.ErrorTitle = "只有所属中心才能修改！";
					throw epe;
				}
				
			}
		}

		/// <summary>
		/// Before an EB_REPAIR_HISTORY row is written by RepairHistory itself, each blank or DBNull
		/// fee among the nine center fees is set to 0. RP_CENTER_FEE is then recomputed as their
		/// sum. The zero-fill must come first because double.Parse rejects an empty string.
		/// Example: information fee 10, install fee blank, repair fee 25.5 and the rest 0 give
		/// 35.5.
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			if(e.TableName == "EB_REPAIR_HISTORY" && CustomAttribute.AliasName == RepairHistory.CLASS_ALIAS_NAME)
			{
				if (e.Row["RP_CENTER_INFOMATION_FEE"].ToString() == "")
					e.Row["RP_CENTER_INFOMATION_FEE"] = 0;
				if (e.Row["RP_CENTER_INSTALL_FEE"].ToString() == "")
					e.Row["RP_CENTER_INSTALL_FEE"] = 0;
				if (e.Row["RP_CENTER_GO_HOME_FEE"].ToString() == "")
					e.Row["RP_CENTER_GO_HOME_FEE"] = 0;
				if (e.Row["RP_CENTER_CAR_FEE"].ToString() == "")
					e.Row["RP_CENTER_CAR_FEE"] = 0;
				if (e.Row["RP_CENTER_REPAIR_FEE"].ToString() == "")
					e.Row["RP_CENTER_REPAIR_FEE"] = 0;
				if (e.Row["RP_CENTER_TRAVAL_FEE"].ToString() == "")
					e.Row["RP_CENTER_TRAVAL_FEE"] = 0;
				if (e.Row["RP_CENTER_JT_FEE"].ToString() == "")
					e.Row["RP_CENTER_JT_FEE"] = 0;
				if (e.Row["RP_CENTER_MOVE_FEE"].ToString() == "")
					e.Row["RP_CENTER_MOVE_FEE"] = 0;
				if (e.Row["RP_CENTER_OTHER_FEE"].ToString() == "")
					e.Row["RP_CENTER_OTHER_FEE"] = 0;
				e.Row["RP_CENTER_FEE"] = double.Parse(e.Row["RP_CENTER_INFOMATION_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_INSTALL_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_GO_HOME_FEE"].ToString()) +
					double.Parse(e.Row["RP_CENTER_CAR_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_REPAIR_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_TRAVAL_FEE"].ToString()) +
					double.Parse(e.Row["RP_CENTER_JT_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_MOVE_FEE"].ToString()) + double.Parse(e.Row["RP_CENTER_OTHER_FEE"].ToString());
			}			
		}

		/// <summary>
		/// Loads one bill by key and refuses it unless RP_CUSTOMER_TYPE is '01', matching the list
		/// filter. An unknown key fails at Rows[0] before any check runs. Update pages of
		/// RepairHistory itself get the cutoff and center checks. The bill's customer, customer
		/// product and other bills for that product are then loaded into named tables. Entry pages
		/// stop there; all other styles also run MidSearchFields.FillDataSet.
		/// </summary>
		protected override void FillUpdateTables(object key,PageStyle style)
		{
			TableInfo.SetKeyValueAndFill(DbConnection, key, this);
			if(Tables[TableName].Rows[0]["RP_CUSTOMER_TYPE"].ToString() != "01")
			{
				ErrorPageException epe = new  ErrorPageException();
				epe.ErrorBody = "非个人机";
				epe.ErrorTitle = "只能查看个人机";
				throw epe;
			}
			if(style == PageStyle.Update && CustomAttribute.AliasName == RepairHistory.CLASS_ALIAS_NAME)
			{
				//getting date validation
				DateTime dt = DateTime.Now;
				DateTime dt1 = DateTime.Parse(Tables[TableName].Rows[0]["RP_FINISH_DATE"].ToString());
				DateTime dt2 = new DateTime(dt1.AddMonths(1).Year,dt1.AddMonths(1).Month,10);
				if(dt.Date.CompareTo(dt2.Date) > 0)
				{
					ErrorPageException epe = new ErrorPageException();
					epe.ErrorTitle = "操作错误";
					epe.ErrorBody = string.Format("单据已经结算，该单据的结算日为{0}晚上，不能修改费用。",dt2.Date.ToShortDateString());
					throw epe;			
				}
				if(Tables["EB_REPAIR_HISTORY"].Rows[0]["RP_CENTER_ID"].ToString() != Info.RoleID.ToString())
				{
					ErrorPageException epe = new  ErrorPageException();
					epe.ErrorBody = "不能操作";
					epe.ErrorTitle = "只有所属中心才能修改！";
					throw epe;
				}
				
			}
			string sql = string.Format("SELECT * FROM EB_CUSTOMER WHERE CUS_ID = '{0}'",Tables[TableName].Rows[0]["RP_CUS_ID"]);
			BrowseInfo.ChangeSql(sql,"EB_CUSTOMER",DbConnection,this);
			sql = string.Format("SELECT * FROM EB_CUSTOMER_PRODUCT WHERE CP_ID = '{0}'",Tables[TableName].Rows[0]["RP_CP_ID"]);
			BrowseInfo.ChangeSql(sql,"EB_CUSTOMER_PRODUCT",DbConnection,this);
			sql = string.Format("SELECT RP_ID,RP_CODE,RP_REPAIR_DATE FROM EB_REPAIR_HISTORY WHERE RP_CP_ID = '{0}' AND RP_ID != '{1}'",Tables[TableName].Rows[0]["RP_CP_ID"],Tables[TableName].Rows[0]["RP_ID"]);
			BrowseInfo.ChangeSql(sql,"EB_REPAIR_OTHER_HISTORY",DbConnection,this);
			if(style == PageStyle.Entry)
				return ;
			MidSearchFields.FillDataSet(this);
		}

		/// <summary>
		/// Reads this class's private array. Each derived data set hides it with its own array and
		/// must override this method too, because this body only sees RepairHistory's field.
		/// </summary>
		public override string GetXslFile(PageStyle style, bool isIe)
		{		
			return IeXslFiles[(int)style];
		}
		
		/// <summary>
		/// Indexes below 1 or past the end fall back to RP_CODE, and index 1 is RP_CODE as well.
		/// Index 2 sorts by CUS_NAME, and the last index, 27, sorts by RP_CENTER_FEE.
		/// </summary>
		public override string GetOrderFieldName(int index)
		{
			if(index >= 1 && index < fFieldNames.Length)
				return fFieldNames[index];
			else
				return fFieldNames[0];
		}
	}

	/// <summary>
	/// Lists only bills of type '03' or '05' in status '13'. Only the detail and list page styles
	/// have stylesheets.
	/// </summary>
	[DataSetAttribute("RepairDoubt",Description="疑问维修单",Author="devC",CreateDate="2004-06-16")]
	public class RepairDoubtDataSet : RepairHistory
	{
		private string[] IeXslFiles = new string[] {
			"",
			"",
			"",
			"",
			"RepairDoubt/RepairDoubtDetail.xslt",
			"RepairDoubt/RepairDoubtList.xslt" };
		public RepairDoubtDataSet():base()
		{			
		}
		/// <summary>
		/// The type pair is bracketed so that the OR cannot escape the AND chain. A condition X
		/// becomes X AND (type '03' OR '05') AND status '13'.
		/// </summary>
		protected override string SetSqlCondtion(string sqlCon)
		{
			if(sqlCon == string.Empty)
				sqlCon = "(RP_BILL_TYPE='03' OR RP_BILL_TYPE='05') AND RP_BILL_STATUS = '13'";
			else 
				sqlCon += " AND (RP_BILL_TYPE='03' OR RP_BILL_TYPE='05') AND RP_BILL_STATUS = '13'";
	
			return sqlCon;		
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{		
			return IeXslFiles[(int)style];
		}
		
	}

	/// <summary>
	/// Lists bills of type '04' or '06' in status '13', and adds WaitBill to flag one bill.
	/// </summary>
	[DataSetAttribute("RepairFalseConfirm",Description="未确认假单",Author="devC",CreateDate="2004-06-16")]
	public class RepairFalseConfirmDataSet : RepairHistory
	{
		private string[] IeXslFiles = new string[] {
				"",
				"",
				"",
				"",
				"RepairDoubt/RepairFalseConfirmDetail.xslt",
				"RepairDoubt/RepairFalseConfirmList.xslt" };
		public RepairFalseConfirmDataSet():base()
		{			
		}
		protected override string SetSqlCondtion(string sqlCon)
		{
			if(sqlCon == string.Empty)
				sqlCon = "(RP_BILL_TYPE='04' OR RP_BILL_TYPE='06') AND RP_BILL_STATUS = '13'";
			else 
				sqlCon += " AND (RP_BILL_TYPE='04' OR RP_BILL_TYPE='06') AND RP_BILL_STATUS = '13'";
			return sqlCon;		
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{		
			return IeXslFiles[(int)style];
		}

		/// <summary>
		/// Loads the bill by key and sets up insert and update commands before editing, so
		/// CommitData can write the change. It then sets RP_IS_WAIT to 1 and commits.
		/// </summary>
		public void WaitBill(string id)
		{
			TableInfo.SetKeyValueAndFill(DbConnection, id, this);
			TableInfo.SetCommands(AdapterCommand.PostNew | AdapterCommand.Update, DbConnection);
			DataRow dr = Tables[TableName].Rows[0];
			dr.BeginEdit();
			dr["RP_IS_WAIT"] = 1;
			dr.EndEdit();
			CommitData();
		}
	}

	/// <summary>
	/// Login-required page that flags the bill named by the ID query value through WaitBill, then
	/// redirects to the RetURL query value. It renders nothing itself.
	/// </summary>
	[WebPage("WaitProcessPage",Description="等待反馈",Author="devC",CreateDate="2004-07-20")]
	public class WaitProcessPage:WebBaseXmlPage
	{
		public const string ALIAS_NAME="WaitProcessPage";
		public WaitProcessPage(System.Web.UI.Page webPage):base(webPage)
		{
			this.SupportLogin = true;
		}

		protected override void InitializeData()
		{
			base.InitializeData ();
			Source = (BaseDataSet) new RepairFalseConfirmDataSet();
		}

		protected override void ProcessPage()
		{
			string id = Request.QueryString["ID"];
			string retUrl = Request.QueryString["RetURL"];
			((RepairFalseConfirmDataSet)Source).WaitBill(id);
			Response.Redirect(retUrl);
		}

		protected override void SetData()
		{
			
		}
	}

	/// <summary>
	/// Lists type '01' bills whose status is not '06'. Confirming a bill sets status '06', so
	/// confirmed bills drop out of this list.
	/// </summary>
	[DataSetAttribute("RepairTrueConfirm",Description="未确认真单",Author="devC",CreateDate="2004-06-16")]
	public class RepairTrueConfirmDataSet : RepairHistory
	{
		private string[] IeXslFiles = new string[] {
			"",
			"",
			"",
			"",
			"RepairDoubt/RepairTrueConfirmDetail.xslt",
			"RepairDoubt/RepairTrueConfirmList.xslt" };
		public RepairTrueConfirmDataSet():base()
		{
			// Both note fields use the Y/Z presence search instead of a text match.
			MidSearches.Add("RP_DOUBTTOTRUE_NOTE",new EverDoubtMidSearch());
			MidSearches.Add("RP_COMPENSATE_NOTE",new EverDoubtMidSearch());
		}
		protected override string SetSqlCondtion(string sqlCon)
		{
			if(sqlCon == string.Empty)
				sqlCon = "(RP_BILL_TYPE = '01' AND RP_BILL_STATUS != '06')";
			else 
				sqlCon += " AND (RP_BILL_TYPE = '01' AND RP_BILL_STATUS != '06')";
			return sqlCon;		
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{		
			return IeXslFiles[(int)style];
		}

		/// <summary>
		/// Confirms every bill matching the list condition in one pass. The list filter is applied
		/// again. Each '~' becomes '%', so a LIKE pattern written with '~' acts as a SQL wildcard.
		/// Only the five columns being changed are read from the view into the EB_REPAIR_HISTORY
		/// table.
		/// </summary>
		public void BatchConfirmBill(string con)
		{
			SupportCache = false;
			if(con == string.Empty)
				con = "(RP_BILL_TYPE = '01' AND RP_BILL_STATUS != '06')";
			else 
				con += " AND (RP_BILL_TYPE = '01' AND RP_BILL_STATUS != '06')";
			con = con.Replace('~','%');
			con = " WHERE " + con;
			TableInfo.ChangeSql( "SELECT RP_ID,RP_CONFIRM_JIESUAN,RP_BILL_STATUS,RP_CONFIRM_MAN,RP_CONFIRM_DATE FROM V_REPAIR_HISTORY " + con,"EB_REPAIR_HISTORY",DbConnection,this);
			TableInfo.SetCommands(AdapterCommand.PostNew | AdapterCommand.Update, DbConnection);
			// Each row gets the same confirm flag, status '06', current user and current time. The
			// rows are written by the single CommitData after the loop; an empty result simply
			// skips the loop.
			foreach(DataRow dr in Tables[TableName].Rows)
			{
				dr.BeginEdit();
				dr["RP_CONFIRM_JIESUAN"] = 1;
				dr["RP_BILL_STATUS"] = "06";
				dr["RP_CONFIRM_MAN"] = Info.UserID;
				dr["RP_CONFIRM_DATE"] = DateTime.Now;
				dr.EndEdit();
			}
			CommitData();
		}

		/// <summary>
		/// Single-bill form of the batch confirm: it loads the bill by key and applies the same
		/// four values.
		/// </summary>
		public void ConfirmBill(string id)
		{
			TableInfo.SetKeyValueAndFill(DbConnection, id, this);
			TableInfo.SetCommands(AdapterCommand.PostNew | AdapterCommand.Update, DbConnection);
			DataRow dr = Tables[TableName].Rows[0];
			dr.BeginEdit();
			dr["RP_CONFIRM_JIESUAN"] = 1;
			dr["RP_BILL_STATUS"] = "06";
			dr["RP_CONFIRM_MAN"] = Info.UserID;
			dr["RP_CONFIRM_DATE"] = DateTime.Now;
			dr.EndEdit();
			CommitData();
		}
		/// <summary>
		/// Turns a search value into a presence test on the field. 'Z', in any case, matches null
		/// or empty, and 'Y' matches a non-empty value. Any other value yields 1=1, which filters
		/// nothing.
		/// </summary>
		public class EverDoubtMidSearch:IMidSearch
		{
			public string GetCondition(string fieldName, string fieldValue)
			{
				string lResult="1=1";
				switch(fieldValue.ToUpper())
				{
					case "Z":
						lResult = string.Format("({0} IS NULL OR {0} = '')", fieldName);
						break;
					case "Y":
						lResult = string.Format("({0} IS NOT NULL AND {0} != '')", fieldName);
						break; 
					default:
						break;
				}
				return lResult;
			}
		}
	}
	/// <summary>
	/// Login-required page that confirms the bill named by the ID query value and returns to the
	/// RepairTrueConfirm list.
	/// </summary>
	[WebPage("ConfirmRepairTruePage",Description="真单确认页面",Author="devC",CreateDate="2004-07-20")]
	public class ConfirmRepairPage:WebBaseXmlPage
	{
		public const string ALIAS_NAME="ConfirmRepairTruePage";
		public ConfirmRepairPage(System.Web.UI.Page webPage):base(webPage)
		{
			this.SupportLogin = true;
		}

		protected override void InitializeData()
		{
			base.InitializeData ();
			Source = (BaseDataSet) new RepairTrueConfirmDataSet();
		}

		protected override void ProcessPage()
		{
			string id = Request.QueryString["ID"];
			((RepairTrueConfirmDataSet)Source).ConfirmBill(id);
			Response.Redirect("../Library/WebListPage.aspx?Source=RepairTrueConfirm");
		}

		protected override void SetData()
		{
			
		}
	}

	/// <summary>
	/// Login-required page that confirms every bill matching the trimmed condition query value,
	/// then returns to the RepairTrueConfirm list.
	/// </summary>
	[WebPage("BatchConfirmRepairPage",Description="真单成批确认页面",Author="devC",CreateDate="2004-07-20")]
	public class BatchConfirmRepairPage:WebBaseXmlPage
	{
		public const string ALIAS_NAME="BatchConfirmRepairPage";
		public BatchConfirmRepairPage(System.Web.UI.Page webPage):base(webPage)
		{
			this.SupportLogin = true;
		}

		protected override void InitializeData()
		{
			base.InitializeData ();
			Source = (BaseDataSet) new RepairTrueConfirmDataSet();
		}

		protected override void ProcessPage()
		{
			string con=WebUtil.GetDefaultStr(Request.QueryString["condition"]).Trim();
			((RepairTrueConfirmDataSet)Source).BatchConfirmBill(con);
			Response.Redirect("../Library/WebListPage.aspx?Source=RepairTrueConfirm");
		}

		protected override void SetData()
		{
			
		}
	}
}
