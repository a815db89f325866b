/*
 * Stores repair-minus bills in EB_REPAIR_MINUS, each tied to one repair record, and drives their
 * insert, edit, detail and list pages. The fill methods load the linked repair, customer, product
 * and spare rows and set fStyle, which AddCodeTable reads to narrow each lookup to the current
 * row's values. OnUpdating stamps the code, status, links and audit fields before saving.
 * ConfirmBill moves a bill to status "02" and, in one transaction, posts its spare lines as paired
 * stock movements between the OLD and NEW shop stock tables.
 */
#region Auto Generated Code ----------Begin, Version:1.41

using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
//
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
//
using Elderel.Library2.Data;

namespace Elderel.AlviZo.Data
{
	[DataSetAttribute("RepairMinus", Description = "维修冲红单", Author = "DeveloperA", CreateDate = "2004-06-02")]
	public class RepairMinusDataSet : Elderel.Library2.Data.XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "RepairMinus";

		/// <summary>
		/// Edits go to EB_REPAIR_MINUS keyed by RPM_ID, while lists read the V_REPAIR_MINUS view
		/// with the same key; both resolve against this dataset.
		/// </summary>
		public RepairMinusDataSet()
		{
			TableName = "EB_REPAIR_MINUS";
			KeyFields = "RPM_ID";
			Fields = "*";
			TableInfo.ResolveDataSet = this;
			ViewInfo = new SQLTableInfo("*", "RPM_ID", "V_REPAIR_MINUS", this);

			ResourceFile = "";
			ResourceName = "Resx.RepairMinus";
            SupportData = true;  
		
		}
		
		#region "－－－－－－－－－－－－－－-IWebPageDataSet Members"

		#region "－－－－－－－－数据字典表"

