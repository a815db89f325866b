/*
 * Saves a posted service form as three linked records. These are a customer row in EB_CUSTOMER, a
 * customer-product row in EB_CUSTOMER_PRODUCT, and one row in the request table for the posted
 * FormType (EB_REPAIR, EB_APPEAL or EB_CONSULTING), which FillPostTables looks up in the posted
 * FormTypeTable. FillInsertTables and FillUpdateTables first resolve that request table, then load
 * or create each table and choose its adapter command. OnUpdating then fills in generated ids,
 * links, audit fields and codes as each row is written. fIsCusNew is set while filling and read by
 * OnUpdating. SetErrorData rebuilds the tables from the posted data.
 */
using System;
using System.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Web;
using XinfeiUtil;

namespace Elderel.Customer.Data
{
	/// <summary>
	/// 在线报修表对应的dataset
	/// </summary>
	public class IFPostBaseDataSet:XmlDataSet
	{
		/// <summary>
		/// Table info for EB_CUSTOMER_PRODUCT keyed by CP_ID, registered once in the constructor.
		/// </summary>
		SQLTableInfo fProdInfo;
		/// <summary>
		/// Set only by FillPostTables, so it and RepairInfo are null until FillInsertTables or
		/// FillUpdateTables has run; its table depends on the posted form type.
		/// </summary>
		SQLTableInfo fRepairInfo;
		/// <summary>
		/// True only when FillInsertTables took the new-customer branch; OnUpdating uses it to
		/// decide whether the customer row gets creation fields.
		/// </summary>
		bool fIsCusNew=false;

		public IFPostBaseDataSet()
		{
			TableName="EB_CUSTOMER";
			KeyFields="CUS_ID";
			Fields="CUS_ID,CUS_NAME,CUS_ADDRESS,CUS_CAT,"+
				"CUS_CITY,CUS_CONFIRM_PHONE,CUS_COUNT,CUS_EMAIL,"+
				"CUS_HOME_PHONE,CUS_MEMO,CUS_MOBILE_PHONE,CUS_OFFICE_PHONE,"+
				"CUS_POST,CUS_PROV,CUS_REGION_CODE,CUS_SEX,CUS_VILLAGE,"+
				"CUS_CREATE_DATE,CUS_CREATE_ID,CUS_UPDATE_DATE,CUS_UPDATE_ID";
			//*************产品信息表****************
			fProdInfo=TableInfoCollection.Add("EB_CUSTOMER_PRODUCT","CP_ID","*");
			// Resolves product rows into this dataset, as FillPostTables also does for the request
			// table.
			fProdInfo.ResolveDataSet=this;
		}
		public SQLTableInfo ProdInfo
		{
			get
			{
				return fProdInfo;
			}
		}

