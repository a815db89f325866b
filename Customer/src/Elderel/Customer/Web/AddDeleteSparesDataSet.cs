/*
 * Adds or removes a spare-part line on a repair record and returns the refreshed spare list,
 * rendered with Spares.xslt. The page passes query-string values unchanged to AddDeleteSpares.
 * That method inserts a new EB_REPAIR_SPAIRS row, adds to the quantity of an existing line for the
 * same fitting, or deletes all lines for that fitting, then reloads every line of the repair so
 * WritePage renders the full list. When a shop is given, CheckError first compares the requested
 * quantity with free stock and checks the part's guarantee period; on failure it puts an ERROR
 * table into the dataset instead of writing.
 */
using System;
using System.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;

namespace Elderel.Customer.Web
{
    /// <summary>
    /// 添加删除维修配件
    /// </summary>
    [WebPageAttribute("AddDeleteSpares", Description="添加删除维修单配件", Author="wangw")]
    public class AddDeleteSparesPage : Elderel.Library2.Web.WebXmlHttpPage
    {
        public const string CLASS_ALIAS_NAME = "AddDeleteSpares";


        public AddDeleteSparesPage(System.Web.UI.Page webPage) : base(webPage)
		{

		}
        
		protected override void InitializeData ()
		{
            base.InitializeData();
			this.Source = new AddDeleteSparesDataSet();
            // WritePage transforms the dataset through this stylesheet, including any ERROR table
            // added by CheckError.
            this.IeXslFile = "RepairWF\\Spares.xslt";
			this.SupportLogin=true;
		}

        /// <summary>
        /// Empty so the base page loads no data; all loading happens in ProcessPostPage.
        /// </summary>
        protected override void SetData() { }

        /// <summary>
        /// Only the post path does any work. The page is written afterward whether the add
        /// succeeded, failed a check or returned early.
        /// </summary>
        protected override void ProcessPostPage()
        {
            ((AddDeleteSparesDataSet)this.Source).AddDeleteSpares(Request.QueryString["Type"],
                Request.QueryString["RepairID"], Request.QueryString["ShopId"],
                Request.QueryString["FtId"], Request.QueryString["Num"],
                Request.QueryString["FtName"], Request.QueryString["BuyDate"]);
            WritePage();
        }

        protected override void WritePage()
        {
            this.Response.Write(this.Transform.TransformContent( this.IsIe));
        }
    }

    /// <summary>
    /// 添加删除配件数据访问类AddDeleteSparesDataSet
    /// </summary>
    public class AddDeleteSparesDataSet : XmlDataSet
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddDeleteSparesDataSet()
        {
            TableName = "EB_REPAIR_SPAIRS";
			KeyFields = "RPS_ID";
			Fields = "*";
            TableInfo.ResolveDataSet = this;
        }

