/*
 * Adds a spare part to a repair-minus record, or removes one from it, and then sends back the
 * record's part list transformed by an XSLT. The page takes Type, RepairMinusID, ShopId, FtId, Num
 * and BuyDate from the query string and passes them to the data set. The data set loads the part
 * from SYS_FITTINGS and may check stock and warranty. It then inserts a new EB_REPAIR_MINUS_SPARE
 * line or adds to the quantity of the existing one, commits, and reloads every line of the record.
 * A failed check adds an ERROR table and makes no change, but the page is written either way.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Utility;
using Elderel.Library2.Right;
using Elderel.Library2.Auth;
using Elderel.Library2.Web;

namespace Elderel.Customer.Web
{
	[WebPage("AddDeleteSparesMinus", Description="添加删除维修冲红单配件", Author="author1")]
	public class AddDeleteSparesMinusPage : WebXmlHttpPage
	{		
		public AddDeleteSparesMinusPage(System.Web.UI.Page webPage):base(webPage){}

		public const string CLASS_ALIAS_NAME = "AddDeleteSparesMinus";

		protected override void InitializeData()
		{
			base.InitializeData();
			// ProcessPostPage casts Source to this type, so the two must stay in step.
			Source = new AddDeleteSparesMinusDataSet();
			this.IeXslFile="RepairMinus\\Spares.xslt";
			this.SupportLogin=true;
		}

		protected override void SetData()
		{}

		/// <summary>
		/// Any missing query value arrives as null. Type "1" means add; any other value, null
		/// included, takes the delete branch.
		/// </summary>
		protected override  void ProcessPostPage()
		{
			((AddDeleteSparesMinusDataSet)this.Source).AddDeleteSparesMinus(this.Request.QueryString["Type"], this.Request.QueryString["RepairMinusID"],this.Request.QueryString["ShopId"],this.Request.QueryString["FtId"],this.Request.QueryString["Num"],this.Request.QueryString["BuyDate"]);
			// This runs whether the change was applied or an ERROR table was added, so the client
			// always gets the data set as it now stands.
			this.WritePage();
		}

		protected override  void WritePage()
		{
			this.Response.Write(this.Transform.TransformContent(this.IsIe));
		}
	}

	public class StockErrorObject:BaseErrorObject
	{
		public StockErrorObject(string tableName,string fieldName,string displayName,int position):base(tableName,fieldName,displayName,position)
		{}
	}

	public class AddDeleteSparesMinusDataSet :XmlDataSet
	{
		public AddDeleteSparesMinusDataSet()
		{
			this.TableName = "EB_REPAIR_MINUS_SPARE";
			this.KeyFields = "RMS_ID";
			this.Fields = "*";

			// Points TableInfo at this data set, whose Tables the methods below read, change and
			// commit.
			this.TableInfo.ResolveDataSet = this;
		}

		private static string Escape(string value)
		{
			// Doubles each single quote so the value stays a single quoted literal in the SQL
			// built below; null is returned unchanged and string.Format renders it as empty.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Adding loads the fitting, runs the optional checks, then either inserts or updates one
		/// line and commits. Both branches end by refilling the data set with all lines of rpId for
		/// the page to render.
		/// </summary>
		public void AddDeleteSparesMinus(string type,string rpId,string shopID,string ftId,string num,string buyDate)
		{
			if (type == "1" )
			{
				this.BrowseInfo.ChangeSql(string.Format("SELECT * FROM SYS_FITTINGS WHERE FT_ID = '{0}'",Escape(ftId)),"SYS_FITTINGS",this.DbConnection, this);
				// An unknown FtId ends the call without any change and without an ERROR table.
				if (Tables["SYS_FITTINGS"].Rows.Count < 1) return;

				#region 检查配件库存
				// The checks run only when ShopId is given. CheckError reads the SYS_FITTINGS row
				// loaded above, so that load must come first.
				if (shopID != null && !CheckError(shopID, ftId,num,buyDate)) return;
				#endregion

				// Loads only the line for this record and part; whether it has a row decides
				// between the insert and the update below.
				this.TableInfo.ChangeSql(string.Format("SELECT * FROM EB_REPAIR_MINUS_SPARE WHERE RMS_RPM_ID = '{0}' AND RMS_FT_ID = '{1}'",Escape(rpId),Escape(ftId)),
					"EB_REPAIR_MINUS_SPARE",this.DbConnection, this);

				if (Tables["EB_REPAIR_MINUS_SPARE"].Rows.Count < 1)
				{
					TableInfo.SetCommands(AdapterCommand.Insert,DbConnection);
					DataRow newRow = Tables[this.TableName].NewRow();
					newRow.BeginEdit();
					try
					{
						newRow["RMS_ID"] = Elderel.Library2.Data.UniIdProc.Execute(DbConnection,"EB_REPAIR_MINUS_SPARE");
						newRow["RMS_RPM_ID"] = rpId;
						newRow["RMS_FT_ID"] = ftId;
						newRow["RMS_FT_CODE"] = Tables["SYS_FITTINGS"].Rows[0]["FT_CODE"];
						newRow["RMS_FT_NAME"] = Tables["SYS_FITTINGS"].Rows[0]["FT_NAME"];
						// The price is copied from FT_PRICE3 when the line is created, and the
						// update branch never refreshes it.
						newRow["RMS_FT_PRICE"] = Tables["SYS_FITTINGS"].Rows[0]["FT_PRICE3"];
						newRow["RMS_SPARE_NUM"] = num;
					}
					finally
					{
						newRow.EndEdit();
					}
					Tables[this.TableName].Rows.Add(newRow);
				}
				else
				{
					DataRow oldRow = Tables[this.TableName].Rows[0];
					TableInfo.SetCommands(AdapterCommand.Update,DbConnection);
					// Quantities are summed as integers: a stored 3 plus Num 2 gives 5, and a
					// negative Num lowers the total.
					oldRow["RMS_SPARE_NUM"] = WebUtil.GetDefaultInt(oldRow["RMS_SPARE_NUM"].ToString()) + WebUtil.GetDefaultInt(num);
				}
				CommitData();
				// The single-line table is dropped first, so the FillData below builds it again
				// with every line of the record instead of merging into the old one.
				this.Tables.Remove(this.Tables[this.TableName]);
				this.TableInfo.FillData(this, DbConnection, string.Format("WHERE RMS_RPM_ID = '{0}'",Escape(rpId)));
			}
			else
			{
				// Removes the whole line for this part, whatever its quantity; no stock or
				// warranty check applies to deletes.
				DataSetUtil.ExecuteScalar(string.Format("DELETE EB_REPAIR_MINUS_SPARE WHERE RMS_RPM_ID = '{0}' AND RMS_FT_ID = '{1}'",Escape(rpId),Escape(ftId)),DbConnection);
				this.TableInfo.FillData(this, DbConnection, string.Format("WHERE RMS_RPM_ID = '{0}'",Escape(rpId)));
			}
		}

		/// <summary>
		/// Returns false after adding one ERROR table that names the failed check; returns true
		/// when both stock and warranty pass.
		/// </summary>
		private bool CheckError(string shopId,string spare,string num,string buyDate)
		{
			// double.Parse throws on a null or non-numeric Num. A Num of 0 leaves both counts at
			// 0, and since 0 > 0 is false the stock check passes.
			double nums = double.Parse(num);
			double kcnum = 0;
			double sqnum = 0;
			if (nums > 0)
			{
				kcnum = Elderel.Model2.Stock2.StockUtil.GetInvoiceNum(shopId,spare,"ST_STOCK_TRACK_SHOP_OLD",DbConnection);
			}
			else if (nums < 0)
			{
				// A negative Num draws on the NEW and TEMP track tables, then subtracts the parts
				// already on unfinished repairs (RP_FINISH_DATE null) of this shop.
				kcnum = Elderel.Model2.Stock2.StockUtil.GetInvoiceNum(shopId,spare,"ST_STOCK_TRACK_SHOP_NEW","ST_TEMP_TRACK_SHOP",DbConnection);
				sqnum = double.Parse(DataSetUtil.ExecuteScalar(string.Format("SELECT ISNULL(SUM(RPS_SPARE_NUM),0) FROM EB_REPAIR LEFT OUTER JOIN EB_REPAIR_SPAIRS ON RP_ID = RPS_RP_ID WHERE RP_FINISH_DATE IS NULL AND RP_SHOP_ID = '{0}' AND RPS_FT_ID = '{1}'",Escape(shopId),Escape(spare)),DbConnection).ToString());
			}

			kcnum = kcnum - sqnum;

			// Example: Num -4, track count 10, parts on open repairs 7 gives 3 available; 4 > 3
			// fails and the message reports 3.
			if (Math.Abs(nums) > kcnum)
			{
				DataTable table = new DataTable("ERROR");
				table.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
				table.Columns.Add(new DataColumn("FIELD_NAME", typeof(string)));
				table.Columns.Add(new DataColumn("ERROR_VALUE", typeof(string)));
				table.Rows.Add(table.NewRow());
				table.Rows[0]["TABLE_NAME"] = "EB_REPAIR_SPAIRS";
				table.Rows[0]["FIELD_NAME"] = "RPS_FT_ID";
				table.Rows[0]["ERROR_VALUE"] = string.Format("库存数量该配件不足！仓库中该配件数量： {0}",kcnum);

				this.Tables.Add(table);
				return false;
			}

			#region 是否超保

			// With a 12-month guarantee, a part bought 13 months before now fails the check; a
			// null or unparsable BuyDate throws.
			int month = int.Parse(this.Tables["SYS_FITTINGS"].Rows[0]["FT_GUARANTEE_MONTH"].ToString());
			DateTime  chb = DateTime.Parse(buyDate).AddMonths(month);
			if (chb < DateTime.Now)
			{
				DataTable table = new DataTable("ERROR");
				table.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
				table.Columns.Add(new DataColumn("FIELD_NAME", typeof(string)));
				table.Columns.Add(new DataColumn("ERROR_VALUE", typeof(string)));
				table.Rows.Add(table.NewRow());
				table.Rows[0]["TABLE_NAME"] = "EB_REPAIR_SPAIRS";
				table.Rows[0]["FIELD_NAME"] = "RPS_FT_ID";
				table.Rows[0]["ERROR_VALUE"] = "该配件已经超保，不能录入！";
				this.Tables.Add(table);
				return false;
			}
			#endregion

			return true;
		}
	}
}
