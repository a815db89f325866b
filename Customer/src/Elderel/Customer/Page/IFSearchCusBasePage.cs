/*
 * Builds the reply to a posted customer search. It reads the search type and term from the posted
 * "Search" table and counts matching customers. For zero, one or many matches it fills a result
 * data set with blank or loaded customer, product, repair and code-list tables. If the caller
 * omits "again" and the phone already has an unfinished repair, it first writes a red warning and
 * messages the workflow's current user. Subclasses then add their own tables through SetOtherData,
 * and the whole set is serialised to XML, transformed with IFFormXslFile and written, ending the
 * response. fResultDataSet is shared by every helper, and GetNoRegionTel sets the region code on
 * the "ConPhone" search entry as a side effect, so it runs before that entry builds a condition.
 */
using System;
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Xml;
using Elderel.Library2.Web;
using Elderel.Customer.Data;

namespace Elderel.Customer.Page
{
	/// <summary>
	/// Subclasses must implement SetOtherData and must register a "ConPhone" entry of type
	/// ConPhoneMidSearch in MidSearchs; GetNoRegionTel casts that entry and writes to it, so
	/// without it every phone search throws.
	/// </summary>
	public abstract class IFSearchCusBasePage : WebXmlHttpPage
	{
		private MidSearchCollection fMidSearchs;
		private string fIFFormXslFile;
		private string fPostDataSetName;

		/// <summary>
		/// Created anew for every post in ProcessPostPage; the count helpers query through this
		/// field's connection rather than their dbConnection argument, so it must exist before any
		/// of them runs.
		/// </summary>
		private EmptyXmlDataSet fResultDataSet;

		/// <summary>
		/// Called after the standard tables are built and before the "Other" table is added;
		/// CustNum is the same count that chose the zero, one or many branch.
		/// </summary>
		protected abstract void SetOtherData(EmptyXmlDataSet resultDataSet,string SearchType,
			string SearchCon,int CustNum,IDbConnection dbConnection);

		/// <summary>
		/// Registers the two condition builders keyed by search type; GetMidSearchCon looks them up
		/// by the posted SearchType, so any other type must be added to MidSearchs before a post
		/// arrives.
		/// </summary>
		public IFSearchCusBasePage(System.Web.UI.Page webPage) : base(webPage)
		{
			fMidSearchs = new MidSearchCollection();
			MidSearchs.Add("ProdID",new ProdIDMidSearch());
			MidSearchs.Add("CustID",new CustIDMidSearch());
		}

		#region 公共属性
		public MidSearchCollection  MidSearchs
		{
			get { return fMidSearchs;}
			set { fMidSearchs = value;}
		}

		public string IFFormXslFile
		{
			get { return fIFFormXslFile;}
			set { fIFFormXslFile = value;}
		}

		public string PostDataSetName
		{
			get { return fPostDataSetName;}
			set { fPostDataSetName = value;}
		}
		#endregion

		protected override void InitializeData()
		{
			base.InitializeData ();
			// Only an empty source is set here; the post reply is transformed with IFFormXslFile,
			// not with IeXslFile.
			Source = new EmptyXmlDataSet();
			IeXslFile ="ChaiInputForm\\IFForm.xslt";
		}

		protected override void SetData()
		{

		}

		/// <summary>
		/// Writes one message row and one recipient row that points at it, each with a fresh id
		/// from UniIdProc; the note carries the project code, the sender's user name and the
		/// current time, the message is marked sent ("1") and the recipient copy unread ("0").
		/// </summary>
		public void CreateMessage(EmptyXmlDataSet xmlDs, IDbConnection dbConnection, string projectCode,string receivePerson)
		{
			// 用于接收内部提醒
			#region 给指定的User发消息
			string msgID = UniIdProc.Execute(xmlDs.DbConnection,"SYS_MESSAGE");
			string title = "单据处理通知";
			// Looks up the sender's display name from the user id held in xmlDs.Info; the scalar's
			// ToString is called directly, so a missing user row raises an exception before
			// anything is inserted.
			string userName =  ((object)DataSetUtil.ExecuteScalar(string.Format("select USER_NAME from UR_USERS where USER_ID = {0}",xmlDs.Info.UserID.ToString()),dbConnection)).ToString();
			string msgNote = "编号：" + projectCode + " 的单子：请及时处理" + ",发送人：" + userName +
				"发送时间：" + DateTime.Now.ToString();
			string isSend = "1";
			string createdID = xmlDs.Info.UserID.ToString();
			string dateTime = DateTime.Now.ToString();
			string msgpID = UniIdProc.Execute(xmlDs.DbConnection,"SYS_MESSAGE_PERSON");
			string msgpMsgID = msgID;
			string msgpRevierID = receivePerson;
			string isRead = "0";


			string sqlstr1 =  "insert into SYS_MESSAGE(MSG_ID,MSG_TITLE,MSG_NOTE,MSG_IS_SEND,MSG_CREATE_ID,MSG_CREATE_DATE) values('{0}','{1}','{2}','{3}','{4}','{5}')";
			sqlstr1 = string.Format(sqlstr1,msgID,title,EscapeSql(msgNote),isSend,createdID,dateTime);
			string sqlstr2 = "insert into SYS_MESSAGE_PERSON(MSGP_ID,MSGP_MSG_ID,MSGP_RECEIVER_ID,MSGP_IS_READ) values('{0}','{1}','{2}','{3}')";
			sqlstr2 = string.Format(sqlstr2,msgpID,msgpMsgID,EscapeSql(msgpRevierID),isRead);
			// The message row is inserted before the recipient row because the second row carries
			// msgID as its MSGP_MSG_ID.
			DataSetUtil.ExecuteScalar(sqlstr1,dbConnection);
			DataSetUtil.ExecuteScalar(sqlstr2,dbConnection);
			#endregion
		}