		/// <summary>
		/// In Insert and Update styles only, this reads the first row of EB_CUSTOMER,
		/// EB_CUSTOMER_PRODUCT, EB_REPAIR_HISTORY and the main table, so each must already hold a
		/// row, as FillInsertTables on first display and FillUpdateTables in Update style arrange;
		/// an empty table throws on Rows[0]. Each region and centre lookup is replaced by a query
		/// that returns only the entry matching the stored ID.
		/// </summary>
		protected override void AddCodeTable(StringCollection codeTables)
		{
			base.AddCodeTable(codeTables);
			string sqlCode = "";
			if (fStyle == PageStyle.Insert
				|| fStyle == PageStyle.Update)
			{
				DataRow cusRow = Tables["EB_CUSTOMER"].Rows[0];
				codeTables.Add("CD_SEX");
				codeTables.Add("CD_CUSTOMER_CATEGORY");
				sqlCode = string.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'",cusRow["CUS_PROV"]);
				BrowseInfo.ChangeSql(sqlCode,"CUS_PROV",DbConnection,this);
				sqlCode = string.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'",cusRow["CUS_CITY"]);
				BrowseInfo.ChangeSql(sqlCode,"CUS_CITY",DbConnection,this);
				sqlCode = string.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'",cusRow["CUS_COUNT"]);
				BrowseInfo.ChangeSql(sqlCode,"CUS_COUNT",DbConnection,this);
				sqlCode = string.Format("SELECT PCR_ID AS CODE_VALUE, PCR_NAME AS CODE_NAME  FROM SYS_PCR WHERE PCR_ID='{0}'",cusRow["CUS_VILLAGE"]);
				BrowseInfo.ChangeSql(sqlCode,"CUS_VILLAGE",DbConnection,this);
				
				DataRow cpRow = Tables["EB_CUSTOMER_PRODUCT"].Rows[0];
				codeTables.Add("CD_COLD_CATE");
				codeTables.Add("CD_PRODUCT_LEVEL");
				// The category list keeps only rows whose PC_LAYER is three characters long, while
				// the CP_CODE lookup holds just the product's own code.
				sqlCode = string.Format("SELECT PC_ID AS CODE_VALUE, PC_NAME AS CODE_NAME  FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
				BrowseInfo.ChangeSql(sqlCode, "CD_PROD_CATEGORY", DbConnection, this);
				sqlCode = string.Format("SELECT PC_ID AS CODE_VALUE,PC_NAME AS CODE_NAME FROM SYS_PRODUCT_CATEGORY WHERE PC_ID = '{0}'", cpRow["CP_CODE"].ToString());
				BrowseInfo.ChangeSql(sqlCode, "CP_CODE", DbConnection, this);
				
				DataRow rpRow = Tables["EB_REPAIR_HISTORY"].Rows[0];
				codeTables.Add("CD_REPAIR_CATEGORY");
     			codeTables.Add("CD_REPAIR_SOURCE");
				codeTables.Add("CD_GO_HOME");
				codeTables.Add("CD_SERVICE_TYPE");
				codeTables.Add("CD_REPAIR_BILL_STATUS");
				codeTables.Add("CD_REPAIR_GUARANTEE_TYPE");
				codeTables.Add("CD_REPAIR_LEVEL");
				
				sqlCode = string.Format("SELECT ORG_ID AS CODE_VALUE, ORG_NAME AS CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_ID = '{0}'",rpRow["RP_CENTER_ID"]);
			  	BrowseInfo.ChangeSql(sqlCode, "CD_CENTER", DbConnection, this);
				// These load the repair's spare rows and this bill's spare rows under the names
				// EB_REPAIR_SPAIRS and EB_REPAIR_MINUS_SPARE.
				sqlCode = string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'", rpRow["RP_ID"].ToString());
				BrowseInfo.ChangeSql(sqlCode, "EB_REPAIR_SPAIRS", DbConnection, this);
				sqlCode = string.Format("SELECT * FROM EB_REPAIR_MINUS_SPARE WHERE RMS_RPM_ID = '{0}'", Tables[TableName].Rows[0]["RPM_ID"]);
				BrowseInfo.ChangeSql(sqlCode, "EB_REPAIR_MINUS_SPARE", DbConnection, this);
			}
			// The status list is added in every style, including list and detail.
			codeTables.Add("CD_REPAIR_MINUS_STATUS");
			
		}
        protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
        {
            // The view's RP_CP_CODE column is registered with the CPCODE lookup before the base
            // list fill, which gets the arguments unchanged.
            MidSearchFields.Add(ViewInfo.TableName, "RP_CP_CODE", "产品型号", "CPCODE");
            base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);      
           
        }
		#endregion

		#region Fill Tables And Class

