/*
 * Checks the call-centre intake on the shared `Repair` fixture, which each test signs out of
 * first. `Search` wraps a search type and value in the search post. `Intake` builds a full
 * `IFCustomerProcess` post of customer, product and one form section. Some tests write rows with
 * `Sql` and read results back with `Scalar`, so they depend on data left in the shared database.
 */
using Xunit;

namespace Elderel.Tests
{
    /// <summary>
    /// The call centre's intake: the caller's number is searched, then the customer, the product
    /// and the repair (or appeal, or consultation) are posted to IFCustomerProcess.
    /// </summary>
    [Collection("Repair")]
    public class IntakeTests
    {
        readonly Repair _site;
        public IntakeTests(Repair site) { _site = site; _site.SignOut(); }

        /// <summary>
        /// Produces e.g.
        /// `&lt;Post&gt;&lt;Search&gt;&lt;SearchType&gt;ConPhone&lt;/SearchType&gt;&lt;SearchCon&gt;03733051234&lt;/SearchCon&gt;&lt;/Search&gt;&lt;/Post&gt;`.
        /// </summary>
        static string Search(string type, string value) =>
            $"<Post><Search><SearchType>{type}</SearchType><SearchCon>{value}</SearchCon></Search></Post>";

        /// <summary>
        /// The post always lists all three form-type-to-table pairs. `formType` picks the one in
        /// use and `form` supplies that table's element, a repair by default. The empty `CUS_ID`
        /// and `CP_ID` post a new customer and product.
        /// </summary>
        static string Intake(string name, string homePhone, string mobile, string formType = "Repair", string form = "<EB_REPAIR><RP_CATEGORY>01</RP_CATEGORY><RP_CENTER_ID>0301</RP_CENTER_ID><RP_REPORT_CONTENT>不制冷</RP_REPORT_CONTENT><RP_MEMO></RP_MEMO></EB_REPAIR>") =>
            "<Post><Other><FormType>" + formType + "</FormType></Other>" +
            "<FormTypeTable><FormTypeName>Repair</FormTypeName><TableName>EB_REPAIR</TableName></FormTypeTable>" +
            "<FormTypeTable><FormTypeName>Appeal</FormTypeName><TableName>EB_APPEAL</TableName></FormTypeTable>" +
            "<FormTypeTable><FormTypeName>Consult</FormTypeName><TableName>EB_CONSULTING</TableName></FormTypeTable>" +
            $"<EB_CUSTOMER><CUS_ID></CUS_ID><CUS_NAME>{name}</CUS_NAME><CUS_SEX>1</CUS_SEX><CUS_REGION_CODE>0373</CUS_REGION_CODE><CUS_HOME_PHONE>{homePhone}</CUS_HOME_PHONE>" +
            $"<CUS_MOBILE_PHONE>{mobile}</CUS_MOBILE_PHONE><CUS_ADDRESS>东街</CUS_ADDRESS><CUS_POST></CUS_POST><CUS_OFFICE_PHONE></CUS_OFFICE_PHONE><CUS_EMAIL></CUS_EMAIL></EB_CUSTOMER>" +
            "<EB_CUSTOMER_PRODUCT><CP_ID></CP_ID><CP_CATEGORY>4106</CP_CATEGORY><CP_CODE>410601</CP_CODE><CP_BUY_DATE>2004-05-01</CP_BUY_DATE><CP_INVOICE_NO></CP_INVOICE_NO>" +
            "<CP_PRODUCE_DATE></CP_PRODUCE_DATE><CP_MEMO></CP_MEMO></EB_CUSTOMER_PRODUCT>" + form + "</Post>";

        [Fact]
        public void SearchFormNeedsTheCallersNumber()
        {
            // With a number, the form echoes it along with bill kind 01; without `Telephone`, the
            // page answers with a server error.
            Assert.Contains("<Tel><Telephone>03735551234</Telephone></Tel><BillKind><Kind>01</Kind></BillKind>", _site.Get("WebInitPage.aspx?Source=CusSearchConPage&Telephone=03735551234"));
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, _site.Send("WebInitPage.aspx?Source=CusSearchConPage").StatusCode);
        }

