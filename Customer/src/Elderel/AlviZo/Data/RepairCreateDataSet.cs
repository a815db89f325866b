/*
 * Saves a new repair bill together with its customer and customer product in one post.
 * FillInsertTables checks whether the posted customer and product are new (empty id) or existing.
 * It prepares an insert or an update for each, always inserts an EB_REPAIR row, and registers the
 * product and repair table infos. OnUpdating then fills ids, audit stamps and fixed values as each
 * table's row is written, using the fIsCusNew and fIsCpNew flags set earlier. It also copies
 * customer and product values into the repair row. GetDefaultPage then sends the user to the new
 * repair's detail page.
 */
using System;
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Collections;
using Elderel.Library2.Utility;
using Elderel.AlviZo.Data;
using AlvizoUtil;

namespace Elderel.AlviZo.Data
{
	#region RepairCreateDataSet
	
	/// <summary>
	/// 维修中心建单或维修站建单
	/// </summary>
	[DataSet("RepairCreate", Description="维修中心建单或维修站建单", Author="DeveloperB", CreateDate="2004-05-26")]
	public class RepairCreateDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairCreate";

        /// <summary>
        /// Table infos for EB_CUSTOMER_PRODUCT and EB_REPAIR; the customer table uses the inherited
        /// TableInfo.
        /// </summary>
        private SQLTableInfo fCpInfo;
        private SQLTableInfo fRpInfo;
        /// <summary>
        /// Set in FillInsertTables when the posted row has no id. OnUpdating reads them to choose
        /// between assigning a new id with creation stamps and updating only the update stamps.
        /// </summary>
        private bool fIsCusNew = false;
        private bool fIsCpNew = false;


        #region data structure
		
		public RepairCreateDataSet()
		{
            TableName = "EB_CUSTOMER";
            Fields = "*";
            KeyFields = "CUS_ID";
            TableInfo.ResolveDataSet = this;

            fCpInfo = new SQLTableInfo("*", "CP_ID", "EB_CUSTOMER_PRODUCT", this);
            fRpInfo = new SQLTableInfo("*", "RP_ID", "EB_REPAIR", this);

            this.ResourceFile = ""; // 默认的资源文件
            this.ResourceName = "Resx.Repair"; // 资源的名称
            this.MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_CODE", "产品型号", "CPCODE");
		
        }

