/*
 * Walks finished repair bills through the review pages of the Repair site. Each test seeds bills
 * with Bill, posts forms in the Post XML shape built by Posted, and reads columns back from
 * EB_REPAIR_HISTORY with Field or Scalar. Rejected posts come back through Get as pages with ERROR
 * elements or refusal text, while accepted ones go through Redirect. Each constructor signs out,
 * so any sign-in is made inside the test.
 */
using System;
using Xunit;

namespace Elderel.Tests
{
    /// <summary>
    /// The review of finished repair bills (EB_REPAIR_HISTORY): doubtful and false bills, the
    /// centre's answer, the revisit, fines, top-ups, deductions and the confirmation for
    /// settlement. A bill settles on the 10th of the month after it was finished.
    /// </summary>
    [Collection("Repair")]
    public class ReviewTests
    {
        readonly Repair _site;
        public ReviewTests(Repair site) { _site = site; _site.SignOut(); }

        /// <summary>
        /// A bill finished today settles on the 10th of next month, which is still ahead, while one
        /// finished three months ago passed its settlement day about two months back.
        /// </summary>
        static readonly DateTime Unsettled = DateTime.Today;
        static readonly DateTime Settled = DateTime.Today.AddMonths(-3);

        /// <summary>
        /// For example, Posted("201", "&lt;A&gt;1&lt;/A&gt;") gives
        /// &lt;Post&gt;&lt;EB_REPAIR_HISTORY&gt;&lt;RP_ID&gt;201&lt;/RP_ID&gt;&lt;A&gt;1&lt;/A&gt;&lt;/EB_REPAIR_HISTORY&gt;&lt;/Post&gt;.
        /// </summary>
        static string Posted(string id, string fields) => $"<Post><EB_REPAIR_HISTORY><RP_ID>{id}</RP_ID>{fields}</EB_REPAIR_HISTORY></Post>";

        /// <summary>
        /// Convert.ToString turns a null or DBNull column into an empty string, which the deduction
        /// test relies on before anything is written.
        /// </summary>
        string Field(string id, string field) => Convert.ToString(_site.Scalar($"SELECT {field} FROM EB_REPAIR_HISTORY WHERE RP_ID = '{id}'"));

        [Fact]
        public void OwnCentreEditsTheFeesUntilSettlementAndTheirSumIsKept()
        {
            _site.Bill("201", "01", "01", Unsettled);
            _site.Bill("202", "01", "01", Settled);
            _site.SignIn("2");
            Assert.Contains("<RP_ID>201</RP_ID>", _site.Get("WebUpdatePage.aspx?Source=RepairServiceHistory&ID=201"));
            _site.Redirect("WebUpdatePage.aspx?Source=RepairServiceHistory", Posted("201", "<RP_CENTER_REPAIR_FEE>30</RP_CENTER_REPAIR_FEE><RP_CENTER_CAR_FEE>12.5</RP_CENTER_CAR_FEE>"));
            // The centre fee must be stored as the sum of the two posted fees: 30 + 12.5 = 42.5.
            Assert.Equal(42.5m, Convert.ToDecimal(_site.Scalar("SELECT RP_CENTER_FEE FROM EB_REPAIR_HISTORY WHERE RP_ID = '201'")));

            // The settled bill refuses fee edits, and a different signed-in user is refused even
            // on the unsettled bill.
            Assert.Contains("不能修改费用", _site.Get("WebUpdatePage.aspx?Source=RepairServiceHistory&ID=202"));
            _site.SignIn("3");
            Assert.Contains("只有所属中心才能修改", _site.Get("WebUpdatePage.aspx?Source=RepairServiceHistory&ID=201"));
        }

