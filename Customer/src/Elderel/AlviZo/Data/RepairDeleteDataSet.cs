/*
 * Lists repair bills that can still be deleted, and deletes one while keeping a copy.
 * FillListTables limits the V_REPAIR list to the bill kind that matches the user's organization
 * level and to a set of statuses. For a delete, FillUpdateTables loads the repair, copies it into
 * rpRow, and queues deletion of its WF_STATE rows. CommittingData uses that copy to queue an
 * EB_REPAIR_DELETE_LOG row and, when the query string asks for it, a new EB_CONSULTING record.
 * CommittingData adds nothing unless the delete path has set rpRow first.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Specialized;
using Elderel.Library2.Data;
using Elderel.Library2.Collections;
using Elderel.Library2.Right;
using Elderel.Library2.Utility;
using Elderel.AlviZo.Data;
using AlvizoUtil;

namespace Elderel.AlviZo.Data
{
	#region RepairDeleteDataSet
	
	/// <summary>
	/// 删除维修单
	/// </summary>
	[DataSet("RepairDelete", Description="删除维修单", Author="DeveloperB", CreateDate="2004-06-15")]
	public class RepairDeleteDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairDelete";

        /// <summary>
        /// Detached copy of the repair being deleted. FillUpdateTables sets it and CommittingData
        /// reads it.
        /// </summary>
        private System.Data.DataRow rpRow = null;
		#region data structure
		
		public RepairDeleteDataSet()
		{
            TableName = "EB_REPAIR";
            KeyFields = "RP_ID";
            Fields = "*";
            TableInfo.ResolveDataSet = this;
            ViewInfo = new SQLTableInfo("RP_ID,RP_CODE,CUS_NAME, CUS_REGION_CODE, CUS_ADDRESS, CP_CODE, RP_CENTER_ID,RP_SHOP_ID,RP_BILL_KIND,RP_BILL_STATUS", "RP_ID", "V_REPAIR",this);
            DefaultOrder = "DESC";
            this.ResourceFile = ""; // 默认的资源文件
            this.ResourceName = "Resx.Repair"; // 资源的名称
            base.SupportData = true;
		}

		#endregion

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #region virtual void SetRightProperties(DataRightEventArgs e)
        /// <summary>
        /// Rights use type "com" against RP_OWNER_ID, which RepairCreateDataSet fills with the
        /// repair's shop id.
        /// </summary>
        protected override void SetRightProperties(DataRightEventArgs e)
        {
            e.RightType = "com";
            e.OwnerField = "RP_OWNER_ID";
        }
        #endregion

        #region virtual void AddCodeTable(StringCollection codeTables)
        /// <summary>
        /// Adds the bill status code table after the base's own code tables.
        /// </summary>
        protected override void AddCodeTable(StringCollection codeTables)
        {
            base.AddCodeTable(codeTables);
            codeTables.Add("CD_REPAIR_BILL_STATUS");
        }
        #endregion

        #region  protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
        /// <summary>
        /// Adds mid-search fields for product code, center and shop. It then narrows the list by
        /// bill kind and status before the base fills it.
        /// </summary>
        protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
        {
            MidSearchFields.Add("V_REPAIR", "CP_CODE", RcManager.GetString("CP_CODE"), "CPCODE");
            MidSearchFields.Add("V_REPAIR", "RP_CENTER_ID", RcManager.GetString("RP_CENTER_ID"), "OG");
            MidSearchFields.Add("V_REPAIR", "RP_SHOP_ID", RcManager.GetString("RP_SHOP_ID"), "OG");

            string RP_BILL_KIND = "01";
            // ExecuteScalar returns no value when the role is not in SYS_ORGANIZATION, so the
            // level is then read as an empty string.
            string ORG_LEVEL = Convert.ToString(DataSetUtil.ExecuteScalar(string.Format("SELECT ORG_LEVEL FROM SYS_ORGANIZATION WHERE ORG_ID='{0}'",EscapeSql(Info.RoleID)), DbConnection));
            // Organization level "03" selects bill kind "02", and "05" selects "03"; any other
            // level keeps "01". For example, a user whose organization is at level "05" sees only
            // bills with RP_BILL_KIND='03'.
            if (ORG_LEVEL == "03")
                RP_BILL_KIND = "02";
            else
                if (ORG_LEVEL == "05")
                    RP_BILL_KIND = "03";

            sqlCon = StringUtil.GetSqlCon(sqlCon, string.Format("RP_BILL_KIND='{0}'", RP_BILL_KIND));
            // Adds a second condition that limits RP_BILL_STATUS to 01, 02, 03, 04 and 10.
            sqlCon = StringUtil.GetSqlCon(sqlCon, "RP_BILL_STATUS IN ('01','02','03','04','10')");

            base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
        }
        #endregion

        /// <summary>
        /// Sort columns by index for GetOrderFieldName; entries 0 and 1 are both RP_CODE.
        /// </summary>
        private string[] fFieldNames = new string[] {
																   				"RP_CODE",
																   				"RP_CODE",
																   				"CUS_NAME",
																   				"CUS_REGION_CODE",
																   				"CUS_ADDRESS",
																   				"CP_CODE",
																   				"RP_CENTER_ID",
                                                                                "RP_SHOP_ID"
															   				};
        #region  FillUpdateTables(object key, PageStyle style) updateAdd
        /// <summary>
        /// Acts only for the Delete page style; other styles leave the tables unfilled here.
        /// </summary>
        protected override void FillUpdateTables(object key, PageStyle style)
        {
             if (style == PageStyle.Delete)
            {
                TableInfo.SetKeyValueAndFill(DbConnection, key, this);
                // If no row matches the key, it throws ErrorPageException, so no copy or workflow
                // delete is prepared.
                if(Tables[TableName].Rows.Count == 0)
                {
                    Elderel.Library2.Exceptions.ErrorPageException e = new Elderel.Library2.Exceptions.ErrorPageException();
                    e.ErrorBody = "错误的数据访问方式:<br>1.如果是收藏夹或主页中的客服网址中含有 ?ID= 字样,请点系统首页后重新收藏。<br>2.请不要不处理完单据后点后退<br>如有问题请与系统管理员联系";
					e.ErrorTitle = "维修单已经不存在";
					throw e;
                }

                //20040623 创建恢复要用的维修单
                rpRow = this.Tables[TableName].NewRow();
                // The copy is taken before anything is deleted, so CommittingData still has the
                // repair's values for the log and the consulting record.
                CopyRow(Tables[TableName].Rows[0], rpRow, 0, UpdateKind.Ignore, PageStyle.Delete);

				// Workflow state rows are matched by WF_NAME equal to the repair's RP_CODE. Delete
				// commands are set and registered only when at least one such row exists.
				SQLTableInfo wt = new SQLTableInfo("*","WFS_WF_WORKID","WF_STATE",this);
                wt.FillData(DbConnection, string.Format("WHERE WF_NAME = '{0}'"
                                                            ,EscapeSql(Tables[TableName].Rows[0][CHAR_ORDER_FIELD_NAME])));
                if(Tables[wt.TableName].Rows.Count > 0)
                {
                    wt.SetCommands(AdapterCommand.DELETE,DbConnection);
                    TableInfoCollection.Add(wt);
                }
            }  
        }
        #endregion
        #region void CommittingData() 添加删除日志表
        /// <summary>
        /// Adds work only when FillUpdateTables has made the copy in rpRow.
        /// </summary>
        protected override void CommittingData()
        {
            if (rpRow != null)
            {
                SQLTableInfo newSti = new SQLTableInfo("*", "RP_ID", "EB_REPAIR_DELETE_LOG", this);
                // InsertData yields a new log row. It is filled from the copy and then stamped
                // with the deleting user and the current time inside BeginEdit/EndEdit.
                DataRow newDr = newSti.InsertData(DbConnection);
                CopyRow(rpRow, newDr, 0, UpdateKind.Ignore, PageStyle.Delete);
                newDr.BeginEdit();
                try
                {
                    newDr["RP_DELETE_ID"] = Info.UserID;
                    newDr["RP_DELETE_DATE"] = DateTime.Now;
                }
                finally
                {
                    newDr.EndEdit();
                }
                newSti.SetCommands(AdapterCommand.INSERT, DbConnection);
        
                TableInfoCollection.Add(newSti);
                // With TurnToConsult=1 in the query string, the deleted repair is also turned into
                // a consulting record.
                if (Request.QueryString["TurnToConsult"] != null && Request.QueryString["TurnToConsult"] == "1")
                {
                    SQLTableInfo cstSti = new SQLTableInfo("*", "CST_ID", "EB_CONSULTING", this);
                    // The always-false filter loads EB_CONSULTING's columns with no rows, so
                    // NewRow below has the right schema.
                    cstSti.FillData(DbConnection, "WHERE 1=0");

                    DataRow cstDr = Tables["EB_CONSULTING"].NewRow();
                    cstDr["CST_ID"] = UniIdProc.Execute(DbConnection, "EB_CONSULTING");
                    cstDr["CST_CONTENT"] = rpRow["RP_REPORT_CONTENT"].ToString();
                    // The code is "ZX-", the current year, "-", then the new CST_ID passed through
                    // StrUtil.GenerateFixedLenStrUtil with length 6.
                    cstDr["CST_CODE"] = "ZX-" + DateTime.Now.Year.ToString() + "-"
                        + StrUtil.GenerateFixedLenStrUtil(6, cstDr["CST_ID"].ToString());

                    cstDr["CST_CUS_ID"] = rpRow["RP_CUS_ID"];
                    cstDr["CST_PROD_ID"] = rpRow["RP_CP_ID"];

                    // Owner, creator and all timestamps come from the repair, not from the
                    // deleting user. Bill type comes from RP_BILL_KIND and source from RP_SOURCE.
                    cstDr["CST_OWNER_ID"] = rpRow["RP_OWNER_ID"];
                    cstDr["CST_CREATE_ID"] = rpRow["RP_CREATE_ID"];
                    cstDr["CST_CREATE_DATE"] = rpRow["RP_CREATE_DATE"];
                    cstDr["CST_UPDATE_ID"] = rpRow["RP_UPDATE_ID"];
                    cstDr["CST_UPDATE_DATE"] = rpRow["RP_UPDATE_DATE"];

                    cstDr["CST_BILL_TYPE"] = rpRow["RP_BILL_KIND"];
                    cstDr["CST_SOURCE"] = rpRow["RP_SOURCE"];
                    Tables["EB_CONSULTING"].Rows.Add(cstDr);
                    cstSti.SetCommands(AdapterCommand.INSERT, DbConnection);
                    TableInfoCollection.Add(cstSti);
                }
            }
        }
        #endregion
 
        #region  GetXslFile
        /// <summary>
        /// Every page style gets the list stylesheet.
        /// </summary>
        public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "RepairDelete/RepairDeleteList.xslt";
		}
        #endregion                      

        #region override string CharOrderFieldName
		public override string CharOrderFieldName 
		{ 
			get 
			{ 
				return CHAR_ORDER_FIELD_NAME; 
			} 
		}

		/// <summary>
		/// An index below 1 or past the end falls back to RP_CODE. With eight entries, index 3
		/// gives CUS_REGION_CODE and index 8 gives RP_CODE.
		/// </summary>
		public override string GetOrderFieldName(int index)
		{
			if(index < 1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			return fFieldNames[index];
		}

        /// <summary>
        /// FillUpdateTables also uses this column as the key for matching WF_STATE rows by WF_NAME.
        /// </summary>
        private const string CHAR_ORDER_FIELD_NAME = "RP_CODE";
        
		#endregion

       
	}
	
	#endregion
}
