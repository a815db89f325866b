/*
 * Drives the repair pages of the running site over HTTP and checks both their XML answers and the
 * database rows they leave behind. Each test seeds its rows straight into the tables through the
 * shared Repair fixture. It then calls list, detail, insert, update, delete and XmlHttp pages and
 * asserts on the returned markup, the redirect targets or scalar queries. All tests share one
 * database, so each one uses its own order ids (301, 311, 321 and so on) to keep from seeing
 * another test's rows.
 */
using System;
using Xunit;

namespace Elderel.Tests
{
    /// <summary>
    /// Repair records: a centre's or shop's own order, its details, process log and print form,
    /// the lists per bill kind, deleting an open order with its log, and the spare parts.
    /// </summary>
    [Collection("Repair")]
    public class RecordsTests
    {
        /// <summary>
        /// The fixture is shared by the whole "Repair" collection, so rows inserted by one test
        /// stay in the database for the tests after it.
        /// </summary>
        readonly Repair _site;
        /// <summary>
        /// xUnit builds a new instance for every test, and SignOut gives it a fresh cookie
        /// container, so a SignIn made by an earlier test does not carry over.
        /// </summary>
        public RecordsTests(Repair site) { _site = site; _site.SignOut(); }

        /// <summary>
        /// Inserts an open order for customer 1 and product 1, under centre 0301 and shop 0501. The
        /// code defaults to KTWX plus the id padded to eight digits, so id "331" gives
        /// KTWX00000331, which the delete test matches in WF_STATE.
        /// </summary>
        void Order(string id, string kind, string status = "01", string code = null) =>
            _site.Sql("INSERT INTO EB_REPAIR (RP_ID, RP_CODE, RP_CUS_ID, RP_CP_ID, RP_CUSTOMER_TYPE, RP_BILL_KIND, RP_BILL_STATUS, RP_CATEGORY, RP_CENTER_ID, RP_SHOP_ID, RP_OWNER_ID, RP_REPORT_CONTENT, RP_CREATE_DATE) " +
                $"VALUES ('{id}', '{code ?? "KTWX" + id.PadLeft(8, '0')}', '1', '1', '01', '{kind}', '{status}', '01', '0301', '0501', '0501', '漏水', '2004-06-01')");