        [Fact]
        public void DoubtfulBillGoesToTheCentreIsAnsweredRevisitedAndListedAsDoubt()
        {
            _site.Bill("211", "01", "06", Unsettled);
            _site.Redirect("WebUpdatePage.aspx?Source=TrueToFalseBill", Posted("211", "<RP_TRUETODOUBT_NOTE>可疑</RP_TRUETODOUBT_NOTE>"));
            // Joining the fields with | lets one assertion check type, status and marking user
            // together, here 03, 11 and 1.
            Assert.Equal("03|11|1", Field("211", "RP_BILL_TYPE") + "|" + Field("211", "RP_BILL_STATUS") + "|" + Field("211", "RP_TRUETODOUBT_MAN"));
            Assert.Contains("<RP_ID>211</RP_ID>", _site.Get("WebListPage.aspx?Source=CenterProcessRepair"));

            // An empty RP_CENTER_DID is rejected with an error naming that field, and only the
            // filled post moves the bill on to status 12.
            Assert.Contains("<ERROR><TABLE_NAME>EB_REPAIR_HISTORY</TABLE_NAME><FIELD_NAME>RP_CENTER_DID</FIELD_NAME>", _site.Get("WebUpdatePage.aspx?Source=CenterProcessRepair", Posted("211", "<RP_CENTER_DID></RP_CENTER_DID><RP_CENTER_NOTE>已核实</RP_CENTER_NOTE>")));
            _site.Redirect("WebUpdatePage.aspx?Source=CenterProcessRepair", Posted("211", "<RP_CENTER_DID>已上门</RP_CENTER_DID><RP_CENTER_NOTE>已核实</RP_CENTER_NOTE>"));
            Assert.Equal("12", Field("211", "RP_BILL_STATUS"));
            Assert.Contains("<RP_ID>211</RP_ID>", _site.Get("WebListPage.aspx?Source=RevisitDoubtBill"));

            _site.Redirect("WebUpdatePage.aspx?Source=RevisitDoubtBill", Posted("211", "<RP_REVISIT_NOTE>客户确认</RP_REVISIT_NOTE>"));
            // After the revisit the status is 13 and RP_REVISIT_ID is 1, and the bill is listed as
            // a doubt but not among false bills to confirm.
            Assert.Equal("13|1", Field("211", "RP_BILL_STATUS") + "|" + Field("211", "RP_REVISIT_ID"));
            Assert.Contains("<RP_ID>211</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairDoubt"));
            Assert.DoesNotContain("<RP_ID>211</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairFalseConfirm"));
        }

        [Fact]
        public void RevisitCanBeHandedToTheManagersAndABillReturnedToItsCentre()
        {
            _site.Bill("221", "03", "12", Unsettled);
            // A plain GET with OpType=TurnToManager does the hand-over, with no form post.
            _site.Get("WebUpdatePage.aspx?Source=RevisitDoubtBill&ID=221&OpType=TurnToManager");
            Assert.Equal("13|转管理科处理", Field("221", "RP_BILL_STATUS") + "|" + Field("221", "RP_REVISIT_NOTE"));

            Assert.Contains("<FIELD_NAME>RP_MANAGE_NOTE</FIELD_NAME>", _site.Get("WebUpdatePage.aspx?Source=ReturnCenter", Posted("221", "<RP_MANAGE_NOTE></RP_MANAGE_NOTE>")));
            _site.Redirect("WebUpdatePage.aspx?Source=ReturnCenter", Posted("221", "<RP_MANAGE_NOTE>再查</RP_MANAGE_NOTE>"));
            // Returning the bill to its centre puts the status back to 11, the status at which a
            // doubtful bill waits for the centre's answer.
            Assert.Equal("11", Field("221", "RP_BILL_STATUS"));
        }

        [Fact]
        public void FalseBillIsFinedAndConfirmedOrPutOnHold()
        {
            _site.Bill("231", "04", "13", Unsettled);
            Assert.Contains("<RP_ID>231</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairFalseConfirm"));
            // The put-on-hold page redirects to the given RetURL and marks RP_IS_WAIT.
            Assert.Equal("/list", _site.Redirect("WebInitPage.aspx?Source=WaitProcessPage&ID=231&RetURL=/list"));
            Assert.Equal("1", Field("231", "RP_IS_WAIT"));

            // A negative fine is rejected on RP_PENALIZE_FEE, and the accepted fine of 50 is
            // checked through the four joined columns 04|06|1|1.
            Assert.Contains("<FIELD_NAME>RP_PENALIZE_FEE</FIELD_NAME>", _site.Get("WebUpdatePage.aspx?Source=AmerceBill", Posted("231", "<RP_PENALIZE_FEE>-5</RP_PENALIZE_FEE>")));
            _site.Redirect("WebUpdatePage.aspx?Source=AmerceBill", Posted("231", "<RP_PENALIZE_FEE>50</RP_PENALIZE_FEE>"));
            Assert.Equal("04|06|1|1", Field("231", "RP_BILL_TYPE") + "|" + Field("231", "RP_BILL_STATUS") + "|" + Field("231", "RP_CONFIRM_JIESUAN") + "|" + Field("231", "RP_PENALIZE_MAN"));
        }

        [Fact]
        public void ADoubtIsSetTrueBeforeSettlementAndToppedUpAfterIt()
        {
            _site.Bill("241", "03", "13", Unsettled);
            _site.Bill("242", "03", "13", Settled);
            // Before settlement a doubt can be set true but not topped up, and bill 242, already
            // settled, shows the reverse.
            Assert.Contains("不能补款", _site.Get("WebUpdatePage.aspx?Source=CompensateBill&ID=241"));
            Assert.Contains("<RP_ID>241</RP_ID>", _site.Get("WebUpdatePage.aspx?Source=SetTrueBill&ID=241"));
            _site.Redirect("WebUpdatePage.aspx?Source=SetTrueBill", Posted("241", "<RP_DOUBTTOTRUE_NOTE>属实</RP_DOUBTTOTRUE_NOTE>"));
            Assert.Equal("01", Field("241", "RP_BILL_TYPE"));

            Assert.Contains("不能直接置真单", _site.Get("WebUpdatePage.aspx?Source=SetTrueBill&ID=242"));
            Assert.Contains("<RP_ID>242</RP_ID>", _site.Get("WebUpdatePage.aspx?Source=CompensateBill&ID=242"));
            _site.Redirect("WebUpdatePage.aspx?Source=CompensateBill", Posted("242", "<RP_COMPENSATE_FEE>20</RP_COMPENSATE_FEE>"));
            Assert.Equal("01|05", Field("242", "RP_BILL_TYPE") + "|" + Field("242", "RP_BILL_STATUS"));
        }

        [Fact]
        public void TrueBillsAreConfirmedOneByOneOrInABatchAndMayBeDeducted()
        {
            _site.Bill("251", "01", "01", Unsettled);
            _site.Bill("252", "01", "01", Unsettled);
            _site.Bill("253", "01", "01", Unsettled, "0302");
            Assert.Contains("<RP_ID>251</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairTrueConfirm"));
            // A non-numeric amount like this one is rejected with a range error, and RP_DETAIN_MAN
            // stays empty, showing nothing was written.
            Assert.Contains("<ERROR_VALUE>扣款金额超出范围</ERROR_VALUE>", _site.Get("WebUpdatePage.aspx?Source=DeductTrueBill", Posted("251", "<RP_DETAIN_FEE>12,5元</RP_DETAIN_FEE>")));
            Assert.Equal("", Field("251", "RP_DETAIN_MAN"));
            _site.Redirect("WebUpdatePage.aspx?Source=DeductTrueBill", Posted("251", "<RP_DETAIN_FEE>10</RP_DETAIN_FEE>"));
            Assert.Equal("1", Field("251", "RP_DETAIN_MAN"));

            // Confirming one bill redirects to the true-bill list and sets status 06 and
            // RP_CONFIRM_JIESUAN to 1.
            Assert.Equal("/Library/WebListPage.aspx?Source=RepairTrueConfirm", _site.Redirect("WebInitPage.aspx?Source=ConfirmRepairTruePage&ID=251"));
            Assert.Equal("06|1", Field("251", "RP_BILL_STATUS") + "|" + Field("251", "RP_CONFIRM_JIESUAN"));
            // The escaped batch condition names centre 0301, so 252, seeded without a centre
            // argument, is confirmed, 251 keeps 06, and 253, seeded for 0302, keeps 01.
            _site.Redirect("WebInitPage.aspx?Source=BatchConfirmRepairPage&condition=" + Uri.EscapeDataString("RP_CENTER_ID = '0301' AND RP_CODE LIKE 'KTWX~'"));
            Assert.Equal("06|06|01", Field("252", "RP_BILL_STATUS") + "|" + Field("251", "RP_BILL_STATUS") + "|" + Field("253", "RP_BILL_STATUS"));
            Assert.DoesNotContain("<RP_ID>252</RP_ID>", _site.Get("WebListPage.aspx?Source=RepairTrueConfirm"));
        }
    }
}
