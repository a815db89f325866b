/*
 * Loads, edits and confirms a repair sell-minus bill stored in EB_REPAIR_SELL_MINUS, and provides
 * a page that confirms one bill by ID. The Fill*Tables overrides load the linked repair record,
 * customer, customer product and spare lines, and store the page style in fStyle. AddCodeTable
 * later reads fStyle to decide which lookup tables to load, so a fill must run before it.
 * OnUpdating stamps the code, status, links and audit fields when the row is saved. ConfirmBill
 * sets the bill to status "02" and, in one transaction, writes stock-out and stock-in movements
 * between the OLD and NEW shop stock table sets for each spare line with a nonzero quantity.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;
using Elderel.Library2.Xsl;
using Elderel.Library2.Exceptions;

namespace Elderel.AlviZo.Data
{
    //实现数据访问类RepairSellMinusDataSet
    [DataSetAttribute("RepairSellMinus", Description="商品机维修冲红单", Author="zhangs",CreateDate="2009-02-25")]
    public class RepairSellMinusDataSet : XmlDataSet
    {
        /// <summary>
        /// Matches the Source value used in the links built by GetDefaultPage and in the confirm
        /// page's redirect.
        /// </summary>
        public const string CLASS_ALIAS_NAME = "RepairSellMinus";

        //定义这个数据集的显示状况
        private PageStyle fStyle = PageStyle.List;


        /// <summary>
        /// Writes go to EB_REPAIR_SELL_MINUS keyed by RPM_ID, while display reads go through the
        /// V_REPAIR_SELL_MINUS view set as ViewInfo.
        /// </summary>
        public RepairSellMinusDataSet()
        {
            TableName = "EB_REPAIR_SELL_MINUS";
            KeyFields = "RPM_ID";
            Fields = "*";
            TableInfo.ResolveDataSet = this;
            ViewInfo = new SQLTableInfo("*", KeyFields, "V_REPAIR_SELL_MINUS", this);
            ResourceFile = "";
            ResourceName = "Resx.RepairSellMinus";
            ///准备插入时，加入的赋值信息
            SupportData = true;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside the '...' literals of the SQL
        /// strings built in this class; null passes through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
        ///设置这些数据记录的行级安全信息
        protected override void SetRightProperties(Elderel.Library2.Right.DataRightEventArgs e)
        {
            // Row-level rights read ownership from RPM_OWNER_ID, which OnUpdating fills with the
            // role ID on insert.
            e.RightType = "com";
            e.OwnerField = "RPM_OWNER_ID";
        }

        protected override void AddCodeTable(StringCollection codeTables)
        {
            base.AddCodeTable(codeTables);
            string strSql = "";
            // Only the New and Update styles load these lookups. They read row 0 of EB_CUSTOMER,
            // EB_REPAIR_HISTORY and the main table, so the matching Fill method must already have
            // loaded those rows, or the indexer throws.
            if (fStyle == PageStyle.New || fStyle == PageStyle.Update)
            {
                //取得厂商客户表
                DataRow dr = Tables["EB_CUSTOMER"].Rows[0];
                //客户性别
                codeTables.Add("CD_SEX");
                //客户类型
                codeTables.Add("CD_CUSTOMER_CATEGORY");
                //所在省 		
                strSql = String.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'", SqlEscape(dr["CUS_PROV"].ToString()));
                // Each region lookup is narrowed to the single SYS_PCR entry whose ID is stored on
                // the customer row, so the code table holds only the current value rather than the
                // whole region list.
                BrowseInfo.ChangeSql(strSql, "CUS_PROV", DbConnection, this);
                //所在城市
                strSql = String.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'", SqlEscape(dr["CUS_CITY"].ToString()));
                BrowseInfo.ChangeSql(strSql, "CUS_CITY", DbConnection, this);
                //所在地区
                strSql = String.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'", SqlEscape(dr["CUS_COUNT"].ToString()));
                BrowseInfo.ChangeSql(strSql, "CUS_COUNT", DbConnection, this);
                //所在街道
                strSql = String.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'", SqlEscape(dr["CUS_VILLAGE"].ToString()));
                BrowseInfo.ChangeSql(strSql, "CUS_VILLAGE", DbConnection, this);
                //制冷方式
                codeTables.Add("CD_COLD_CATE");
                //产品级别
                codeTables.Add("CD_PRODUCT_LEVEL");
                //产品类别
                strSql = String.Format("SELECT PC_ID AS CODE_VALUE, PC_NAME AS CODE_NAME  FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
                // Only categories whose PC_LAYER string is exactly three characters long are
                // offered.
                BrowseInfo.ChangeSql(strSql, "CD_PROD_CATEGORY", DbConnection, this);

                //取得维修单表
                dr = Tables["EB_REPAIR_HISTORY"].Rows[0];
                //维修类别
                codeTables.Add("CD_REPAIR_CATEGORY");
                //维修来源
                codeTables.Add("CD_REPAIR_SOURCE");
                //是否上门
                codeTables.Add("CD_GO_HOME");
                //服务类型
                codeTables.Add("CD_SERVICE_TYPE");
                //单据状态
                codeTables.Add("CD_REPAIR_BILL_STATUS");
                //保修类型
                codeTables.Add("CD_REPAIR_GUARANTEE_TYPE");
                //维修级别
                codeTables.Add("CD_REPAIR_LEVEL");
                //中心信息
                strSql = String.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'", SqlEscape(dr["RP_CENTER_ID"].ToString()));
                // Narrowed the same way as the region lookups: only the center recorded on the
                // repair row is loaded.
                BrowseInfo.ChangeSql(strSql, "CD_CENTER", DbConnection, this);
                //配件
                strSql = String.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'", SqlEscape(dr["RP_ID"].ToString()));
                BrowseInfo.ChangeSql(strSql, "EB_REPAIR_SPAIRS", DbConnection, this);

                // Loads the spare lines already saved for this bill, matched by its RPM_ID.
                strSql = String.Format("SELECT * FROM EB_REPAIR_SELL_MINUS_SPARE WHERE RMS_RPM_ID = '{0}'", 
                    SqlEscape(Tables[TableName].Rows[0]["RPM_ID"].ToString()));
                BrowseInfo.ChangeSql(strSql, "EB_REPAIR_SELL_MINUS_SPARE", DbConnection, this);
            }
            //单据状态
            codeTables.Add("CD_REPAIR_MINUS_STATUS");
        }

        protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
        {
            // The RP_CP_CODE lookup is registered before the base fill so that it applies to the
            // list rows the base call loads.
            MidSearchFields.Add(ViewInfo.TableName, "RP_CP_CODE", "产品型号", "CPCODE");
            base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
        }

        //覆盖该方法实现自己的插入初始化方法，如根据ID取得其他表的信息等
        protected override void FillInsertTables(bool isPost)
        {
            // The base call provides the new main row; row 0 of the main table is written below.
            base.FillInsertTables(isPost);
            fStyle = PageStyle.New;
            // RepairID from the query string picks the repair record this bill is raised against,
            // and that record must exist, because Rows[0] throws on an empty result.
            string repairID = Request.QueryString["RepairID"];
            BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = '{0}'", SqlEscape(repairID)),
                "EB_REPAIR_HISTORY", DbConnection, this);
            DataRow dr = Tables["EB_REPAIR_HISTORY"].Rows[0];
            // Customer, product and spare lines are loaded only on first display, the spares under
            // the table name EB_REPAIR_SPARE. On a post only the repair record is reloaded, and
            // OnUpdating reads it on insert.
            if (!isPost)
            { 
                //维修冲红单单号与维修单单号一样。
                Tables[TableName].Rows[0]["RPM_ID"] = dr["RP_ID"];
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_CUSTOMER WHERE CUS_ID  = '{0}'", 
                    SqlEscape(dr["RP_CUS_ID"].ToString())), "EB_CUSTOMER", DbConnection, this);
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_CUSTOMER_PRODUCT WHERE CP_ID  = '{0}'"
                    , SqlEscape(dr["RP_CP_ID"].ToString())), "EB_CUSTOMER_PRODUCT", DbConnection, this);
                //配件
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'",
                    SqlEscape(dr["RP_ID"].ToString())), "EB_REPAIR_SPARE", DbConnection, this);
            }
        }
        //覆盖该方法实现自己的修改初始化方法
        protected override void FillUpdateTables(object key, PageStyle style)
        {
            // Stores the style so that AddCodeTable, which runs afterwards, knows whether to load
            // the New/Update lookups.
            fStyle = style;
            TableInfo.SetKeyValueAndFill(DbConnection, key, this);

            // Detail shows the saved spare lines and the creator and updater names. Update instead
            // reloads the linked repair, customer, product and repair spare lines, the same
            // context the insert page loads.
            if (style == PageStyle.Detail)
            {
                string strSql = String.Format("SELECT * FROM EB_REPAIR_SELL_MINUS_SPARE WHERE RMS_RPM_ID = '{0}'",
                        SqlEscape(Tables[TableName].Rows[0]["RPM_ID"].ToString()));
                BrowseInfo.ChangeSql(strSql, "EB_REPAIR_SELL_MINUS_SPARE", DbConnection, this);

                MidSearchFields.Add(TableName, "RPM_CREATE_ID", "创建人", "UR");
                MidSearchFields.Add(TableName, "RPM_UPDATE_ID", "修改人", "UR");
            }
            else if (style == PageStyle.Update)
            {
                // The repair link comes from RPM_RP_ID on the bill, which OnUpdating copied from
                // the repair row at insert time.
                string strID = Tables[TableName].Rows[0]["RPM_RP_ID"].ToString();
                //引入维修单
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = '{0}'", SqlEscape(strID))
                    , "EB_REPAIR_HISTORY", DbConnection, this);
                DataRow dr = Tables["EB_REPAIR_HISTORY"].Rows[0];
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_CUSTOMER WHERE CUS_ID  = '{0}'", SqlEscape(dr["RP_CUS_ID"].ToString())), 
                    "EB_CUSTOMER", DbConnection, this);
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_CUSTOMER_PRODUCT WHERE CP_ID  = '{0}'",
                    SqlEscape(dr["RP_CP_ID"].ToString())), "EB_CUSTOMER_PRODUCT", DbConnection, this);
                
                //配件
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'",SqlEscape(dr["RP_ID"].ToString())),
                    "EB_REPAIR_SPARE", DbConnection, this);
            }

            // Resolves every lookup registered above, so any MidSearchFields.Add call must come
            // before this line.
            MidSearchFields.FillDataSet(this);
        }

        //定义更新时的默认数据
        protected override void OnUpdating(UpdatingEventArgs e)
        {
            // Insert fills all identifying and audit fields. Update only refreshes the updater and
            // the time, leaving code, status, creator and owner unchanged.
            switch(e.Status)
            {
                case UpdateKind.Insert:
                    // Reads the repair row loaded by FillInsertTables in the same request. The
                    // bill code is "CH-", then the last two digits of the current year, then "-",
                    // then the string GenerateFixedLenStrUtil builds from 6 and RPM_ID; the status
                    // starts at "01".
                    DataRow rowRPH = Tables["EB_REPAIR_HISTORY"].Rows[0];
                    //单据编号
                    e.Row["RPM_CODE"] = "CH-" + DateTime.Now.Year.ToString().Substring(2, 2) + "-" + AlvizoUtil.StrUtil.GenerateFixedLenStrUtil(6, e.Row["RPM_ID"].ToString());
                    ///单据状态
                    e.Row["RPM_STATUS"] = "01";
                    //维修单信息
                    e.Row["RPM_RP_ID"] = rowRPH["RP_ID"];
                    e.Row["RPM_RP_CODE"] = rowRPH["RP_CODE"];
                    // Create and update stamps use the same user, but DateTime.Now is read
                    // separately for each, so the two times can differ slightly. The owner is the
                    // role, not the user, matching OwnerField in SetRightProperties.
                    e.Row["RPM_CREATE_ID"] = Info.UserID;
                    e.Row["RPM_CREATE_DATE"] = System.DateTime.Now;
                    e.Row["RPM_UPDATE_ID"] = Info.UserID;
                    e.Row["RPM_UPDATE_DATE"] = System.DateTime.Now;
                    e.Row["RPM_OWNER_ID"] = Info.RoleID;
                    break;
                case UpdateKind.Update:
                    e.Row["RPM_UPDATE_DATE"] = System.DateTime.Now;
                    e.Row["RPM_UPDATE_ID"] = Info.UserID;
                    break;
            }
        }

        // 返回每个数据记录风格的Xsl文件名称
        public override string GetXslFile(PageStyle style, bool isIe)
        {
            // Indexes IeXslFiles by the numeric value of the style, so a style whose value is 6 or
            // more throws IndexOutOfRangeException; isIe is ignored.
            return IeXslFiles[(int)style];
        }
        // 返回用于排序的字符串
        public override string GetOrderFieldName(int index)
        {
            // Index 0 and any index outside 1..5 fall back to RPM_CODE; for example, index 3 gives
            // RP_CUS_NAME and index 9 gives RPM_CODE.
            if (index < 1 || index >= fFieldNames.Length)
                return fFieldNames[0];
            else
                return fFieldNames[index];
        }
        // 返回一个默认的对数据库操作后生成的超级连接页面
        public override string GetDefaultPage(PageStyle style, bool isPost)
        {
            // After a post from the edit or detail page, the user goes to the detail page for the
            // posted row's key. Every other case, including a post from insert, goes to the list
            // page.
            if (isPost)
                if (style == PageStyle.Update || style == PageStyle.Detail)
                    return "../Library/WebDetailPage.aspx?" + "Source=" + "RepairSellMinus" + "&ID=" + PostDataSet.Tables[TableName].Rows[0][KeyFields].ToString();
            return "../Library/WebListPage.aspx?" + "Source=" + "RepairSellMinus";
        }
        #region 根据Style定义每个记录的显示定义文件
        ///定义维护时的显示定义文件
        ///定义输入时的显示定义文件
        ///定义编辑时的显示定义文件 
        ///定义查询时的显示定义文件
        ///定义查看时的显示定义文件
        ///定义列表显示时的显示定义文件
        ///定义打印时显示定义文件
        private string[] IeXslFiles = {"","RepairSellMinus/RepairSellMinusInsert.xslt",
                                          "RepairSellMinus/RepairSellMinusUpdate.xslt",
			                              "",
			                              "RepairSellMinus/RepairSellMinusDetail.xslt",
			                              "RepairSellMinus/RepairSellMinusList.xslt"};

        #endregion

        #region 为不同的显示状况定义可以排序的字段数组

        /// <summary>
        /// Slot 0 is the fallback used by GetOrderFieldName, so it repeats slot 1.
        /// </summary>
        private string[] fFieldNames = {"RPM_CODE","RPM_CODE",
            "RP_CODE","RP_CUS_NAME","RP_CP_CODE","RPM_STATUS"};

        //=======================20060910 商品机维修冲红确认Start========================

        public void ConfirmBill(string id)
        {
            // Loads the bill by its escaped, quoted RPM_ID and prepares the update command before
            // anything is changed.
            string quotedId = "'" + SqlEscape(id) + "'";
            this.TableInfo.FillData(this,this.DbConnection," WHERE RPM_ID = " + quotedId);
            this.TableInfo.SetCommands(AdapterCommand.Update ,this.DbConnection);

            //配件
            this.BrowseInfo.ChangeSql("SELECT * FROM EB_REPAIR_SELL_MINUS_SPARE WHERE RMS_RPM_ID = " + quotedId, "EB_REPAIR_SELL_MINUS_SPARE", this.DbConnection, this);
            //维修单
            this.BrowseInfo.ChangeSql("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = '"+ SqlEscape(this.Tables[this.TableName].Rows[0]["RPM_RP_ID"].ToString()) + "'", "EB_REPAIR_HISTORY", this.DbConnection, this);
            // The repair and spare tables are given renamed columns, and the spare table gets two
            // added barcode columns. dtHistory.Rows[0] and copies of the spare rows are what the
            // stock calls below receive.
            DataTable dtHistory = this.Tables["EB_REPAIR_HISTORY"];
            //重命名，以区分修改。
            dtHistory.Columns["RP_CODE"].ColumnName = "AB_ORDER_ID";
            dtHistory.Columns["RP_CATEGORY"].ColumnName = "AB_INVOICE_TYPE";

            DataTable dtSpare = this.Tables["EB_REPAIR_SELL_MINUS_SPARE"];
            //重命名，以区分修改。
            dtSpare.Columns["RMS_FT_ID"].ColumnName = "ABD_INVOICE_NO";
            dtSpare.Columns["RMS_FT_PRICE"].ColumnName = "ABD_PRICE";
            // The barcode columns are added with no values, so the copied spare rows carry them
            // empty.
            dtSpare.Columns.Add("ABD_BAR_CODE1", typeof(string));
            dtSpare.Columns.Add("ABD_BAR_CODE2", typeof(string));


            // A bill already at status "02" is left alone, so confirming twice writes no second
            // set of stock movements; the column renames above have already happened in memory by
            // this point.
            if (this.Tables[this.TableName].Rows[0]["RPM_STATUS"].ToString() == "02")
                return;

            // The status is changed in memory first, then saved by the TableInfoCollection update
            // inside the transaction.
            this.Tables[this.TableName].Rows[0]["RPM_STATUS"] = "02";

            this.DbConnection.Open();
            // One ReadCommitted transaction covers the bill update and every stock update, so a
            // failure in any stock step also undoes the status change.
            System.Data.IDbTransaction IDbTran = this.DbConnection.BeginTransaction( System.Data.IsolationLevel.ReadCommitted );
            this.TableInfoCollection.SetTransaction(IDbTran);
            try
            {
                this.TableInfoCollection.Update(this);
                //客户端入库单
                DataTable dtTemp = this.Tables["EB_REPAIR_SELL_MINUS_SPARE"].Clone();
                foreach (DataRow drTemp in this.Tables["EB_REPAIR_SELL_MINUS_SPARE"].Rows)
                {
                    if (double.Parse(drTemp["RMS_SPARE_NUM"].ToString()) > 0)
                    {
                        DataRow newDataRow = dtTemp.NewRow();
                        Elderel.Library2.Utility.DataSetUtil.CopyRowByName(drTemp, newDataRow, 0, drTemp.Table.Columns.Count - 1);
                        dtTemp.Rows.Add(newDataRow);
                    }
                }

                if (dtTemp.Rows.Count > 0)
                {
                    // Positive lines move stock out of the OLD table set with type "02" and into
                    // the NEW set with type "04". Each Stock call returns table infos that are
                    // bound to the shared transaction before they are saved.
                    Elderel.Model2.Stock2.Stock stock = new Elderel.Model2.Stock2.Stock(this, "ST_STOCK_BILL_SHOP_OLD", "ST_STOCK_DETAIL_SHOP_OLD", "ST_STOCK_TRACK_SHOP_OLD");
                    Elderel.Library2.Data.SQLTableInfoCollection sti = stock.StockOut(dtHistory.Rows[0], "RP_SHOP_ID",
                        dtTemp, "RMS_SPARE_NUM", "02", IDbTran);
                    sti.SetTransaction(IDbTran);
                    sti.Update(this);

                    // Clearing these rows keeps them out of the later Stock calls, which reuse the
                    // same table names on this dataset.
                    this.Tables["ST_STOCK_BILL_SHOP_OLD"].Clear();
                    this.Tables["ST_STOCK_DETAIL_SHOP_OLD"].Clear();
                    this.Tables["ST_STOCK_TRACK_SHOP_OLD"].Clear();

                    //修改配件库存       
                    stock = new Elderel.Model2.Stock2.Stock(this, "ST_STOCK_BILL_SHOP_NEW", "ST_STOCK_DETAIL_SHOP_NEW", "ST_STOCK_TRACK_SHOP_NEW");
                    sti = stock.StockIn(dtHistory.Rows[0],
                        "RP_SHOP_ID", dtTemp, "RMS_SPARE_NUM", "04", IDbTran);
                    sti.SetTransaction(IDbTran);
                    sti.Update(this);

                    this.Tables["ST_STOCK_BILL_SHOP_NEW"].Clear();
                    this.Tables["ST_STOCK_DETAIL_SHOP_NEW"].Clear();
                    this.Tables["ST_STOCK_TRACK_SHOP_NEW"].Clear();
                }
         
                //入库单
                dtTemp = this.Tables["EB_REPAIR_SELL_MINUS_SPARE"].Clone();
                foreach (DataRow drTemp in this.Tables["EB_REPAIR_SELL_MINUS_SPARE"].Rows)
                {
                    // Lines with a negative quantity are copied with the sign flipped, so -2
                    // becomes 2, and moved the other way: out of NEW with type "08" and back into
                    // OLD with type "02". A quantity of 0 falls in neither pass.
                    if (double.Parse(drTemp["RMS_SPARE_NUM"].ToString()) < 0)
                    {
                        DataRow newDataRow = dtTemp.NewRow();
                        Elderel.Library2.Utility.DataSetUtil.CopyRowByName(drTemp, newDataRow, 0, drTemp.Table.Columns.Count - 1);
                        newDataRow["RMS_SPARE_NUM"] = -double.Parse(newDataRow["RMS_SPARE_NUM"].ToString());
                        dtTemp.Rows.Add(newDataRow);
                    }
                }

                if (dtTemp.Rows.Count > 0)
                {
                    Elderel.Model2.Stock2.Stock stock = new Elderel.Model2.Stock2.Stock(this,"ST_STOCK_BILL_SHOP_NEW","ST_STOCK_DETAIL_SHOP_NEW","ST_STOCK_TRACK_SHOP_NEW");
                    Elderel.Library2.Data.SQLTableInfoCollection sti = stock.StockOut(dtHistory.Rows[0], "RP_SHOP_ID",
                        dtTemp, "RMS_SPARE_NUM", "08", IDbTran);
                    sti.SetTransaction(IDbTran);
                    sti.Update(this);

                    //修改配件库存       
                    stock = new Elderel.Model2.Stock2.Stock(this,"ST_STOCK_BILL_SHOP_OLD","ST_STOCK_DETAIL_SHOP_OLD","ST_STOCK_TRACK_SHOP_OLD");
                    sti = stock.StockIn(dtHistory.Rows[0],
                        "RP_SHOP_ID", dtTemp, "RMS_SPARE_NUM", "02", IDbTran);
                    sti.SetTransaction(IDbTran);
                    sti.Update(this);
                }

                // The commit comes only after both passes, so no part of the confirmation is
                // stored on its own.
                IDbTran.Commit();
            }
            catch( System.Data.DBConcurrencyException dbEx )
            {
                IDbTran.Rollback();
                // A concurrency exception whose message gives an IndexOf greater than zero for the
                // concurrency phrase is replaced by an ErrorPageException with a title and body
                // for the error page; otherwise the original exception is rethrown.
                if (dbEx.Message.IndexOf("并发冲突") > 0)
                {
                    ErrorPageException ep = new ErrorPageException();
                    ep.ErrorTitle = "并发冲突";
                    ep.ErrorBody = "并发冲突，请重新操作";
                    throw ep;
                }
                throw dbEx;
            }
            catch( ErrorPageException eEx )
            {
                // Every failure path rolls the transaction back before rethrowing, and the finally
                // block closes the connection opened before the transaction, on success as well.
                IDbTran.Rollback();
                throw eEx;
            }
            catch( Exception ex )
            {
                IDbTran.Rollback();
                throw ex;
            }
            finally
            {
                this.DbConnection.Close();
            }
        }
        //=======================20060910 商品机维修冲红确认End===========================
        #endregion
    }

    /// <summary>
    /// This page produces no output of its own: it confirms the bill named by ID, then redirects to
    /// the bill list.
    /// </summary>
    [WebPageAttribute("RepairSellMinusConfirm", Description="商品机维修单冲红确认", Author="lisi")]
    //卖场维修员增加确认页面
    public class RepairSellMinusConfirmPage : Elderel.Library2.Web.WebXmlHttpPage
    {
        /// <summary>
        /// new hides the base page's constant of the same name.
        /// </summary>
        public new const string CLASS_ALIAS_NAME = "RepairSellMinusConfirm";

        public RepairSellMinusConfirmPage(System.Web.UI.Page webPage)
            : base(webPage)
        {
        }

        protected override void InitializeData()
        {
            base.InitializeData ();
            // A fresh RepairSellMinusDataSet is the source, and ProcessPage calls its ConfirmBill.
            this.Source = new RepairSellMinusDataSet();
            this.SupportLogin = true;
        }

        protected override void ProcessPage()
        {
            // GetDefaultStr turns the ID into a string, which is trimmed before use. If
            // ConfirmBill throws, the redirect is skipped.
            string strID= WebUtil.GetDefaultStr(Request.QueryString["ID"]).Trim();
            ((RepairSellMinusDataSet)(this.Source)).ConfirmBill(strID);
            Response.Redirect("../Library/WebListPage.aspx?Source=RepairSellMinus");
        }

        protected override void SetData()
        {
            // Left empty so the base page loads no data; ProcessPage loads what it needs through
            // ConfirmBill.
            return;
        }
    }
}