		/// <summary>
		/// 插入前的准备工作
		/// </summary>
		/// <param name="isPost"></param>
		protected override void FillInsertTables(bool isPost)
		{
			base.FillInsertTables(isPost);
			// Setting fStyle here is what sends AddCodeTable into its Insert branch.
			fStyle = PageStyle.Insert;
			// The repair ID comes from the query string with single quotes doubled. The repair row
			// is loaded on both first display and post, because OnUpdating reads it when the
			// insert is saved.
			string repairID = Request.QueryString["RepairID"];
			BrowseInfo.ChangeSql(
				string.Format("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = '{0}'", repairID == null ? null : repairID.Replace("'", "''")),
				"EB_REPAIR_HISTORY",
				DbConnection,
				this);
			DataRow repairRow = Tables["EB_REPAIR_HISTORY"].Rows[0];
			if (!isPost)
			{
				// The new bill's RPM_ID is seeded from the repair's RP_ID, and OnUpdating later
				// builds RPM_CODE from it.
				Tables[TableName].Rows[0]["RPM_ID"] = repairRow["RP_ID"];
				// Customer, product and spare rows are loaded only on first display, keyed by the
				// repair row's RP_CUS_ID, RP_CP_ID and RP_ID.
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_CUSTOMER WHERE CUS_ID  = '{0}'", repairRow["RP_CUS_ID"]),
					"EB_CUSTOMER",
					DbConnection,
					this);
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_CUSTOMER_PRODUCT WHERE CP_ID  = '{0}'", repairRow["RP_CP_ID"]),
					"EB_CUSTOMER_PRODUCT",
					DbConnection,
					this);
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'", repairRow["RP_ID"]),
					"EB_REPAIR_SPARE",
					DbConnection,
					this); 
			}
		}
		
		/// <summary>
		/// 修改前的准备工作
		/// </summary>
		/// <param name="key"></param>
		/// <param name="style"></param>
		protected override void FillUpdateTables(object key, PageStyle style)
		{
			fStyle = style;
			// The bill row is filled by key first, because both branches below read its first row.
			TableInfo.SetKeyValueAndFill(DbConnection, key,this);
			if (style == PageStyle.ViewDetail)
			{
				string sqlcode = string.Format("SELECT * FROM EB_REPAIR_MINUS_SPARE WHERE RMS_RPM_ID = '{0}'",Tables[TableName].Rows[0]["RPM_ID"]);
				BrowseInfo.ChangeSql(sqlcode,"EB_REPAIR_MINUS_SPARE",DbConnection,this);  
				// The detail view resolves creator and updater IDs through the UR lookup.
				MidSearchFields.Add(TableName,"RPM_CREATE_ID","创建人","UR");
				MidSearchFields.Add(TableName,"RPM_UPDATE_ID","修改人","UR");
			}
			else if (style == PageStyle.Update)
			{
				// Update reaches the repair, customer, product and spares through the bill's
				// stored RPM_RP_ID rather than a query value.
				string repairID = Tables[TableName].Rows[0]["RPM_RP_ID"].ToString();
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = '{0}'",repairID),
					"EB_REPAIR_HISTORY",
					DbConnection,
					this);
				DataRow repairRow = Tables["EB_REPAIR_HISTORY"].Rows[0];
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_CUSTOMER WHERE CUS_ID  = '{0}'", repairRow["RP_CUS_ID"]),
					"EB_CUSTOMER",
					DbConnection,
					this);
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_CUSTOMER_PRODUCT WHERE CP_ID  = '{0}'", repairRow["RP_CP_ID"]),
					"EB_CUSTOMER_PRODUCT",
					DbConnection,
					this);
				BrowseInfo.ChangeSql(
					string.Format("SELECT * FROM EB_REPAIR_SPAIRS WHERE RPS_RP_ID = '{0}'", repairRow["RP_ID"]),
					"EB_REPAIR_SPARE",
					DbConnection,
					this); 
			}
			// This runs for every style, after the registrations above.
			MidSearchFields.FillDataSet(this);
		}
		
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch (e.Status)
			{
				case UpdateKind.Insert:
					DataRow repairRow = Tables["EB_REPAIR_HISTORY"].Rows[0];
					// The code is "CH-", then the last two digits of the four-digit current year
					// taken by Substring(2,2), then "-", then GenerateFixedLenStrUtil's result for
					// length 6 and the row's RPM_ID.
					e.Row["RPM_CODE"] = "CH-" + DateTime.Now.Year.ToString().Substring(2,2) + "-" + AlvizoUtil.StrUtil.GenerateFixedLenStrUtil(6,e.Row["RPM_ID"].ToString());
					// New bills start at status "01"; ConfirmBill moves them to "02".
					e.Row["RPM_STATUS"] = "01";
					e.Row["RPM_RP_ID"] = repairRow["RP_ID"];
					e.Row["RPM_RP_CODE"] = repairRow["RP_CODE"];
					e.Row["RPM_CREATE_ID"] = Info.UserID;
					e.Row["RPM_CREATE_DATE"] = System.DateTime.Now;
					e.Row["RPM_UPDATE_ID"] = Info.UserID;
					e.Row["RPM_UPDATE_DATE"] = System.DateTime.Now;
					// The owner is the current role, and SetRightProperties names this column as
					// the owner field.
					e.Row["RPM_OWNER_ID"] = Info.RoleID;
					break;
				case UpdateKind.Update:
					// Updates refresh only the update stamp; the code, status, links and creator
					// stay as set on insert.
					e.Row["RPM_UPDATE_DATE"] = System.DateTime.Now;
					e.Row["RPM_UPDATE_ID"] = Info.UserID;
					break;
			}
		}
		#endregion

		#region Static Member

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			// The style's integer value indexes IeXslFiles, so it must lie in 0–5. Values 0 and 3
			// give an empty path, and isIe is not consulted.
			return this.IeXslFiles[(int)style];
		}

		public override string GetOrderFieldName(int index)
		{
			// Indexes below 1 or past the end fall back to RPM_CODE. For example, 4 gives
			// RP_CP_CODE, while 0 or 9 give RPM_CODE.
			if (index < 1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			return fFieldNames[index];
		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
        {
            // After an Update or ViewDetail post, this goes to the detail page for the posted
            // row's key. Every other case, including an insert post, goes to the list.
            if (isPost)
                if (style == PageStyle.Update || style == PageStyle.ViewDetail)
                    return "../Library/WebDetailPage.aspx?Source=RepairMinus&ID=" + PostDataSet.Tables[TableName].Rows[0][KeyFields].ToString();
			return "../Library/WebListPage.aspx?Source=RepairMinus";
		}
		#endregion
		#endregion

		#region 具体插入，更新，删除，操作
		protected override void SetRightProperties(Elderel.Library2.Right.DataRightEventArgs e)
		{
			// Rights are checked as type "com" against RPM_OWNER_ID, which OnUpdating fills with
			// the creating user's role.
			e.RightType = "com";
			e.OwnerField = "RPM_OWNER_ID";

		}
		#endregion

		/// <summary>
		/// This stays List until a fill method sets it, so list pages get only the status lookup
		/// from AddCodeTable.
		/// </summary>
		private PageStyle fStyle = PageStyle.List;
		/// <summary>
		/// Positions match the integer values of PageStyle used by GetXslFile.
		/// </summary>
		private string[] IeXslFiles = { "", 
										  "RepairMinus/RepairMinusInsert.xslt", 
										  "RepairMinus/RepairMinusUpdate.xslt", 
										  "", 
										  "RepairMinus/RepairMinusDetail.xslt",
										  "RepairMinus/RepairMinusList.xslt",
									  };

		/// <summary>
		/// Sort columns for GetOrderFieldName; entry 0 is the fallback.
		/// </summary>
		private string[] fFieldNames = {"RPM_CODE","RPM_CODE","RP_CODE","RP_CUS_NAME","RP_CP_CODE","RPM_STATUS"};

		#region 自定义扩展
		/// <summary>
		/// 确认单据
		/// </summary>
		/// <param name="id"></param>
		public void ConfirmBill(string id)
		{
			// Quotes in the ID are doubled before it goes into the two filters below.
			string safeId = id == null ? "" : id.Replace("'", "''");
			TableInfo.FillData(this, DbConnection, " WHERE RPM_ID = '" + safeId + "'");
			TableInfo.SetCommands(AdapterCommand.Update, DbConnection);
			BrowseInfo.ChangeSql("SELECT * FROM EB_REPAIR_MINUS_SPARE WHERE RMS_RPM_ID = '" + safeId + "'",
										"EB_REPAIR_MINUS_SPARE",
										base.DbConnection,
										this);
			
			// Every stock call below passes repairHistory.Rows[0] with RP_SHOP_ID, so the bill's
			// RPM_RP_ID must match a repair row.
			BrowseInfo.ChangeSql("SELECT * FROM EB_REPAIR_HISTORY WHERE RP_ID = " + Tables[TableName].Rows[0]["RPM_RP_ID"].ToString(),
									 "EB_REPAIR_HISTORY",
									 base.DbConnection,
									 this); //冲红单必须有维修单
			DataTable repairHistory = Tables["EB_REPAIR_HISTORY"];
			// Columns are renamed and two bar-code columns added, so the rows handed to the stock
			// calls carry the AB_ and ABD_ names. This happens even when the bill turns out to be
			// confirmed already.
			repairHistory.Columns["RP_CODE"].ColumnName="AB_ORDER_ID";	//重建抛转单所需信息
			repairHistory.Columns["RP_CATEGORY"].ColumnName="AB_INVOICE_TYPE";	//重建抛转单所需信息
			DataTable repairMinusSpare = Tables["EB_REPAIR_MINUS_SPARE"];
			repairMinusSpare.Columns["RMS_FT_ID"].ColumnName = "ABD_INVOICE_NO";	//重建抛转单所需信息
			repairMinusSpare.Columns["RMS_FT_PRICE"].ColumnName = "ABD_PRICE";	//重建抛转单所需信息
			repairMinusSpare.Columns.Add("ABD_BAR_CODE1",typeof(string));
			repairMinusSpare.Columns.Add("ABD_BAR_CODE2",typeof(string));

			// A bill already at "02" returns before any transaction starts, so confirming it again
			// moves no stock.
			if (Tables[TableName].Rows[0]["RPM_STATUS"].ToString() == "02")
				return;

			Tables[TableName].Rows[0]["RPM_STATUS"] = "02";

			DbConnection.Open();
			// All writes share one RepeatableRead transaction. The bill update runs first and the
			// stock bills after, and any exception rolls them all back.
			IDbTransaction tran = DbConnection.BeginTransaction(IsolationLevel.RepeatableRead);
			base.TableInfoCollection.SetTransaction(tran);
			try
			{
				base.TableInfoCollection.Update(this);	//先更新表

				// Lines with a positive RMS_SPARE_NUM are copied into a clone of the spare table.
				// Zero lines are skipped by both passes, and an empty or non-numeric quantity
				// makes Double.Parse throw, which leads to a rollback.
				DataTable tempOutTables = Tables["EB_REPAIR_MINUS_SPARE"].Clone();	//先做出库
				foreach (DataRow rowRpms in Tables["EB_REPAIR_MINUS_SPARE"].Rows)
				{
					if (Double.Parse(rowRpms["RMS_SPARE_NUM"].ToString())>0)
					{
						DataRow rowNew = tempOutTables.NewRow();
						DataSetUtil.CopyRowByName(rowRpms,rowNew,0,rowRpms.Table.Columns.Count-1);
						tempOutTables.Rows.Add(rowNew);
					}
				}
				if (tempOutTables.Rows.Count>0)
				{
					// For positive lines, stock goes out of the OLD shop tables with kind "02" and
					// then into the NEW shop tables with kind "04", both at the repair's
					// RP_SHOP_ID.
					Elderel.Model2.Stock2.Stock StockOut = new Elderel.Model2.Stock2.Stock(
						this,
						"ST_STOCK_BILL_SHOP_OLD",
						"ST_STOCK_DETAIL_SHOP_OLD",
						"ST_STOCK_TRACK_SHOP_OLD");
					SQLTableInfoCollection oTableC = StockOut.StockOut(
						repairHistory.Rows[0],
						"RP_SHOP_ID",
						tempOutTables,
						"RMS_SPARE_NUM",
						"02",
						tran);
					oTableC.SetTransaction(tran);
					oTableC.Update(this);
					// The bill tables are emptied after each save, so the negative pass below,
					// which builds bills in the same-named tables, starts without these rows.
					Tables["ST_STOCK_BILL_SHOP_OLD"].Clear();
					Tables["ST_STOCK_DETAIL_SHOP_OLD"].Clear();
					Tables["ST_STOCK_TRACK_SHOP_OLD"].Clear();
					
					Elderel.Model2.Stock2.Stock StockIn = new Elderel.Model2.Stock2.Stock(
						this,
						"ST_STOCK_BILL_SHOP_NEW",
						"ST_STOCK_DETAIL_SHOP_NEW",
						"ST_STOCK_TRACK_SHOP_NEW");
					SQLTableInfoCollection iTableC = StockIn.StockIn(
						repairHistory.Rows[0],
						"RP_SHOP_ID",
						tempOutTables,
						"RMS_SPARE_NUM",
						"04", 
						tran);
					iTableC.SetTransaction(tran);
					iTableC.Update(this);
					Tables["ST_STOCK_BILL_SHOP_NEW"].Clear();
					Tables["ST_STOCK_DETAIL_SHOP_NEW"].Clear();
					Tables["ST_STOCK_TRACK_SHOP_NEW"].Clear();

				}


				// Negative lines are copied with their quantity flipped (for example, -3 becomes
				// 3), so the stock calls always get positive amounts.
				DataTable tempInTables = Tables["EB_REPAIR_MINUS_SPARE"].Clone();	//再做入库
				foreach (DataRow rowRpms in Tables["EB_REPAIR_MINUS_SPARE"].Rows)
				{
					if (Double.Parse(rowRpms["RMS_SPARE_NUM"].ToString())<0)
					{
						DataRow rowNew = tempInTables.NewRow();
						DataSetUtil.CopyRowByName(rowRpms,rowNew,0,rowRpms.Table.Columns.Count-1);
						rowNew["RMS_SPARE_NUM"] = -Double.Parse(rowNew["RMS_SPARE_NUM"].ToString());
						tempInTables.Rows.Add(rowNew);
					}
				}

				if (tempInTables.Rows.Count>0)
				{
					// For these lines the direction reverses: a StockOut on the NEW tables with
					// kind "08", then a StockIn on the OLD tables with kind "02".
					Elderel.Model2.Stock2.Stock iStockIn = new Elderel.Model2.Stock2.Stock(
						this,
						"ST_STOCK_BILL_SHOP_NEW",
						"ST_STOCK_DETAIL_SHOP_NEW",
						"ST_STOCK_TRACK_SHOP_NEW");
					SQLTableInfoCollection iTableC = iStockIn.StockOut(
						repairHistory.Rows[0],
						"RP_SHOP_ID",
						tempInTables,
						"RMS_SPARE_NUM",
						"08",
						tran);
					iTableC.SetTransaction(tran);
					iTableC.Update(this);

					Elderel.Model2.Stock2.Stock iStockOut = new Elderel.Model2.Stock2.Stock(
						this,
						"ST_STOCK_BILL_SHOP_OLD",
						"ST_STOCK_DETAIL_SHOP_OLD",
						"ST_STOCK_TRACK_SHOP_OLD");
					SQLTableInfoCollection oTableC = iStockOut.StockIn(
						repairHistory.Rows[0],
						"RP_SHOP_ID",
						tempInTables,
						"RMS_SPARE_NUM",
						"02",
						tran);
					oTableC.SetTransaction(tran);
					oTableC.Update(this);	
				}
				
				// The commit comes only after both passes; the finally block closes the connection
				// on every path that reached Open.
				tran.Commit();


			}
			catch (DBConcurrencyException ex)
			{
				tran.Rollback();
				// A concurrency error becomes an error page only when its message contains the
				// concurrency phrase after the first character; otherwise the caught exception is
				// rethrown.
				if (ex.Message.IndexOf("并发冲突") > 0)
				{
					ErrorPageException error = new ErrorPageException();
					error.ErrorTitle = "并发冲突";
					error.ErrorBody = "并发冲突，请重新操作";
					throw error;
				}
				
				throw ex;
			}
			catch (ErrorPageException ex)
			{
				tran.Rollback();
				throw ex;
			}
			catch(Exception ex)
			{
				// Any other failure, including a parse error, also rolls back before being
				// rethrown.
				tran.Rollback();
				throw ex;

			}
			finally
			{
				DbConnection.Close();
			}

		}

		#endregion		
	}
}
#endregion