        [Fact]
        public void CentreCreatesAnOrderForAKnownCustomerAndOpensIt()
        {
            // Creation runs as user 2 rather than the default session's user 1.
            _site.SignIn("2");
            string search = _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultCenterPage", "<Post><Search><SearchType>CustID</SearchType><SearchCon>1</SearchCon></Search></Post>");
            // Takes the first RP_ID that sits directly inside an EB_REPAIR element of the search
            // answer and posts it back as the order's id; if nothing matches, id is empty and the
            // asserts below fail.
            string id = System.Text.RegularExpressions.Regex.Match(search, "<EB_REPAIR><RP_ID>(\\d+)</RP_ID>").Groups[1].Value;
            string detail = _site.Redirect("WebInsertPage.aspx?Source=RepairCreate",
                "<Post><EB_CUSTOMER><CUS_ID>1</CUS_ID><CUS_NAME>张三</CUS_NAME></EB_CUSTOMER><EB_CUSTOMER_PRODUCT><CP_ID>1</CP_ID><CP_CATEGORY>4106</CP_CATEGORY><CP_CODE>410601</CP_CODE></EB_CUSTOMER_PRODUCT>" +
                $"<EB_REPAIR><RP_ID>{id}</RP_ID><RP_BILL_KIND>02</RP_BILL_KIND><RP_CATEGORY>02</RP_CATEGORY><RP_CENTER_ID>0301</RP_CENTER_ID><RP_SHOP_ID>0501</RP_SHOP_ID><RP_REPORT_CONTENT>安装</RP_REPORT_CONTENT></EB_REPAIR></Post>");
            Assert.Equal("/Library/WebDetailPage.aspx?Source=RepairServiceCenter&ID=" + id, detail);
            string order = _site.Get(detail.Substring("/Library/".Length));
            // A bill of kind 02 gets the KTAZ prefix, unlike the KTWX that Order writes: id "7"
            // would give KTAZ00000007.
            Assert.Contains($"<RP_CODE>KTAZ{id.PadLeft(8, '0')}</RP_CODE>", order);
            Assert.Contains("<EB_CONFIG><ST_SOURCE>RepairServiceCenter</ST_SOURCE></EB_CONFIG>", order);
            // The new order must show in the centre's list and be absent from the shop's list.
            Assert.Contains($"<RP_ID>{id}</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairServiceCenter"));
            Assert.DoesNotContain($"<RP_ID>{id}</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairServiceShop"));
        }

        [Fact]
        public void OrderDetailChecksTheShopsBusinessAndItsUpdateIsStamped()
        {
            Order("301", "02");
            // Order 302 is given an explicit code with a different prefix; the test expects its
            // detail page to return an error, while 301's detail page lists centre codes, and 399
            // has no row at all.
            Order("302", "02", "01", "XYJWX0000302");
            Assert.Contains("<CD_CENTER><CODE_VALUE>0301</CODE_VALUE>", _site.Get("WebDetailPage.aspx?Source=RepairService&ID=301"));
            Assert.Contains("<ErrorTitle>派工错误</ErrorTitle>", _site.Get("WebDetailPage.aspx?Source=RepairService&ID=302"));
            Assert.Contains("<ErrorTitle>维修单已经不存在</ErrorTitle>", _site.Get("WebDetailPage.aspx?Source=RepairService&ID=399"));

            // The update posts a memo together with the customer and product. The check below
            // reads back the memo, the updater id (1, the default session's user) and the posted
            // CP_CODE, joined with '|'.
            _site.Redirect("WebUpdatePage.aspx?Source=RepairService", "<Post><EB_REPAIR><RP_ID>301</RP_ID><RP_MEMO>改约</RP_MEMO></EB_REPAIR>" +
                "<EB_CUSTOMER><CUS_ID>1</CUS_ID><CUS_NAME>张三</CUS_NAME><CUS_SEX>1</CUS_SEX><CUS_REGION_CODE>0373</CUS_REGION_CODE></EB_CUSTOMER>" +
                "<EB_CUSTOMER_PRODUCT><CP_ID>1</CP_ID><CP_CATEGORY>4106</CP_CATEGORY><CP_CODE>410601</CP_CODE></EB_CUSTOMER_PRODUCT></Post>");
            Assert.Equal("改约|1|410601", _site.Scalar("SELECT RP_MEMO || '|' || RP_UPDATE_ID || '|' || RP_CP_CODE FROM EB_REPAIR WHERE RP_ID = '301'"));
            // With CUS_NAME posted empty, the page must answer 200 with a field entry naming
            // CUS_NAME instead of redirecting, which is why Get is used here.
            Assert.Contains("<FIELD_NAME>CUS_NAME</FIELD_NAME>", _site.Get("WebUpdatePage.aspx?Source=RepairService", "<Post><EB_REPAIR><RP_ID>301</RP_ID></EB_REPAIR>" +
                "<EB_CUSTOMER><CUS_ID>1</CUS_ID><CUS_NAME></CUS_NAME></EB_CUSTOMER><EB_CUSTOMER_PRODUCT><CP_ID>1</CP_ID></EB_CUSTOMER_PRODUCT></Post>"));
        }

        [Fact]
        public void ProcessLogEntryIsAddedToTheOrder()
        {
            Order("311", "01");
            // A GET of the insert page must preload the process form with the order id taken from
            // the query string.
            Assert.Contains("<RPP_RP_ID>311</RPP_RP_ID>", _site.Get("WebInsertPage.aspx?Source=RepairServiceProcess&RP_ID=311"));
            // RPP_ID is posted empty; a save redirects to the order's detail page, where the note
            // must then appear.
            Assert.Equal("/Library/WebDetailPage.aspx?Source=RepairService&ID=311", _site.Redirect("WebInsertPage.aspx?Source=RepairServiceProcess",
                "<Post><EB_REPAIR_PROCESS><RPP_ID></RPP_ID><RPP_RP_ID>311</RPP_RP_ID><RPP_PROCESS_NOTE>已联系</RPP_PROCESS_NOTE></EB_REPAIR_PROCESS></Post>"));
            Assert.Contains("<RPP_PROCESS_NOTE>已联系</RPP_PROCESS_NOTE>", _site.Get("WebDetailPage.aspx?Source=RepairService&ID=311"));
        }

        [Fact]
        public void FormListPrintAndSearchForACreditBill()
        {
            Order("321", "03");
            // The form list filters on BillKind: the kind 03 order appears under 03 and not under
            // 02.
            Assert.Contains("<RP_ID>321</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairFormList&BillKind=03"));
            Assert.DoesNotContain("<RP_ID>321</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairFormList&BillKind=02"));
            string print = _site.Get("WebInitPage.aspx?Source=RepairFormPrintPage&ID=321");
            Assert.Contains("<RP_ID>321</RP_ID>", print);
            Assert.Contains("<CUS_NAME>张三</CUS_NAME>", print);

            // Puts a history bill whose code is KTWX00000322; searching by that code redirects to
            // RepairMinus for id 322, while an unknown code answers 200 with a message.
            _site.Bill("322", "01", "06", DateTime.Today);
            Assert.Equal("/Library/WebInsertPage.aspx?Source=RepairMinus&RepairID=322", _site.Redirect("WebInsertPage.aspx?Source=RepairFormSearch", "<Post><Repair><RpCode>KTWX00000322</RpCode></Repair></Post>"));
            Assert.Contains("找不到需要冲红的维修单", _site.Get("WebInsertPage.aspx?Source=RepairFormSearch", "<Post><Repair><RpCode>NONE</RpCode></Repair></Post>"));
        }

        [Fact]
        public void DeletingAnOpenOrderLogsItAndCanTurnItIntoAConsultation()
        {
            Order("331", "01");
            // A workflow row keyed by the order's code, which the delete must remove together with
            // the order.
            _site.Sql("INSERT INTO WF_STATE VALUES ('W331', 'KTWX00000331', '3')");
            Assert.Contains("<RP_ID>331</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairDelete"));
            // TurnToConsult=1 asks for a consultation as well. The checks below expect the order
            // and its workflow row gone, the log naming deleter 1, and a consultation for customer
            // 1 carrying the order's report content.
            Assert.Equal("/Library/WebListPage.aspx?Source=RepairDelete", _site.Redirect("WebDeletePage.aspx?Source=RepairDelete&ID=331&TurnToConsult=1"));
            Assert.Equal(0, _site.Scalar("SELECT COUNT(*) FROM EB_REPAIR WHERE RP_ID = '331'"));
            Assert.Equal(0, _site.Scalar("SELECT COUNT(*) FROM WF_STATE WHERE WF_NAME = 'KTWX00000331'"));
            Assert.Equal("1", _site.Scalar("SELECT RP_DELETE_ID FROM EB_REPAIR_DELETE_LOG WHERE RP_ID = '331'"));
            Assert.Equal("漏水", _site.Scalar("SELECT CST_CONTENT FROM EB_CONSULTING WHERE CST_CUS_ID = '1' AND CST_CONTENT = '漏水'"));
            Assert.Contains("<RP_ID>331</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairDeleteLog"));
        }

        [Fact]
        public void SparePartIsAddedOnlyWhenInStockAndUnderGuarantee()
        {
            Order("341", "03");
            // A buy date one year back keeps the part within guarantee, while a buy date years
            // back fails the guarantee check below.
            string buy = DateTime.Today.AddMonths(-12).ToString("yyyy-MM-dd");
            // Type=1 adds a part. Num=2 gives a sum of 1000, and a second add of 1 gives a count
            // of 3 and a sum of 1500. That is 500 per unit, and the second add is merged into the
            // same spare line.
            string added = _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=1&RepairID=341&ShopId=0501&FtId=1001&Num=2&FtName=A&BuyDate={buy}&barCode=B1");
            Assert.Contains("<RPS_FT_NAME>压缩机 KFR A</RPS_FT_NAME>", added);
            Assert.Contains("<RPS_SPARE_SUM>1000</RPS_SPARE_SUM>", added);
            Assert.Contains("<SPS_OLD_BAR_CODE>B1</SPS_OLD_BAR_CODE>", added);
            string more = _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=1&RepairID=341&ShopId=0501&FtId=1001&Num=1&FtName=A&BuyDate={buy}");
            Assert.Contains("<RPS_SPARE_NUM>3</RPS_SPARE_NUM>", more);
            Assert.Contains("<RPS_SPARE_SUM>1500</RPS_SPARE_SUM>", more);

            // Asking for 8 more units is expected to fail the stock check.
            Assert.Contains("库存数量该配件不足", _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=1&RepairID=341&ShopId=0501&FtId=1001&Num=8&BuyDate={buy}"));
            Assert.Contains("该配件已经超保", _site.Get("WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=1&RepairID=341&ShopId=0501&FtId=1001&Num=1&BuyDate=2000-01-01"));
            // Gives part 1002 stock at shop 0501, so the add gets past the stock check and fails
            // only for having no guarantee period.
            _site.Sql("INSERT INTO ST_STOCK_TRACK_SHOP_NEW VALUES ('341', '', '0501', '1002', 5, '01', '2004-01-01')");
            Assert.Contains("该配件没有保修期", _site.Get($"WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=1&RepairID=341&ShopId=0501&FtId=1002&Num=1&BuyDate={buy}"));

            // Type=0 removes part 1001 from order 341; the answer must then hold no spare list.
            Assert.DoesNotContain("<EB_REPAIR_SPAIRS>", _site.Get("WebXmlHttpPage.aspx?Source=AddDeleteSpares&Type=0&RepairID=341&FtId=1001"));
        }
    }
}