		protected override void ProcessPostPage()
		{
			fResultDataSet    = new EmptyXmlDataSet();
			fResultDataSet.ConnectionStr = AppGbl.ConnectionStr;
			fResultDataSet.Info = SessionGbl.Info;

			string searchResult = string.Empty;
			string resultStr=string.Empty;

			// Only the first row of the posted "Search" table is read; a post without that table
			// or row fails here.
			DataRow postSearch = PostDataSet.Tables["Search"].Rows[0];
			string searchType = postSearch["SearchType"].ToString();
			string searchCon  = postSearch["SearchCon"].ToString();
			// A blank or whitespace-only term writes "ERROR" and Response.End stops the request,
			// so no count or table building happens.
			if (searchCon.Trim() == string.Empty)
			{
				searchResult ="ERROR";
				Response.Write(searchResult);
				Response.End(); 
			}
			// Counted once and reused both to pick the table-building branch and to fill the
			// "Other" status row.
			int custCount = GetCusCount(searchType,searchCon,fResultDataSet.DbConnection); 
			#region 重复派工处理
			// The "again" request value lets the user continue after seeing the warning; the
			// repeat check always compares the term against the three phone columns, whatever the
			// search type.
			if ((Request["again"] == null) && JudgeIsRepeat(searchType,searchCon,fResultDataSet.DbConnection))
			{
				string projectCode ="";
				// For phone searches the region part is stripped so the term matches the locally
				// stored number.
				string repeatCon = searchType=="ConPhone" ? GetNoRegionTel(searchCon) : searchCon;
				string sql = "select  top 1 RP_CODE from EB_REPAIR where RP_CUS_ID in " ;
						sql += string.Format("(select CUS_ID from EB_CUSTOMER where "+
							"CUS_HOME_PHONE = '{0}' or CUS_OFFICE_PHONE = '{0}' or CUS_MOBILE_PHONE = '{0}')",EscapeSql(repeatCon));
						sql += "and (RP_WF_IS_END = 0 or RP_WF_IS_END is null)";
				// projectCode stays empty when no unfinished repair code is found.
				object oprojectCode = DataSetUtil.ExecuteScalar(sql,fResultDataSet.DbConnection);
				if(oprojectCode!=null)
					projectCode = oprojectCode.ToString();
				string receivePerson ="";
				// Inner query takes the workflow id of the first unfinished repair for the phone;
				// the outer query takes the first user listed for that work id in V_WF_STATE, who
				// receives the reminder.
				sql = "select top 1 WFR_USER_ID from V_WF_STATE where WFS_WF_WORKID = " ;
				sql += "(";
				sql += "select top 1 RP_WF_ID from EB_REPAIR where RP_CUS_ID in " ;
				sql += string.Format("(select CUS_ID from EB_CUSTOMER where "+
					"CUS_HOME_PHONE = '{0}' or CUS_OFFICE_PHONE = '{0}' or CUS_MOBILE_PHONE = '{0}')",EscapeSql(repeatCon));
				sql += "and (RP_WF_IS_END = 0 or RP_WF_IS_END is null)";
				sql += ")";
				object oReceivePerson = DataSetUtil.ExecuteScalar(sql,fResultDataSet.DbConnection);
				// The reminder is only sent when a receiving user is found, but the warning below
				// is written either way.
				if(oReceivePerson!=null)
				{
					receivePerson = oReceivePerson.ToString();

					CreateMessage(fResultDataSet,fResultDataSet.DbConnection,projectCode,receivePerson);
				}
				resultStr = "警告：［重复派单］，已经存在该电话对应的维修业务,如该用户还有其它产品需重新派工,请继续操作";
				string str2 = "否则，可以只发一条消息进行催单！";
				// The warning HTML is written ahead of the transformed form, so the client gets
				// both in one body.
				Response.Write("<font size=3 color=red>"+resultStr+"</font>"+"<br>"+"<font size=3 color=red>"+str2+"</font>"+"<hr>");
			}
			#endregion

			SetSearchResult(searchType,searchCon,custCount,fResultDataSet.DbConnection);
			SetOtherData(fResultDataSet,searchType,searchCon,custCount,fResultDataSet.DbConnection);

			// One row tells the form how to treat the data: e.g. custCount 0 gives Insert/Insert,
			// 1 gives Update/Update, and 2 or more leaves both statuses blank; FormType is always
			// "Repair" and PostDataSet echoes the property.
			DataTable otherTable = new DataTable("Other");
			otherTable.Columns.Add("CusStatus",typeof(string));
			otherTable.Columns.Add("ProdStatus",typeof(string));
			otherTable.Columns.Add("FormType",typeof(string));
			otherTable.Columns.Add("PostDataSet",typeof(string));
			switch (custCount)
			{
				case 0:
					otherTable.Rows.Add(new string[]{"Insert","Insert","Repair",this.PostDataSetName});
					break;
				case 1:
					otherTable.Rows.Add(new string[]{"Update","Update","Repair",this.PostDataSetName});
					break;
				default:
					otherTable.Rows.Add(new string[]{"","","Repair",this.PostDataSetName});
					break;
			}
			fResultDataSet.Tables.Add(otherTable);

			// Every table in the result set, including those added by SetOtherData, is wrapped in
			// a single root element before the XSL transform.
			string xml = DataSetUtil.DataTablesToXml(fResultDataSet.Tables);
			xml = string.Format(@"<?xml version='1.0' encoding='UTF-8'?><Elderel>{0}</Elderel>",xml);
			resultStr = XmlTransform.Transform(xml,SessionGbl.XslPath + fIFFormXslFile);
			this.Response.Write(resultStr);
			this.Response.End();
		}