        [Fact]
        public void KnownNumberFindsTheCustomerAndAnUnknownOneStartsANewOne()
        {
            string known = _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage", Search("ConPhone", "03733051234"));
            Assert.Contains("<CUS_NAME>张三</CUS_NAME>", known);
            Assert.Contains("<Other><CusStatus>Update</CusStatus><ProdStatus>Update</ProdStatus><FormType>Repair</FormType><PostDataSet>IFCustomerProcess</PostDataSet></Other>", known);
            // The hyphenated form of the same number must find the same customer.
            Assert.Contains("<CUS_NAME>张三</CUS_NAME>", _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage", Search("ConPhone", "0373-3051234")));

            // An unknown number is split into region code and home phone, 03734440000 becoming
            // 0373 and 4440000. The repair centre is prefilled and the customer is marked for
            // insert. A blank search answers "ERROR".
            string unknown = _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage", Search("ConPhone", "03734440000"));
            Assert.Contains("<CUS_REGION_CODE>0373</CUS_REGION_CODE>", unknown);
            Assert.Contains("<CUS_HOME_PHONE>4440000</CUS_HOME_PHONE>", unknown);
            Assert.Contains("<RP_CENTER_ID>0301</RP_CENTER_ID>", unknown);
            Assert.Contains("<CusStatus>Insert</CusStatus>", unknown);
            Assert.Equal("ERROR", _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage", Search("ConPhone", " ")));
        }

        [Fact]
        public void AnOpenRepairOnTheNumberWarnsOfARepeatedDispatchAndMessagesItsWorker()
        {
            // Sets up a customer whose repair is still open (`RP_WF_IS_END` 0), with a workflow
            // state pointing at receiver '3'.
            _site.Sql("INSERT INTO EB_CUSTOMER (CUS_ID, CUS_NAME, CUS_MOBILE_PHONE) VALUES ('11', '王五', '13811112222')");
            _site.Sql("INSERT INTO EB_REPAIR (RP_ID, RP_CODE, RP_CUS_ID, RP_WF_ID, RP_WF_IS_END) VALUES ('11', 'KTWX00000011', '11', 'W11', 0)");
            _site.Sql("INSERT INTO WF_STATE VALUES ('W11', 'KTWX00000011', '3')");
            // The search warns of the open repair and leaves exactly one message for receiver 3.
            // With `again=1` the same search gives no warning.
            Assert.Contains("重复派单", _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage", Search("ConPhone", "13811112222")));
            Assert.Equal(1, _site.Scalar("SELECT COUNT(*) FROM SYS_MESSAGE_PERSON WHERE MSGP_RECEIVER_ID = '3'"));
            Assert.DoesNotContain("重复派单", _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultPage&again=1", Search("ConPhone", "13811112222")));
        }

        [Fact]
        public void NewCustomersRepairIsSavedWithItsCodeAndARepeatedNumberIsRefused()
        {
            // The returned detail path ends in the new id, and the code is KTWX plus the id padded
            // to 8 digits, e.g. id 12 gives KTWX00000012. Stripping "/Library/" makes the path
            // usable with the fixture's `Get`.
            string detail = _site.Redirect("WebInsertPage.aspx?Source=IFCustomerProcess", Intake("李四", "7778888", "13900000002"));
            Assert.StartsWith("/Library/WebDetailPage.aspx?Source=RepairService&ID=", detail);
            string id = detail.Substring(detail.IndexOf("ID=") + 3);
            string repair = _site.Get(detail.Substring("/Library/".Length));
            Assert.Contains($"<RP_CODE>KTWX{id.PadLeft(8, '0')}</RP_CODE>", repair);
            Assert.Contains("<CUS_NAME>李四</CUS_NAME>", repair);
            Assert.Contains("<RP_BILL_STATUS>01</RP_BILL_STATUS>", repair);

            // A second intake that repeats the home phone, or the mobile, must be refused. The
            // count check then proves no second customer was written for the refused post.
            Assert.Contains("<ErrorTitle>输入错误</ErrorTitle>", _site.Get("WebInsertPage.aspx?Source=IFCustomerProcess", Intake("李四", "7778888", "")));
            Assert.Contains("<ErrorTitle>输入错误</ErrorTitle>", _site.Get("WebInsertPage.aspx?Source=IFCustomerProcess", Intake("赵六", "", "13900000002")));
            Assert.Equal(1, _site.Scalar("SELECT COUNT(*) FROM EB_CUSTOMER WHERE CUS_NAME = '李四'"));
        }

        [Fact]
        public void AnAppealIsNumberedAndItsProcessIsRecorded()
        {
            string detail = _site.Redirect("WebInsertPage.aspx?Source=IFCustomerProcess",
                Intake("钱七", "", "", "Appeal", "<EB_APPEAL><AP_CENTER_ID>0301</AP_CENTER_ID><AP_APPEAL_NOTE>态度差</AP_APPEAL_NOTE></EB_APPEAL>"));
            Assert.StartsWith("/Library/WebDetailPage.aspx?Source=AppealService&ID=", detail);
            string id = detail.Substring(detail.IndexOf("ID=") + 3);
            // An appeal is numbered BY-<four-digit year>-<id padded to 6>, e.g. id 7 gives
            // BY-<year>-000007.
            Assert.Contains($"<AP_CODE>BY-{System.DateTime.Now.Year}-{id.PadLeft(6, '0')}</AP_CODE>", _site.Get(detail.Substring("/Library/".Length)));

            // The process form comes prefilled with the appeal id; saving it must lead back to the
            // appeal's detail page. The recorded `APP_PROCESS_MAN` is "1" in the state the
            // constructor's `SignOut` leaves.
            Assert.Contains($"<APP_AP_ID>{id}</APP_AP_ID>", _site.Get("WebInsertPage.aspx?Source=AppealServiceProcess&AP_ID=" + id));
            Assert.Equal(detail, _site.Redirect("WebInsertPage.aspx?Source=AppealServiceProcess&AP_ID=" + id,
                $"<Post><EB_APPEAL_PROCESS><APP_ID></APP_ID><APP_AP_ID>{id}</APP_AP_ID><APP_PROCESS_NOTE>已道歉</APP_PROCESS_NOTE></EB_APPEAL_PROCESS></Post>"));
            Assert.Equal("1", _site.Scalar($"SELECT APP_PROCESS_MAN FROM EB_APPEAL_PROCESS WHERE APP_AP_ID = '{id}'"));
        }

        [Fact]
        public void AConsultationIsAnsweredOrNot()
        {
            string detail = _site.Redirect("WebInsertPage.aspx?Source=IFCustomerProcess",
                Intake("孙八", "", "", "Consult", "<EB_CONSULTING><CST_CONTENT>怎么清洗</CST_CONTENT><CST_IS_ANSWER>1</CST_IS_ANSWER></EB_CONSULTING>"));
            Assert.StartsWith("/Library/WebDetailPage.aspx?Source=ConsultService&ID=", detail);
            // The answered flag is stored, and the list filters on it: the consultation shows
            // under 1 and not under 0.
            Assert.Contains("<CST_IS_ANSWER>1</CST_IS_ANSWER>", _site.Get(detail.Substring("/Library/".Length)));
            Assert.Contains("<CST_CONTENT>怎么清洗</CST_CONTENT>", _site.Get("WebListPage.aspx?Source=ConsultService&CST_IS_ANSWER=1"));
            Assert.DoesNotContain("<CST_CONTENT>怎么清洗</CST_CONTENT>", _site.Get("WebListPage.aspx?Source=ConsultService&CST_IS_ANSWER=0"));
        }

        [Fact]
        public void NewProductFormStartsAnAirConditioner()
        {
            // The posted XSLT path selects the form; it must start with product category 4106 and
            // include the category choices.
            string form = _site.Get("WebXmlHttpPage.aspx?Source=IFNewProdPage", "<Post><Other><NewProdXsltFile>ChaiInputForm/IFNewProd.xslt</NewProdXsltFile></Other></Post>");
            Assert.Contains("<EB_CUSTOMER_PRODUCT><CP_CATEGORY>4106</CP_CATEGORY></EB_CUSTOMER_PRODUCT>", form);
            Assert.Contains("<CD_PROD_CATEGORY>", form);
        }

        [Fact]
        public void CentreSearchFillsTheCentreAndItsShops()
        {
            // This test signs in as "2", after the constructor's sign-out. The result then fills
            // centre 0301 and lists shop 0501 among its shops.
            _site.SignIn("2");
            string result = _site.Get("WebXmlHttpPage.aspx?Source=CusSearchResultCenterPage", Search("ConPhone", "03734441111"));
            Assert.Contains("<RP_CENTER_ID>0301</RP_CENTER_ID>", result);
            Assert.Contains("<CD_SHOP><CODE_VALUE>0501</CODE_VALUE>", result);
        }
    }
}
