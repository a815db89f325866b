using System;
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;

namespace Elderel.Model2.Stock2
{
	/// <summary>
	/// A shop's stock of fittings, in one of its stores (old parts or new parts): each move is a
	/// bill (AB_*), its lines (ABD_*) and the ledger's entries (AT_*, signed quantities), in the
	/// three tables that the store names.
	/// </summary>
	public class Stock
	{
		private XmlDataSet fOwner;
		private string fBillTable, fDetailTable, fTrackTable;

		public Stock(XmlDataSet owner, string billTable, string detailTable, string trackTable)
		{
			fOwner = owner;
			fBillTable = billTable;
			fDetailTable = detailTable;
			fTrackTable = trackTable;
		}

		/// <summary>
		/// Takes the items out of the shop's store; an item that the store holds fewer of than
		/// asked stops the move with an error page.
		/// </summary>
		public SQLTableInfoCollection StockOut(DataRow bill, string shopField, DataTable items, string numField, string kind, IDbTransaction transaction)
		{
			string shopId = bill[shopField].ToString();
			foreach (DataRow item in items.Rows)
			{
				double onHand = StockUtil.Sum(transaction.Connection, transaction, fTrackTable, null, shopId, item["ABD_INVOICE_NO"].ToString());
				if (Double.Parse(item[numField].ToString()) > onHand)
				{
					ErrorPageException error = new ErrorPageException();
					error.ErrorTitle = "库存不足";
					error.ErrorBody = string.Format("配件 {0} 的库存只有 {1}。", item["ABD_INVOICE_NO"], onHand);
					throw error;
				}
			}
			return Move(bill, shopId, items, numField, kind, -1);
		}

		/// <summary>
		/// Puts the items into the shop's store.
		/// </summary>
		public SQLTableInfoCollection StockIn(DataRow bill, string shopField, DataTable items, string numField, string kind, IDbTransaction transaction)
		{
			return Move(bill, bill[shopField].ToString(), items, numField, kind, 1);
		}

		/// <summary>
		/// The bill, lines and ledger entries of a move, as new rows of the owner's tables; the
		/// caller saves them.
		/// </summary>
		private SQLTableInfoCollection Move(DataRow bill, string shopId, DataTable items, string numField, string kind, int sign)
		{
			IDbConnection connection = fOwner.DbConnection;
			SQLTableInfoCollection infos = new SQLTableInfoCollection();
			DataRow billRow = infos.Add(fBillTable, "AB_ID", "*").InsertData(fOwner, connection);
			SQLTableInfo detailInfo = infos.Add(fDetailTable, "ABD_ID", "*");
			SQLTableInfo trackInfo = infos.Add(fTrackTable, "AT_ID", "*");
			detailInfo.FillData(fOwner, connection, "WHERE 1=0");
			trackInfo.FillData(fOwner, connection, "WHERE 1=0");

			billRow["AB_ID"] = UniIdProc.Execute(connection, fBillTable);
			billRow["AB_ORDER_ID"] = bill["AB_ORDER_ID"];
			billRow["AB_INVOICE_TYPE"] = bill["AB_INVOICE_TYPE"];
			billRow["AB_SHOP_ID"] = shopId;
			billRow["AB_KIND"] = kind;
			billRow["AB_DATE"] = DateTime.Now;
			foreach (DataRow item in items.Rows)
			{
				double num = Double.Parse(item[numField].ToString());
				DataRow detail = fOwner.Tables[fDetailTable].NewRow();
				detail["ABD_ID"] = UniIdProc.Execute(connection, fDetailTable);
				detail["ABD_AB_ID"] = billRow["AB_ID"];
				detail["ABD_INVOICE_NO"] = item["ABD_INVOICE_NO"];
				detail["ABD_PRICE"] = item["ABD_PRICE"];
				detail["ABD_NUM"] = num;
				detail["ABD_BAR_CODE1"] = item["ABD_BAR_CODE1"];
				detail["ABD_BAR_CODE2"] = item["ABD_BAR_CODE2"];
				fOwner.Tables[fDetailTable].Rows.Add(detail);

				DataRow track = fOwner.Tables[fTrackTable].NewRow();
				track["AT_ID"] = UniIdProc.Execute(connection, fTrackTable);
				track["AT_AB_ID"] = billRow["AB_ID"];
				track["AT_SHOP_ID"] = shopId;
				track["AT_INVOICE_NO"] = item["ABD_INVOICE_NO"];
				track["AT_NUM"] = sign * num;
				track["AT_KIND"] = kind;
				track["AT_DATE"] = DateTime.Now;
				fOwner.Tables[fTrackTable].Rows.Add(track);
			}
			return infos;
		}
	}

	public class StockUtil
	{
		/// <summary>
		/// How many of the fitting the shop's store holds: the sum of its ledger.
		/// </summary>
		public static double GetInvoiceNum(string shopId, string ftId, string trackTable, IDbConnection connection)
		{
			return Sum(connection, null, trackTable, null, shopId, ftId);
		}

		/// <summary>
		/// How many of the fitting the shop's store holds less those held back for moves not yet
		/// made (the temporary ledger).
		/// </summary>
		public static double GetInvoiceNum(string shopId, string ftId, string trackTable, string tempTable, IDbConnection connection)
		{
			return Sum(connection, null, trackTable, tempTable, shopId, ftId);
		}

		internal static double Sum(IDbConnection connection, IDbTransaction transaction, string trackTable, string tempTable, string shopId, string ftId)
		{
			string sql = "SELECT ISNULL(SUM(AT_NUM),0) FROM " + trackTable + " WHERE AT_SHOP_ID = @p0 AND AT_INVOICE_NO = @p1";
			if (tempTable != null)
				sql = "SELECT (" + sql + ") - (SELECT ISNULL(SUM(AT_NUM),0) FROM " + tempTable + " WHERE AT_SHOP_ID = @p0 AND AT_INVOICE_NO = @p1)";
			return AlvizoUtil.DbUtil.Use(connection, () => Convert.ToDouble(AlvizoUtil.DbUtil.Command(connection, transaction, sql, shopId, ftId).ExecuteScalar()));
		}
	}
}