        /// <summary>
        /// Doubles single quotes so values fit inside the quoted SQL literals below; null stays
        /// null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 添加删除配件
        /// </summary>
        public void AddDeleteSpares(string type, string rpId, string shopID, string ftId, string num, 
            string ftName, string buyDate)
        {
            // Only type "1" adds; any other value, including null, deletes.
            if (type == "1") //添加配件
            {
                // The fitting is read from the V_FITTINGS view but stored under the table name
                // SYS_FITTINGS, which the later steps and CheckError read.
                BrowseInfo.ChangeSql(string.Format("SELECT * FROM V_FITTINGS WHERE FT_ID = '{0}'", SqlEscape(ftId)),
                    "SYS_FITTINGS", DbConnection, this);
                // An unknown fitting ID ends the call with nothing written and no list reload. The
                // stock check after this runs only when shopID is present, and a failed check also
                // returns early, leaving its ERROR table for the page.
                if (Tables["SYS_FITTINGS"].Rows.Count < 1 )
                    return;

                //库存错误
                if (shopID != null && !CheckError(shopID, ftId, num, buyDate))
                    return;

                // Loads any existing line for this repair and fitting into the main table; whether
                // it is empty decides between insert and update.
                TableInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}' AND RPS_FT_ID = '{1}'", SqlEscape(rpId), SqlEscape(ftId)),
                    "EB_REPAIR_SPAIRS", DbConnection, this);
                DataRow dr = null;
                if (Tables["EB_REPAIR_SPAIRS"].Rows.Count < 1)
                {
                    // With no existing line, a new row gets its ID from UniIdProc and copies the
                    // code, full name and FT_PRICE3 price from the fitting.
                    TableInfo.SetCommands(AdapterCommand.Insert, DbConnection);
                    dr = Tables[TableName].NewRow();
                    dr.BeginEdit();
                    try
                    {
                         dr["RPS_ID"] = UniIdProc.Execute(DbConnection, "RPS_ID");
                         dr["RPS_RP_ID"] = rpId;
                         dr["RPS_FT_ID"] = ftId;
                         dr["RPS_FT_CODE"] = Tables["SYS_FITTINGS"].Rows[0]["FT_ID"];
                         dr["RPS_FT_NAME"] = Tables["SYS_FITTINGS"].Rows[0]["FT_FULL_NAME"];
                         //颜色   20080621
                         if (Tables["SYS_FITTINGS"].Rows[0]["FT_COLOR"].ToString().Length > 0)
                         {
                             // The name is the full name, then the colour in parentheses when one
                             // is set, then a space and ftName; full name A, colour B and ftName C
                             // give "A(B) C".
                             dr["RPS_FT_NAME"] = dr["RPS_FT_NAME"] + "(" + Tables["SYS_FITTINGS"].Rows[0]["FT_COLOR"].ToString() + ")";
                         }
                         dr["RPS_FT_NAME"] = dr["RPS_FT_NAME"] + " " + ftName;
                         dr["RPS_FT_PRICE"] = Tables["SYS_FITTINGS"].Rows[0]["FT_PRICE3"];
                         dr["RPS_SPARE_NUM"] = num;
                         // The sum is price times quantity, so price 12.5 and num "2" give 25; a
                         // num that is not a number throws FormatException.
                         dr["RPS_SPARE_SUM"] = double.Parse(dr["RPS_FT_PRICE"].ToString()) * double.Parse(num);

                         //====旧机原件20090150 Start====
                         if (Request["produceDate"] != null)
                             dr["SPS_OLD_PRODUCE_DATE"] = Request["produceDate"];
                         // These optional old-part fields, like produceDate just above, are copied
                         // only when the request carries them.
                         if (Request["provider"] != null)
                             dr["SPS_OLD_PROVIDER"] = Request["provider"];
                         if (Request["productModel"] != null)
                             dr["SPS_OLD_PRODUCT_MODEL"] = Request["productModel"];
                         if (Request["barCode"] != null)
                             dr["SPS_OLD_BAR_CODE"] = Request["barCode"];
                         if (Request["note"] != null)
                             dr["SPS_NOTE"] = Request["note"];
                         //====旧机原件20090150 End====
                    }
                    finally
                    {
                        // EndEdit runs in finally so the row leaves edit mode even if an
                        // assignment throws; the row is added to the table only after that.
                        dr.EndEdit();
                    }
                    Tables[TableName].Rows.Add(dr);
                }
                else
                {
                    dr = Tables[TableName].Rows[0];
                    TableInfo.SetCommands(AdapterCommand.Update, DbConnection);
                    // An existing line accumulates: quantity 2 plus num "3" gives 5, and the sum
                    // is recomputed from the stored price, so a price of 10 gives 50.
                    dr["RPS_SPARE_NUM"] = WebUtil.GetDefaultInt( dr["RPS_SPARE_NUM"].ToString() ) + WebUtil.GetDefaultInt(num);
                    dr["RPS_SPARE_SUM"] = double.Parse(dr["RPS_FT_PRICE"].ToString()) * double.Parse(dr["RPS_SPARE_NUM"].ToString());
                }
                // After saving, the main table is dropped and refilled with every line of the
                // repair, so the output lists all its spares, not just the one changed.
                this.CommitData();
                this.Tables.Remove (this.Tables[this.TableName]);
                TableInfo.FillData(this, DbConnection, string.Format("WHERE RPS_RP_ID = '{0}'", SqlEscape(rpId)));
            }
            else //删除配件
            {
                // Deletes every line for this fitting on the repair at once, whatever its
                // quantity; the return value of ExecuteScalar is not used.
                DataSetUtil.ExecuteScalar(string.Format("DELETE EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}' AND RPS_FT_ID = '{1}'", SqlEscape(rpId), SqlEscape(ftId)), DbConnection);
                TableInfo.FillData (this, DbConnection, string.Format("WHERE RPS_RP_ID = '{0}'", SqlEscape(rpId)));            
            }
        }

        #region
        
        /// <summary>
        /// 检查库存
        /// </summary>
        private bool CheckError(string shopId, string spare, string num, string buyDate)
        {
            // Free stock is the GetInvoiceNum result minus the quantity already on this shop's
            // repairs that have no finish date. ISNULL makes that sum 0 when there are none.
            double invoiceNum = Elderel.Model2.Stock2.StockUtil.GetInvoiceNum(shopId, spare,
                "ST_STOCK_TRACK_SHOP_NEW", "ST_TEMP_TRACK_SHOP", DbConnection);
            double repairAllocateNumT = double.Parse(
                DataSetUtil.ExecuteScalar(string.Format("SELECT ISNULL(SUM(RPS_SPARE_NUM),0) " +
                " FROM EB_REPAIR LEFT OUTER JOIN EB_REPAIR_SPAIRS ON RP_ID = RPS_RP_ID " +
                " WHERE RP_FINISH_DATE IS NULL AND RP_SHOP_ID = '{0}' AND RPS_FT_ID = '{1}'"
                , SqlEscape(shopId), SqlEscape(spare)), DbConnection).ToString());
            invoiceNum -= repairAllocateNumT;
            // For example, 10 in stock and 7 allocated leave 3, so asking for 4 fails and the
            // message reports 3.
            if (double.Parse(num) > invoiceNum)
            {
                // Each failure adds a one-row ERROR table naming EB_REPAIR_SPAIRS and RPS_FT_ID
                // with a message, then returns false, so at most one is added per call.
                DataTable dtError = new DataTable("ERROR");
                dtError.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("FIELD_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("ERROR_VALUE", typeof(string)));
                dtError.Rows.Add(dtError.NewRow());
                dtError.Rows[0]["TABLE_NAME"] = "EB_REPAIR_SPAIRS";
                dtError.Rows[0]["FIELD_NAME"] = "RPS_FT_ID";
                dtError.Rows[0]["ERROR_VALUE"] = string.Format("库存数量该配件不足！仓库中该配件数量： {0}", invoiceNum);
                Tables.Add(dtError);
                return false;
            }

            int guaranteeMonth = 0;
            try
            {
                // An empty or non-integer guarantee month on the fitting is treated as an error,
                // not as zero.
                guaranteeMonth = int.Parse(Tables["SYS_FITTINGS"].Rows[0]["FT_GUARANTEE_MONTH"].ToString());
            }
            catch 
            {
                DataTable dtError = new DataTable("ERROR");
                dtError.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("FIELD_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("ERROR_VALUE", typeof(string)));
                dtError.Rows.Add(dtError.NewRow());
                dtError.Rows[0]["TABLE_NAME"] = "EB_REPAIR_SPAIRS";
                dtError.Rows[0]["FIELD_NAME"] = "RPS_FT_ID";
                dtError.Rows[0]["ERROR_VALUE"] = "该配件没有保修期，请联系系统管理员！";
                Tables.Add(dtError);
                return false;
            }
            // The part is out of guarantee once buyDate plus the guarantee months plus 15 days
            // falls before now; with 12 months, a purchase more than a year and 15 days ago fails.
            // A null or unparsable buyDate throws here, and nothing in this method catches it.
            DateTime overDate = DateTime.Parse(buyDate).AddMonths(guaranteeMonth);
            overDate = overDate.AddDays(15);
            if (overDate < DateTime.Now)
            {
                DataTable dtError = new DataTable("ERROR");
                dtError.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("FIELD_NAME", typeof(string)));
                dtError.Columns.Add(new DataColumn("ERROR_VALUE", typeof(string)));
                dtError.Rows.Add(dtError.NewRow());
                dtError.Rows[0]["TABLE_NAME"] = "EB_REPAIR_SPAIRS";
                dtError.Rows[0]["FIELD_NAME"] = "RPS_FT_ID";
                dtError.Rows[0]["ERROR_VALUE"] = "该配件已经超保，不能录入！";
                Tables.Add(dtError);
                return false;
            }
            return true;
        }
        #endregion
    }
}
