/*
 * Checks credit bills on the shared `Repair` fixture, signing out before each test. `CreditBill`
 * bills a repair, then opens, posts and checks the credit bill made from it. `Stock` reads part
 * 1001 of shop 0501 in the OLD or NEW store, so each test can compare the stock after confirming
 * with the stock before.
 */
using System;
using Xunit;

namespace Elderel.Tests
{
    /// <summary>
    /// Credit bills (冲红) of a finished repair: the bill is made from the repair, its parts are
    /// added or taken back, and its confirmation moves the parts between the shop's stores of old
    /// and new fittings.
    /// </summary>
    [Collection("Repair")]
    public class CreditTests
    {
        readonly Repair _site;
        public CreditTests(Repair site) { _site = site; _site.SignOut(); }

        /// <summary>
        /// `ISNULL` turns a store with no matching rows into 0, so the before and after values are
        /// always numbers.
        /// </summary>
        double Stock(string store) => Convert.ToDouble(_site.Scalar($"SELECT ISNULL(SUM(AT_NUM),0) FROM ST_STOCK_TRACK_SHOP_{store} WHERE AT_SHOP_ID = '0501' AND AT_INVOICE_NO = '1001'"));

        /// <summary>
        /// The repair is billed first, then the insert form must come prefilled with that repair
        /// and its customer. Posting it must lead back to the list page. The code is derived from
        /// the year and the id, e.g. for 401: CH-&lt;two-digit year&gt;-000401, status 01, repair
        /// code KTWX00000401.
        /// </summary>
        void CreditBill(string source, string table, string repairId)
        {
            _site.Bill(repairId, "01", "06", DateTime.Today);
            string form = _site.Get($"WebInsertPage.aspx?Source={source}&RepairID={repairId}");
            Assert.Contains($"<{table}><RPM_ID>{repairId}</RPM_ID></{table}>", form);
            Assert.Contains("<CUS_NAME>张三</CUS_NAME>", form);
            Assert.Equal($"/Library/WebListPage.aspx?Source={source}", _site.Redirect($"WebInsertPage.aspx?Source={source}&RepairID={repairId}", $"<Post><{table}><RPM_ID>{repairId}</RPM_ID></{table}></Post>"));
            Assert.Equal($"CH-{DateTime.Now.Year % 100:00}-{repairId.PadLeft(6, '0')}|01|KTWX{repairId.PadLeft(8, '0')}",
                _site.Scalar($"SELECT RPM_CODE || '|' || RPM_STATUS || '|' || RPM_RP_CODE FROM {table} WHERE RPM_ID = '{repairId}'"));
        }

        [Fact]
        public void RepairCreditBillTakesAnOldPartBackAndConfirmingMovesItToTheNewStore()
        {
            CreditBill("RepairMinus", "EB_REPAIR_MINUS", "401");
            double old = Stock("OLD"), fresh = Stock("NEW");
            string buy = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd");
            // Asking for one more than the OLD store holds must be refused with the stock message;
            // a single part is then accepted.
            Assert.Contains("库存数量该配件不足", _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSparesMinus&Type=1&RepairMinusID=401&ShopId=0501&FtId=1001&Num={old + 1}&BuyDate={buy}"));
            Assert.Contains("<RMS_SPARE_NUM>1</RMS_SPARE_NUM>", _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSparesMinus&Type=1&RepairMinusID=401&ShopId=0501&FtId=1001&Num=1&BuyDate={buy}"));
            Assert.Contains("<RPM_ID>401</RPM_ID>", _site.Get("WebListPage.aspx?Source=RepairMinus"));

            // Confirming must return the list page's path. The second call below repeats it on
            // purpose.
            Assert.Equal("/Library/WebListPage.aspx?Source=RepairMinus", _site.Redirect("WebXmlHttpPage.aspx?Source=RepairMinusConfirm&ID=401"));
            // A refresh asks to confirm the confirmed bill again: its parts move only once.
            _site.Redirect("WebXmlHttpPage.aspx?Source=RepairMinusConfirm&ID=401");
            Assert.Equal("02", _site.Scalar("SELECT RPM_STATUS FROM EB_REPAIR_MINUS WHERE RPM_ID = '401'"));
            // One part leaves the OLD store and arrives in the NEW one, and the NEW store's bill
            // of kind 04 records the repair's code.
            Assert.Equal(old - 1, Stock("OLD"));
            Assert.Equal(fresh + 1, Stock("NEW"));
            Assert.Equal("KTWX00000401", _site.Scalar("SELECT AB_ORDER_ID FROM ST_STOCK_BILL_SHOP_NEW WHERE AB_KIND = '04'"));
        }

        [Fact]
        public void SaleCreditBillReturnsANewPartAndConfirmingMovesItToTheOldStore()
        {
            CreditBill("RepairSellMinus", "EB_REPAIR_SELL_MINUS", "411");
            double old = Stock("OLD"), fresh = Stock("NEW");
            // A negative quantity of -2 records a returned part on the sale credit bill; the
            // purchase date does not matter here.
            Assert.Contains("<RMS_SPARE_NUM>-2</RMS_SPARE_NUM>", _site.Get("WebXmlHttpPage.aspx?Source=AddDeleteSparesSellMinus&Type=1&RepairSellMinusID=411&ShopId=0501&FtId=1001&Num=-2&BuyDate=2000-01-01"));
            Assert.Equal("/Library/WebListPage.aspx?Source=RepairSellMinus", _site.Redirect("WebXmlHttpPage.aspx?Source=RepairSellMinusConfirm&ID=411"));
            _site.Redirect("WebXmlHttpPage.aspx?Source=RepairSellMinusConfirm&ID=411");
            Assert.Equal("02", _site.Scalar("SELECT RPM_STATUS FROM EB_REPAIR_SELL_MINUS WHERE RPM_ID = '411'"));
            // After confirming twice, the two parts have moved once, from the NEW store to the OLD
            // one, the reverse of the repair case.
            Assert.Equal(fresh - 2, Stock("NEW"));
            Assert.Equal(old + 2, Stock("OLD"));
        }
    }
}