		#endregion
        #region FillInsertTables() FillInsert中加入添加CP,RP
        /// <summary>
        /// Does nothing unless the request is a post. It reads row 0 of each posted table, so
        /// EB_CUSTOMER, EB_CUSTOMER_PRODUCT and EB_REPAIR must each arrive with at least one row.
        /// </summary>
        protected override void FillInsertTables(bool isPost)
        {
            if (isPost)
            {
                if (PostDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"].ToString().Length < 1)
                {
                    TableInfo.InsertData(this, DbConnection);
                    fIsCusNew = true;
                }
                else
                {
                    // For an existing customer, the always-false filter loads the columns with no
                    // rows, update commands are set, and the row is then loaded by the posted
                    // CUS_ID.
                    TableInfo.FillData(DbConnection, "WHERE 1=0");
                    TableInfo.SetCommands(AdapterCommand.UPDATE, DbConnection);
                    TableInfo.SetKeyValueAndFill(DbConnection, PostDataSet.Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"],this);
                }

                if (PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"].ToString().Length < 1)
                {
                    fCpInfo.InsertData(this, DbConnection);
                    fIsCpNew = true;
                }
                else
                {
                    // The product uses the same existing-row pattern, keyed by the posted CP_ID.
                    fCpInfo.FillData(DbConnection, "WHERE 1=0");
                    fCpInfo.SetCommands(AdapterCommand.UPDATE, DbConnection);
                    fCpInfo.SetKeyValueAndFill(DbConnection, PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"], this);
                }

                // Only bill kind "02" adds a shop mid-search on RP_SHOP_ID.
                if (PostDataSet.Tables["EB_REPAIR"].Rows[0]["RP_BILL_KIND"].ToString() == "02")
                    MidSearchFields.Add("EB_REPAIR", "RP_SHOP_ID", "维修站", "SHOP");
                // The repair row is inserted on every post, whether or not the customer and
                // product are new.
                fRpInfo.InsertData(this, DbConnection);

                TableInfoCollection.Add(fCpInfo);
                TableInfoCollection.Add(fRpInfo);
            }        
            
        }
        #endregion

        #region void OnUpdating(UpdatingEventArgs e) 自增长字段处理
        protected override void OnUpdating(UpdatingEventArgs e)
        {
            switch(e.TableName)
            {
                case "EB_CUSTOMER":
                    if (fIsCusNew)
                    {
                        // For a new customer, the id comes from UniIdProc for EB_CUSTOMER, and the
                        // creation and update stamps share the current user and time.
                        e.Row["CUS_ID"] = UniIdProc.Execute(DbConnection, "EB_CUSTOMER");
                        e.Row["CUS_CREATE_ID"] = Info.UserID;
                        e.Row["CUS_CREATE_DATE"] = DateTime.Now;
                        e.Row["CUS_UPDATE_ID"] = Info.UserID;
                        e.Row["CUS_UPDATE_DATE"] = DateTime.Now;
                    }
                    else
                    {
                        e.Row["CUS_UPDATE_ID"] = Info.UserID;
                        e.Row["CUS_UPDATE_DATE"] = DateTime.Now;
                    }
                    // CUS_CAT is forced to "01" on both insert and update.
                    e.Row["CUS_CAT"] = "01";
                    break;
                case "EB_CUSTOMER_PRODUCT":
                    if (fIsCpNew)
                    {
                        e.Row["CP_ID"] = UniIdProc.Execute(DbConnection, "EB_CUSTOMER_PRODUCT");
                        // A new product is linked to the customer through CUS_ID. For a new
                        // customer, that id is assigned only in the EB_CUSTOMER branch, so the
                        // customer row must be written first.
                        e.Row["CP_CUS_ID"] = Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
                        e.Row["CP_CREATE_ID"] = Info.UserID;
                        e.Row["CP_CREATE_DATE"] = DateTime.Now;
                        e.Row["CP_UPDATE_ID"] = Info.UserID;
                        e.Row["CP_UPDATE_DATE"] = DateTime.Now;
                    }
                    else
                    {
                        e.Row["CP_UPDATE_ID"] = Info.UserID;
                        e.Row["CP_UPDATE_DATE"] = DateTime.Now;
                    }
                    break;
                case "EB_REPAIR":
                    // The repair copies ids and names from the customer and product rows. For new
                    // rows those ids are assigned in the branches above, so the repair picks them
                    // up only if EB_CUSTOMER and EB_CUSTOMER_PRODUCT are written before EB_REPAIR.
                    e.Row["RP_CUS_ID"] = Tables["EB_CUSTOMER"].Rows[0]["CUS_ID"];
                    e.Row["RP_CUS_NAME"] = Tables["EB_CUSTOMER"].Rows[0]["CUS_NAME"];
                    e.Row["RP_CP_ID"] = Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_ID"];
                    e.Row["RP_CP_CATEGORY"] = Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"];
                    e.Row["RP_CP_CODE"] = Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"];
                    // RP_CODE is built from RP_ID, RP_CP_CATEGORY and RP_CATEGORY, so
                    // RP_CP_CATEGORY must be copied before this call.
                    e.Row["RP_CODE"] = StrUtil.GetCode(e.Row["RP_ID"].ToString(), e.Row["RP_CP_CATEGORY"].ToString(), e.Row["RP_CATEGORY"].ToString(), DbConnection);
                    e.Row["RP_BILL_STATUS"] = "01";
                    e.Row["RP_CREATE_ID"] = Info.UserID;
                    e.Row["RP_CREATE_DATE"] = DateTime.Now;
                    e.Row["RP_UPDATE_ID"] = Info.UserID;
                    e.Row["RP_UPDATE_DATE"] = DateTime.Now;
                    // The owner is the shop; RepairDeleteDataSet checks rights against this
                    // RP_OWNER_ID field.
                    e.Row["RP_OWNER_ID"] = e.Row["RP_SHOP_ID"];
                    e.Row["RP_BILL_STATUS"] = "01";
                    e.Row["RP_CUSTOMER_TYPE"] = "01";
                    e.Row["RP_REPORT_REPAIR_DATE"] = DateTime.Now; //报修日期
                    break;
            }
        }
        #endregion

        #region  GetDefaultPage
        /// <summary>
        /// After a post that produced a repair row, returns that RP_ID's detail page. The source is
        /// RepairServiceCenter for bill kind "02" and RepairServiceShop for any other kind;
        /// otherwise the result is an empty string.
        /// </summary>
        public override string GetDefaultPage(PageStyle style, bool isPost)
        {
            //其实只需要判索引即可，但保证更安全些
            if (isPost && Tables[fRpInfo.TableName] != null && Tables[fRpInfo.TableName].Rows.Count > 0)
            {
                if (Tables[fRpInfo.TableName].Rows[0]["RP_BILL_KIND"].ToString() == "02")
                    return "../Library/WebDetailPage.aspx?Source=RepairServiceCenter&ID=" + Tables[fRpInfo.TableName].Rows[0]["RP_ID"].ToString();
                else
                    return "../Library/WebDetailPage.aspx?Source=RepairServiceShop&ID=" + Tables[fRpInfo.TableName].Rows[0]["RP_ID"].ToString();
            }
            return "";
        }
        #endregion


	}
	
	#endregion
}