		/// <summary>
		/// 处理查询返回的客户个数
		//SearchType表示不同的搜索条件类型（ID,联系电话...）
		/// </summary>
		private int GetCusCount(string  SearchType,string  SearchCon,IDbConnection dbConnection)
		{
			// COUNT(CUS_ID) over the left join counts join rows, not distinct customers: one
			// customer with two products gives 2 and is treated as many, while a customer with no
			// products gives 1.
			int retVal = 0;
			string sqlStr = "";
			// Stripping the region also stores it on the "ConPhone" entry, which the condition
			// built next can use.
			if (SearchType=="ConPhone")
				SearchCon =GetNoRegionTel(SearchCon);

			//得到返回客户数
			sqlStr = string.Format("SELECT COUNT(CUS_ID) FROM EB_CUSTOMER LEFT JOIN EB_CUSTOMER_PRODUCT ON CUS_ID=CP_CUS_ID WHERE {0}",
				GetMidSearchCon(SearchType,SearchCon));
			retVal = int.Parse(DataSetUtil.ExecuteScalar(sqlStr,fResultDataSet.DbConnection).ToString()); 	
			return retVal;
		}

		private int GetProdCount(string  SearchType,string  SearchCon,IDbConnection dbConnection)
		{
			// COUNT(CP_ID) skips the nulls from the left join, so a matching customer with no
			// products gives 0 and one with two products gives 2.
			int retVal = 0;
			string sqlStr = "";
			if (SearchType=="ConPhone")
				SearchCon =GetNoRegionTel(SearchCon);

			//得到返回产品数
			sqlStr = string.Format("SELECT COUNT(CP_ID) FROM EB_CUSTOMER LEFT JOIN EB_CUSTOMER_PRODUCT ON CUS_ID=CP_CUS_ID WHERE {0}",
				GetMidSearchCon(SearchType,SearchCon));
			retVal = int.Parse(DataSetUtil.ExecuteScalar(sqlStr,fResultDataSet.DbConnection).ToString()); 	
			return retVal;
		}

		

		private bool JudgeIsRepeat(string  SearchType,string  SearchCon,IDbConnection dbConnection)
		{
			// True when any customer whose home, office or mobile phone equals the term has a
			// repair whose RP_WF_IS_END is 0 or null.
			bool retVal = false;
			if (SearchType=="ConPhone")
				SearchCon =GetNoRegionTel(SearchCon);

			//提供被查询的客户的电话，返回当前是否该客户对应单没有完结的维修业务
			string sqlStr = "select count(1) from EB_REPAIR where RP_CUS_ID in  " ;
				sqlStr += string.Format("(select CUS_ID from EB_CUSTOMER where "+
				"CUS_HOME_PHONE = '{0}' or CUS_OFFICE_PHONE = '{0}' or CUS_MOBILE_PHONE = '{0}')",EscapeSql(SearchCon));
				sqlStr += " and (RP_WF_IS_END = 0 or RP_WF_IS_END is null)";

				if (int.Parse(DataSetUtil.ExecuteScalar(sqlStr,fResultDataSet.DbConnection).ToString())>0)
					retVal = true;
			return retVal;
		}