		public SQLTableInfo RepairInfo
		{
			get
			{
				return fRepairInfo;
			}
		}
		/// <summary>
		/// 填入insert的表
		/// </summary>
		/// <param name="isPost"></param>
		protected override void  FillInsertTables(bool isPost)
		{
			// Must come first, since the existing-customer branch below uses fRepairInfo; it runs
			// even when isPost is false, and then nothing else is filled.
			FillPostTables(PostDataSet.Tables["Other"].Rows[0]["FormType"].ToString());
			// An empty posted CUS_ID means a new customer, handled by the base insert; otherwise
			// the existing customer is loaded for update.
			if(isPost)
				if(PostDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"].ToString().Length<1)
				{
					base.FillInsertTables(isPost);	
					fIsCusNew=true;
				}
				else
				{
					// WHERE 1=0 brings in the columns with no rows; SetKeyValueAndFill then loads
					// the one customer named by the posted CUS_ID.
					base.TableInfo.FillData(DbConnection,"WHERE 1=0");
					base.TableInfo.SetCommands(AdapterCommand.Update,DbConnection);
					base.TableInfo.SetKeyValueAndFill(DbConnection,PostDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"],this);
					fIsCusNew=false;
					// On this path the product row is always inserted as new, unlike
					// FillUpdateTables, which may update an existing one.
					fProdInfo.InsertData(this,DbConnection);
					fProdInfo.SetCommands(AdapterCommand.Insert,DbConnection);
					fRepairInfo.InsertData(this,DbConnection);
					fRepairInfo.SetCommands(AdapterCommand.Insert,DbConnection);
				}
				
		}
		
		/// <summary>
		/// 填入update的表
		/// </summary>
		/// <param name="updateSet"></param>
		protected override void  FillUpdateTables(DataSet updateSet)
		{
			DataRow otherRow=PostDataSet.Tables["Other"].Rows[0];
			FillPostTables(otherRow["FormType"].ToString());
			
			//客户信息
			base.TableInfo.FillData(this,DbConnection," WHERE CUS_ID='"+PostDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"].ToString().Replace("'","''")+"'");
			base.TableInfo.SetCommands(AdapterCommand.Update,DbConnection);
			
			//产品信息
			//客户产品信息
			if(PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"].ToString()==""||PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"]==null)
			{
				fProdInfo.InsertData(this,DbConnection);
				fProdInfo.SetCommands(AdapterCommand.Insert,DbConnection);
			}
			else
			{
				fProdInfo.FillData(this,DbConnection," WHERE CP_ID='"+PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"].ToString().Replace("'","''")+"'");
				fProdInfo.SetCommands(AdapterCommand.Update,DbConnection);
			}

			//报修信息
			fRepairInfo.InsertData(this,DbConnection);
			fRepairInfo.SetCommands(AdapterCommand.Insert,DbConnection);
		}
		
		/// <summary>
		/// Makes FormTypeName the primary key so Rows.Find can match formType, then registers the
		/// found row's TableName with its key field; an unknown formType makes Find return null and
		/// the indexer below throw.
		/// </summary>
		private void FillPostTables(string formType)
		{
			//填入报修表信息
			DataTable dt=PostDataSet.Tables["FormTypeTable"];
			dt.PrimaryKey=new DataColumn[]{dt.Columns["FormTypeName"]};
			DataRow drFind=dt.Rows.Find(formType);
			string tableName=drFind["TableName"].ToString();
			fRepairInfo=TableInfoCollection.Add(tableName,GetRepairKeyField(tableName),"*");
			fRepairInfo.ResolveDataSet=this;
		}

		/// <summary>
		/// Only the three request tables have key fields; any other name throws.
		/// </summary>
		private static string GetRepairKeyField(string tableName)
		{
			switch(tableName)
			{
				case "EB_REPAIR": return "RP_ID";
				case "EB_APPEAL": return "AP_ID";
				case "EB_CONSULTING": return "CST_ID";
				default: throw new Exception("找不到表名是"+tableName);
			}
		}
		
		/// <summary>
		/// 创建没有数据的表
		/// </summary>
		/// <param name="formType"></param>
		private void SetErrorRepairTables(string formType)
		{
			string strSQL;
			// For every form type except the current one, this loads an empty copy of its table
			// (WHERE 0=1) and adds one blank row. GetRepairKeyField is called only so that an
			// unknown table name throws.
			foreach(DataRow dr in PostDataSet.Tables["FormTypeTable"].Rows)
			{
				if(dr["FormTypeName"].ToString()!=formType)
				{
					string tableName=dr["TableName"].ToString();
					GetRepairKeyField(tableName);
					strSQL="SELECT * FROM "+tableName+" WHERE 0=1";
					base.BrowseInfo.ChangeSql(strSQL,tableName,DbConnection,this);
					Tables[tableName].Rows.Add(Tables[tableName].NewRow());
					
				}
			}
		}

		/// <summary>
		/// fill所有的表填入
		/// </summary>
		/// <param name="kind"></param>
		public override void SetErrorData(UpdateKind kind)
		{
			//客户信息
			base.SetErrorData(kind);
			// DataSet.Tables.Add rejects a duplicate name, so any earlier Other table is dropped;
			// Copy is needed because a DataTable can belong to only one DataSet.
			if(Tables.Contains("Other"))
				Tables.Remove("Other");
			Tables.Add(PostDataSet.Tables["Other"].Copy());
			//填入报修表信息
			SetErrorRepairTables(PostDataSet.Tables["Other"].Rows[0]["FormType"].ToString());
		}

		/// <summary>
		/// Runs as each row is written, switching on its table; an unknown table throws. Request
		/// rows read CUS_ID and CP_ID from the first customer and product rows, so those rows must
		/// get their ids first.
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			string prodCategoryRowString,repairCategoryString,strRP_CODE;
			switch(e.TableName)
			{
					//1.客户信息
				case "EB_CUSTOMER":
					
					// A new customer's Insert row gets a generated id plus creation and update
					// fields; an existing customer gets update fields only. CUS_CAT is set to "01"
					// in both cases.
					if(fIsCusNew)
					{
						if(e.Status==UpdateKind.Insert)
						{
							e.Row["CUS_ID"]=UniIdProc.Execute(DbConnection,"EB_CUSTOMER");
							e.Row["CUS_CREATE_ID"]=Info.UserID;
							e.Row["CUS_CREATE_DATE"]=DateTime.Now;
							e.Row["CUS_UPDATE_ID"]=Info.UserID;
							e.Row["CUS_UPDATE_DATE"]=DateTime.Now;
						}
					}
					else
					{
						e.Row["CUS_UPDATE_ID"]=Info.UserID;
						e.Row["CUS_UPDATE_DATE"]=DateTime.Now;
					}
					e.Row["CUS_CAT"]="01";
					
					break;
					
					//6.客户产品关系
				case "EB_CUSTOMER_PRODUCT": 
					
					// A product without CP_ID gets a new id, is linked to the first customer row
					// and gets creation fields; otherwise only update fields are set.
					if(StringUtil.IsEmpty(e.Row["CP_ID"].ToString()))
					{
						//客户产品信息
						e.Row["CP_ID"]=UniIdProc.Execute(DbConnection,"EB_CUSTOMER_PRODUCT");
						e.Row["CP_CUS_ID"]=Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
						e.Row["CP_CREATE_ID"]=Info.UserID;
						e.Row["CP_CREATE_DATE"]=DateTime.Now;
					}
					else
					{
						e.Row["CP_UPDATE_ID"]=Info.UserID;
						e.Row["CP_UPDATE_DATE"]=DateTime.Now;
					}			
					
					break;
					
					//10.报修单
				case "EB_REPAIR":
					// RP_ID is assigned first because RP_CODE below is built from it.
					e.Row["RP_ID"]=UniIdProc.Execute(DbConnection,"EB_REPAIR");

					e.Row["RP_CUS_ID"]=Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
					e.Row["RP_CP_ID"]=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"];
					
					e.Row["RP_CUS_NAME"]=Tables["EB_CUSTOMER"].Rows[0]["CUS_NAME"];
					e.Row["RP_CP_CATEGORY"]=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"];
					e.Row["RP_CP_CODE"]=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"];
				
					//报修编码
					
					prodCategoryRowString=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"].ToString();
					// Reads RP_CATEGORY from the first EB_REPAIR row, not from e.Row.
					repairCategoryString=Tables["EB_REPAIR"].Rows[0]["RP_CATEGORY"].ToString();
					strRP_CODE=StrUtil.GetCode(e.Row["RP_ID"].ToString(),prodCategoryRowString,repairCategoryString,DbConnection);

					e.Row["RP_CODE"]=strRP_CODE;

					e.Row["RP_BILL_KIND"]="01";
					// The owner is copied from the posted RP_CENTER_ID.
					e.Row["RP_OWNER_ID"]=e.Row["RP_CENTER_ID"];

					e.Row["RP_CREATE_ID"]=Info.UserID;
					e.Row["RP_CREATE_DATE"]=DateTime.Now;
					
					e.Row["RP_UPDATE_ID"]=Info.UserID;
					e.Row["RP_UPDATE_DATE"]=DateTime.Now;

					e.Row["RP_BILL_STATUS"]="01";
					e.Row["RP_CUSTOMER_TYPE"]="01";//用户类型
					e.Row["RP_REPORT_REPAIR_DATE"] = DateTime.Now;
					break;
					//8.消费者投诉
				case "EB_APPEAL":
					e.Row["AP_ID"]=UniIdProc.Execute(DbConnection,"EB_APPEAL");
					
					e.Row["AP_CUS_ID"]=Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
					e.Row["AP_PROD_ID"]=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"];
					// AP_CODE is "BY-", the current year, "-" and
					// StrUtil.GenerateFixedLenStrUtil(6, AP_ID).
					e.Row["AP_CODE"]="BY-"+DateTime.Now.Year+"-"+StrUtil.GenerateFixedLenStrUtil(6,e.Row["AP_ID"].ToString());
					e.Row["AP_WF_STATUS"]="未发送";
					e.Row["AP_OWNER_ID"]=Info.RoleID;
					
					//为公共字段
					e.Row["AP_CREATE_ID"]=Info.UserID;
					e.Row["AP_CREATE_DATE"]=DateTime.Now;
					
					
					e.Row["AP_UPDATE_ID"]=Info.UserID;
					e.Row["AP_UPDATE_DATE"]=DateTime.Now;
					break;
					//增加咨询单
				case "EB_CONSULTING":
					e.Row["CST_ID"]=UniIdProc.Execute(DbConnection,"EB_CONSULTING");
					e.Row["CST_CUS_ID"]=Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
					e.Row["CST_PROD_ID"]=Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"];
					e.Row["CST_CODE"]="ZX-"+DateTime.Now.Year+"-"+StrUtil.GenerateFixedLenStrUtil(6,e.Row["CST_ID"].ToString());
					// Only a posted "1" stays "1"; an empty or any other value becomes "0".
					string isAnswer=PostDataSet.Tables["EB_CONSULTING"].Rows[0]["CST_IS_ANSWER"].ToString();
					if(isAnswer!="1")
						isAnswer="0";
					e.Row["CST_IS_ANSWER"]=isAnswer;//是否回答过
					
					
					//为公共字段
					e.Row["CST_OWNER_ID"]=Info.RoleID;
					e.Row["CST_CREATE_ID"]=Info.UserID;
					e.Row["CST_CREATE_DATE"]=DateTime.Now;
					e.Row["CST_UPDATE_ID"]=Info.UserID;
					e.Row["CST_UPDATE_DATE"]=DateTime.Now;
					e.Row["CST_BILL_TYPE"]="01";
					break;
				default:
					throw new Exception("找不到表名是"+e.TableName);
			}
		}
		/// <summary>
		/// 得到信息数.
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
		public int GetCount(string sql)
		{
			// The caller's sql is appended after AND, so it must be a complete boolean condition;
			// the scalar count is converted with int.Parse.
			string str="SELECT COUNT(CP_ID) FROM EB_CUSTOMER,EB_CUSTOMER_PRODUCT WHERE CUS_ID=CP_CUS_ID AND "+sql;
			return int.Parse(DataSetUtil.ExecuteScalar(str,DbConnection).ToString());
		}
	}
}