		private string ThrowRegion(string SearchType,string SearchCon)
		{
			//去掉电话的区号返回电话的查询条件
			string aMidSearchCon = "";
			if (SearchType =="ConPhone")
				aMidSearchCon = GetMidSearchCon(SearchType,GetNoRegionTel(SearchCon));
			else
				aMidSearchCon = GetMidSearchCon(SearchType,SearchCon);
			return aMidSearchCon;
		}


		/// <summary>
		/// 建立所有的表结构
		/// </summary>
		private void NewAllTable(string SearchType,string SearchCon,IDbConnection dbConnection)
		{
			// Requires EB_CUSTOMER and EB_CUSTOMER_PRODUCT to be in fResultDataSet with a row at
			// index 0; every caller creates them first.
			string aMidSearchCon = "";
			string region = "";
			string phone = "";
			string prov = "";
			string city = "";
			aMidSearchCon = ThrowRegion(SearchType,SearchCon);
			SQLTableInfo saTableInfo = new SQLTableInfo();
			#region  增加服务记录
			// WHERE 0=1 loads only the table's schema; a single new repair row is then added with
			// a fresh RP_ID and RP_CATEGORY "01".
			string myScript = "SELECT * FROM EB_REPAIR WHERE 0=1";
			saTableInfo.ChangeSql(myScript,"EB_REPAIR",dbConnection,fResultDataSet);
			DataRow addNewRow = fResultDataSet.Tables["EB_REPAIR"].NewRow();
			fResultDataSet.Tables["EB_REPAIR"].Rows.Add(addNewRow);
			addNewRow["RP_ID"] = UniIdProc.Execute(dbConnection,"EB_REPAIR");
			addNewRow["RP_CATEGORY"]="01"; 
			#endregion

			#region 绑定产品类型
			// Code list of product categories whose PC_LAYER has length 3, exposed as
			// CODE_VALUE/CODE_NAME pairs for the form.
			myScript = "SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3";
			saTableInfo.ChangeSql(myScript,"CD_PROD_CATEGORY",dbConnection,fResultDataSet);
			#endregion

			#region 绑定客户对应的产品类型
			myScript = string.Format("SELECT EB_CUSTOMER_PRODUCT.CP_CODE FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE (CUS_ID=CP_CUS_ID) AND ({0})",
				aMidSearchCon);
			// Takes the first product code of the matched customer; with no match Convert.ToString
			// gives an empty string and CUST_PROD_CODE comes back empty.
			string prodCode = Convert.ToString(DataSetUtil.ExecuteScalar(myScript,dbConnection));
			myScript = string.Format("select CODE_VALUE = PC_ID,CODE_NAME = PC_NAME from SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'",
				prodCode);
			saTableInfo.ChangeSql( myScript, "CUST_PROD_CODE", dbConnection, fResultDataSet);
			#endregion

			#region 初始化列表
			if ( SearchType == "ConPhone" )
			{
				// Region, province, city and phone are only prefilled when the customer row has no
				// name, i.e. when it is a blank new row.
				if(fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_NAME"].ToString()=="")
				{
					getRegionAndTelephone(SearchCon,ref region,ref phone,ref city,ref prov,dbConnection);
					fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_REGION_CODE"] = region;
					fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_PROV"] = prov;
					fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_CITY"] = city;
					string telephone = GetNoRegionTel(SearchCon);
					// The number without its region decides the column: fewer than 11 characters
					// goes to the home phone, 11 or more to the mobile phone.
					if(telephone.Length<11)
					   fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_HOME_PHONE"] = phone;
					else
						fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_MOBILE_PHONE"] = phone;


				}
			}
			else if ( SearchType == "ConName" )
				fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_NAME"] = SearchCon;
			else if ( SearchType == "MachineNo" )
				fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_MACHINE_NO"] = SearchCon;
			#endregion
			DataRow cust_row = fResultDataSet.Tables["EB_CUSTOMER"].Rows[0];
			#region  生成新表
			// Top-level entries are those with PCR_PARENT '-1'; each lower level (layer lengths 6,
			// 9 and 12) is loaded only when the customer row already has the level above it.
			myScript = "SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE PCR_PARENT = '-1'";
			saTableInfo.ChangeSql(myScript,"CD_PROVINCE",dbConnection,fResultDataSet);


			if (cust_row["CUS_PROV"].ToString()!=null &&cust_row["CUS_PROV"].ToString() != "")
			{
				myScript = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 6 AND PCR_PARENT = '{0}'",cust_row["CUS_PROV"].ToString());
				saTableInfo.ChangeSql(myScript,"CD_CITY",dbConnection,fResultDataSet);
			}
			if (cust_row["CUS_CITY"].ToString()!=null && cust_row["CUS_CITY"].ToString() != "")
			{
				myScript = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 9 AND PCR_PARENT = '{0}'",
					cust_row["CUS_CITY"].ToString());
				saTableInfo.ChangeSql(myScript,"CD_COUNT",dbConnection,fResultDataSet);
			}
			if (cust_row["CUS_COUNT"].ToString()!=null && cust_row["CUS_COUNT"].ToString() != "")
			{
				myScript = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 12 AND PCR_PARENT = '{0}'",cust_row["CUS_COUNT"].ToString());
				saTableInfo.ChangeSql(myScript,"CD_VILLAGE",dbConnection,fResultDataSet);
			}
			// Picks the first organization at ORG_LEVEL '03' whose telephone starts with the
			// customer's region code; with no match the repair row's center id is set to null.
			string sql = string.Format("SELECT TOP 1 ORG_ID FROM SYS_ORGANIZATION WHERE ORG_LEVEL = '03' AND ORG_TELEPHONE LIKE '{0}%'",EscapeSql(fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_REGION_CODE"].ToString()));
			addNewRow["RP_CENTER_ID"]=DataSetUtil.ExecuteScalar(sql,dbConnection);
			#endregion
		}

		/// <summary>
		/// 没有客户
		/// </summary>
		private void ProcessNoneCust(string  SearchType,string  SearchCon,IDbConnection dbConnection)
		{
			// No match: blank customer and product rows are created so the form can insert a new
			// customer, then NewAllTable adds the repair row and code lists.
			SQLTableInfo sqlTableInfo = new SQLTableInfo();

			#region 新建客户表
			string sqlstr = "SELECT  * FROM EB_CUSTOMER WHERE 1=0 ";
			sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER",dbConnection,fResultDataSet);
			fResultDataSet.Tables["EB_CUSTOMER"].Rows.Add(fResultDataSet.Tables["EB_CUSTOMER"].NewRow());
			#endregion

			#region 新建产品表
			sqlstr = "SELECT * FROM EB_CUSTOMER_PRODUCT WHERE 0=1";
			sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER_PRODUCT",dbConnection,fResultDataSet);
			fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows.Add(fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].NewRow());
			#endregion
			// The default product category is set before NewAllTable runs.
			fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"]="4106"; 
			NewAllTable(SearchType,SearchCon,dbConnection);
		}

		/// <summary>
		/// 含有一个客户
		/// </summary>
		private void ProcessOneCust(string  SearchType,string  SearchCon,IDbConnection dbConnection)
		{
			// One customer matched; its row is loaded through the same left join used for the
			// count.
			string aMidSearchCon = "";
			aMidSearchCon = ThrowRegion(SearchType,SearchCon);
			SQLTableInfo sqlTableInfo = new SQLTableInfo();

			#region 增加和客户匹配条件的客户表
			string sqlstr = string.Format("SELECT  EB_CUSTOMER.* FROM EB_CUSTOMER LEFT JOIN EB_CUSTOMER_PRODUCT ON CUS_ID=CP_CUS_ID WHERE ({0})"
				,aMidSearchCon);
			sqlTableInfo.ChangeSql(sqlstr, "EB_CUSTOMER", dbConnection, fResultDataSet);
			#endregion

			// The product count picks the branch: 0 adds a blank product row, 1 loads that product
			// with its bill history, any other count loads all products with their categories.
			int	RepairNum = GetProdCount(SearchType,SearchCon,this.fResultDataSet.DbConnection);
			switch (RepairNum)
			{
				case 0:  // 没有相应的产品
				#region
				sqlstr = "SELECT * FROM EB_CUSTOMER_PRODUCT WHERE 0=1";
				sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER_PRODUCT",dbConnection,fResultDataSet);
				fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows.Add(fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].NewRow());
				fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"]="4106"; 
				NewAllTable(SearchType,SearchCon,dbConnection);
				#endregion
				break;
				case 1:   // 只有一个产品
				#region
				sqlstr = string.Format("SELECT EB_CUSTOMER_PRODUCT.* FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE (CUS_ID=CP_CUS_ID) AND ({0})", aMidSearchCon);
				sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER_PRODUCT",dbConnection,fResultDataSet);
				NewAllTable(SearchType,SearchCon,dbConnection);

				//历史服务记录
				sqlstr = string.Format(
					"SELECT BILL_ID=RP_ID,BILL_CUS_ID=RP_CUS_ID,BILL_CODE=RP_CODE,"
					+"BILL_CREATE_DATE=RP_CREATE_DATE,BILL_TYPE = '1' FROM EB_REPAIR "
					+"WHERE RP_CUS_ID = '{0}' "

					+ "UNION ALL " 
					+"SELECT BILL_ID=AP_ID,BILL_CUS_ID=AP_CUS_ID,BILL_CODE=AP_CODE,"
					+"BILL_CREATE_DATE=AP_CREATE_DATE,BILL_TYPE = '2' FROM EB_APPEAL "
					+"WHERE AP_CUS_ID = '{0}'"

					+ "UNION ALL " 
					+"SELECT BILL_ID=CST_ID,BILL_CUS_ID=CST_CUS_ID,BILL_CODE=CST_CODE,"
					+"BILL_CREATE_DATE=CST_CREATE_DATE,BILL_TYPE = '3' FROM EB_CONSULTING "
					+"WHERE CST_CUS_ID = '{0}'"

					+ "UNION ALL " 
					+"SELECT BILL_ID=RP_ID,BILL_CUS_ID=RP_CUS_ID,BILL_CODE=RP_CODE,"
					+"BILL_CREATE_DATE=RP_CREATE_DATE,BILL_TYPE = '4' FROM EB_REPAIR_HISTORY "
					+"WHERE RP_CUS_ID = '{0}'"
					,fResultDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"]);

				// The union tags each bill with BILL_TYPE 1 to 4 (repair, appeal, consulting,
				// repair history), all for the single customer's CUS_ID.
				sqlTableInfo.ChangeSql(sqlstr,"EB_HISTORY_BILL",dbConnection,fResultDataSet);

				sqlstr = "select CODE_VALUE='1',CODE_NAME='维修单' union all "
					+"select CODE_VALUE='2',CODE_NAME='投诉单' union all "
					+"select CODE_VALUE='3',CODE_NAME='咨询单' union all "
					+"select CODE_VALUE='4',CODE_NAME='维修历史单'";
				// Code table naming the four BILL_TYPE values so the transform can show a label
				// for each history bill.
				sqlTableInfo.ChangeSql(sqlstr,"HistoryBillType",dbConnection,fResultDataSet);

				sqlstr = string.Format(
						"SELECT RP_ID, RP_CUS_ID, RP_CUS_NAME, RP_CP_ID, RP_CP_CATEGORY, "
						+"RP_CP_CODE, RP_CODE, RP_CENTER_ID, RP_SHOP_ID, RP_SOURCE, "
						+"RP_HEAD_ASSUMP, RP_REPORT_CONTENT, RP_PRIORITY, RP_PERSONAL_SERVICE,RP_CENTER_PROMISE_DATE, "
						+"RP_CENTER_PROMISE_TIMESPAN, RP_REPORT_REPAIR_DATE, RP_REPAIR_DATE, RP_FINISH_DATE, RP_SERVICE_TYPE, "
						+"RP_CATEGORY, RP_GUARANTEE_TYPE, RP_CUSTOMER_TYPE, RP_GO_HOME_TYPE, RP_REAL_MILE, "
						+"RP_REFERENCE_MILE, RP_CONFIRM_MILE, RP_REPAIRER, RP_FAULT_CODE, RP_REPAIR_LEVEL,"
						+"RP_GUARANTEE_TIME, RP_CHECK_RESULT, RP_REPAIR_CONTENT, RP_CUSTOMER_NOTE, RP_MEMO, "
						+"RP_IS_HAVE_GUARANTEE, RP_IS_PROVIDE_MACHINE, RP_IS_WAITE_SPARE, RP_DUTY_PARTITION,  "
						+"RP_REPAIR_FEE, RP_TRAVAL_FEE, RP_INFOMATION_FEE, RP_INSTALL_FEE, RP_GO_HOME_FEE, "
						+"RP_CAR_FEE, RP_MOVE_FEE, RP_OTHER_FEE, RP_CENTER_REPAIR_FEE, RP_CENTER_TRAVAL_FEE, "
						+"RP_CENTER_INFOMATION_FEE, RP_CENTER_INSTALL_FEE, RP_CENTER_GO_HOME_FEE, RP_CENTER_CAR_FEE, RP_CENTER_MOVE_FEE, "
						+"RP_CENTER_OTHER_FEE, RP_CENTER_CONFIRM_MAN, RP_CENTER_CONFIRM_DATE, RP_DETAIN_FEE, RP_DETAIN_NOTE, "
						+"RP_DETAIN_MAN, RP_DETAIN_DATE, RP_PENALIZE_FEE, RP_PENALIZE_NOTE, RP_PENALIZE_MAN, "
						+"RP_PENALIZE_DATE, RP_REVERSE_MAN, RP_REVERSE_DATE, RP_BILL_TYPE, RP_BILL_STATUS, "
						+"RP_BILL_KIND, RP_IS_SECOND, RP_WF_ID, RP_IS_APPLY_WF, RP_WF_STEP_ID, "
						+"RP_WF_STATUS, RP_WF_IS_END, RP_OWNER_ID, RP_CREATE_ID, RP_CREATE_DATE, "
						+"RP_UPDATE_ID, RP_UPDATE_DATE FROM EB_REPAIR_HISTORY WHERE RP_CP_ID = '{0}'"
						,fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"]);
				

				// Repair history is filtered by the loaded product's CP_ID, so it relies on the
				// product table loaded above having a row.
				sqlTableInfo.ChangeSql(sqlstr,"EB_REPAIR_HISTORY",dbConnection,fResultDataSet);

				#endregion
				break;
				default:  // 多个产品 RepairNum >=1
				#region
				sqlstr = string.Format("SELECT EB_CUSTOMER_PRODUCT.* FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE (CUS_ID=CP_CUS_ID) AND ({0})", aMidSearchCon);	
				// This branch does not call NewAllTable, so no blank repair row or province lists
				// are added.
				sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER_PRODUCT",dbConnection,fResultDataSet);
				sqlstr = string.Format("select CODE_VALUE = PC_ID,CODE_NAME = PC_NAME from SYS_PRODUCT_CATEGORY WHERE PC_ID in (SELECT EB_CUSTOMER_PRODUCT.CP_CODE FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE (CUS_ID=CP_CUS_ID) AND ({0}))", aMidSearchCon);
				sqlTableInfo.ChangeSql(sqlstr,"CUST_PROD_CODE",dbConnection,fResultDataSet);
				#endregion
				break;
			}
		}

		private void ProcessMultiCust(string SearchType,string SearchCon,IDbConnection dbConnection)
		{
			// Several customers matched; every matching customer and all their products are loaded
			// without a blank repair row.
			string aMidSearchCon = ThrowRegion(SearchType,SearchCon);
			SQLTableInfo sqlTableInfo = new SQLTableInfo();
			#region 增加客户表
			string sqlstr = string.Format("SELECT * FROM EB_CUSTOMER WHERE ({0})", aMidSearchCon);
			sqlTableInfo.ChangeSql(sqlstr, "EB_CUSTOMER", dbConnection, fResultDataSet);
			#endregion
			#region 生成“客户-产品”表
			sqlstr = string.Format("SELECT EB_CUSTOMER_PRODUCT.* FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE (CUS_ID=CP_CUS_ID) AND ({0})", aMidSearchCon);
			sqlTableInfo.ChangeSql(sqlstr,"EB_CUSTOMER_PRODUCT",dbConnection,fResultDataSet);
			#endregion
			// Builds the IN list from every CP_CODE, using a comma as separator and a single quote
			// as quote character.
			string prodCode=DataSetUtil.CopyFieldToString(fResultDataSet.Tables["EB_CUSTOMER_PRODUCT"],"CP_CODE", ',', '\'');
			// An empty list becomes NULL so the IN clause stays valid SQL and returns no
			// categories.
			if (prodCode == null || prodCode == "")
				prodCode = "NULL";

			sqlstr = string.Format("SELECT PC_ID CODE_VALUE,PC_CODE AS CODE_NAME FROM SYS_PRODUCT_CATEGORY WHERE PC_ID IN ({0})",prodCode);
			sqlTableInfo.ChangeSql(sqlstr,"CUST_PROD_CODE",dbConnection,fResultDataSet);
		}

		/// <summary>
		/// 根据查询结果，设置结果数据集的值。
		/// </summary>
		private void SetSearchResult(string  SearchType,string  SearchCon,int CustNum,IDbConnection dbConnection)
		{
			// Any count above 1 falls into the default case; COUNT cannot return a negative value.
			switch(CustNum)
			{
				case 0:  // 没有客户 CustNum =0
					ProcessNoneCust(SearchType,SearchCon,dbConnection);
					break;
				case 1:   // 只有一个客户 CustNum =1
					ProcessOneCust(SearchType,SearchCon,dbConnection);
					break;
				default:  // 多个客户 CustNum =n （n>1）
					ProcessMultiCust(SearchType,SearchCon,dbConnection);
					break;
			}
		}

		private string GetMidSearchCon(string SearchType,string SearchCon)
		{
			// An unregistered search type has no entry and raises an exception instead of running
			// a query without a condition.
			IMidSearch midSearch = MidSearchs[SearchType];
			if (midSearch==null) throw new Exception("程序错误，请检查！");
			return midSearch.GetCondition("",SearchCon);
		}

		private string GetNoRegionTel(string telNo)
		{
			string returnStr = string.Empty;
			AlviZo.Data.ConPhoneMidSearch m = MidSearchs["ConPhone"] as AlviZo.Data.ConPhoneMidSearch;
			// The region is cleared on every call so a previous number's region cannot carry over
			// to this one.
			m.CUS_REGION_CODE = "";
			// The text before the first dash is the region: "0371-1234567" returns "1234567" with
			// region "0371".
			if(telNo.IndexOf("-")!=-1)
			{
				int index = telNo.IndexOf("-");
				returnStr = telNo.Substring(index+1,telNo.Length-index-1);
				m.CUS_REGION_CODE = telNo.Substring(0,index);				
			}
			else if(telNo.Length<9)
			{
				returnStr = telNo;
				// Numbers under 9 characters with no dash are taken as local and given the fixed
				// region code "0373".
				m.CUS_REGION_CODE = "0373";
			}

			else if(MobilePrefixUtil.IsMobile(telNo,ref returnStr,fResultDataSet.DbConnection))
			{

			}
			else if (telNo.StartsWith("02") ||telNo.StartsWith("01"))
			{
				// A prefix of "01" or "02" is taken as a 3-character region: "02112345678" returns
				// "12345678" with region "021".
				returnStr = telNo.Substring(3);
				m.CUS_REGION_CODE = telNo.Substring(0,telNo.Length-returnStr.Length);
			}
			else if (telNo.StartsWith("2") ||telNo.StartsWith("1"))
			{
				// A leading "1" or "2" without the zero takes 2 characters as region; another
				// leading zero takes 4, and any other number takes 3.
				returnStr = telNo.Substring(2);
				m.CUS_REGION_CODE = telNo.Substring(0,telNo.Length-returnStr.Length);
			}
			else if (telNo.StartsWith("0"))
			{
				returnStr = telNo.Substring(4);
				m.CUS_REGION_CODE = telNo.Substring(0,telNo.Length-returnStr.Length);
			}
			else
			{
				returnStr = telNo.Substring(3);
				m.CUS_REGION_CODE = telNo.Substring(0,telNo.Length-returnStr.Length);
			}
			return returnStr;
		}

		/// <summary>
		/// Splits a full phone into region and local number, then resolves the region to a city id
		/// and that city's parent; the order differs from GetNoRegionTel, with the mobile check
		/// done before the dash check.
		/// </summary>
		public void getRegionAndTelephone(string strWholeTelephone,ref string strRegion,ref string strTelephone,ref string strCityID,ref string strParentID,IDbConnection dbConnection)
		{
			int totalLength = strWholeTelephone.Length;
			int firstLinePosition = strWholeTelephone.IndexOf("-");
			if(MobilePrefixUtil.IsMobile(strWholeTelephone,ref strTelephone,fResultDataSet.DbConnection))
			{

			}
			else if(firstLinePosition != -1)
			{
				strRegion = strWholeTelephone.Substring(0,firstLinePosition);
				strTelephone = strWholeTelephone.Substring(firstLinePosition+1,totalLength-firstLinePosition-1);
			}
			else if(totalLength>=10 && strWholeTelephone.StartsWith("0"))
				if(strWholeTelephone.StartsWith("01")||strWholeTelephone.StartsWith("02"))
				{
					strRegion = strWholeTelephone.Substring(0,3);
					strTelephone = strWholeTelephone.Substring(3);
				}
				else
				{
					strRegion = strWholeTelephone.Substring(0,4);
					strTelephone = strWholeTelephone.Substring(4);
				}
			else if(totalLength<10 && !strWholeTelephone.StartsWith("0"))
			{
				strRegion = "0373";
				strTelephone = strWholeTelephone;
			}
			// The city is the layer-6 SYS_PCR entry whose code equals the region; Convert.ToString
			// turns a missing row into an empty string.
			strCityID = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("select PCR_ID from SYS_PCR WHERE LEN(PCR_LAYER)=6 AND PCR_CODE = '{0}'",EscapeSql(strRegion)),dbConnection));
			// The province id is the city's PCR_PARENT, and is empty when no city was found.
			strParentID = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("select PCR_PARENT from SYS_PCR WHERE PCR_ID = '{0}'",EscapeSql(strCityID)),dbConnection));
		}

		/// <summary>
		/// Doubles single quotes so the value can be placed inside a quoted SQL literal, e.g.
		/// O'Neil becomes O''Neil; null is returned unchanged.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
