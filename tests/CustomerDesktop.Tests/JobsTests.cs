/*
 * Drives the customer desktop program the way a user would, one job per test, each against a
 * QUICKN database built fresh from the schema. A Desk opens FrmMain after SavedLogin has written
 * the registry login the start reads, then sets control text, raises clicks and Enter keys, and
 * answers dialogs through OnDialog. Scalar is the only path to the database: it reads results back
 * and sets up rows that the program then reacts to, such as a day off, a balance or an order
 * status. Delivered seeds finished orders for the mileage, signature, settlement and export tests.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CUSTOMER;
using Microsoft.Win32;
using Xunit;

namespace CustomerDesktop.Tests
{
    public class JobsTests : System.IDisposable
    {
        // Each job starts on a new QUICKN, as a first run does.
        readonly Quickn _database = new Quickn();

        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts its own server and this
        /// stops it once the test ends.
        /// </summary>
        public void Dispose() => _database.Dispose();

        [Fact]
        public void StartChecksTheVersionFillsCombosAndLogsInWithTheSavedAccount()
        {
            // Written before the Desk is built, because the form reads the saved login as it
            // starts; a known account leaves the tabs enabled without any click.
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                Assert.Empty(desk.Messages);
                // These counts and the branch in the title come from the rows the schema script
                // loads.
                Assert.Equal(2, desk.Get<ComboBox>("cbobank").Items.Count);
                Assert.Equal(4, desk.Get<ComboBox>("F_ETC1").Items.Count);
                Assert.StartsWith("00001:본점", desk.Form.Text);
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
                Assert.True(desk.Get<TabPage>("tabPage6").Enabled);
            }
        }

        [Fact]
        public void LoginRefusesAWrongPassword()
        {
            // An empty saved login makes the start refuse the account, so the tabs stay disabled
            // until the form's own login succeeds.
            Desk.SavedLogin("", "");
            using (var desk = new Desk())
            {
                Assert.Contains(desk.Messages, m => m.Contains("인증된 고객이 아닙니다"));
                desk["f_user_id"] = "demo";
                desk["f_user_pwd"] = "wrong";
                desk.Click("cmdLogin");
                Assert.Contains(desk.Messages, m => m.Contains("잘못되었습니다"));
                Assert.False(desk.Get<TabPage>("tabPage1").Enabled);

                // A correct password enables the tabs, and the login is written back to the
                // registry with the password not stored as typed.
                desk["f_user_pwd"] = "1234";
                desk.Click("cmdLogin");
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
                Assert.Equal("demo", Registry.CurrentUser.OpenSubKey("MetroCust").GetValue("EMAIL"));
                Assert.NotEqual("1234", Registry.CurrentUser.OpenSubKey("MetroCust").GetValue("HPNO"));
            }
            // The next start logs in with the saved, encrypted password.
            using (var desk = new Desk())
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
        }
    
        /// <summary>
        /// Opens a new connection from App.config's QUICKN string on every call and closes it when
        /// done. It serves both queries and updates; for an update, ExecuteScalar returns null and
        /// the result is ignored.
        /// </summary>
        static object Scalar(string sql)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["QUICKN"].ConnectionString))
            {
                connection.Open();
                return new System.Data.SqlClient.SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void OrderIsEnteredWithPostalSearchAndTariffThenListed()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // Only the postal search dialog gets an answer; any other dialog is left for Desk
                // to close after its ten-second limit.
                desk.OnDialog = dialog => (dialog as FrmPost)?.Pick();
                desk["t_dong"] = "명동";
                desk.Enter("t_dong");
                // The address the postal pick fills in ends with a space, so the expected value
                // keeps it.
                Assert.Equal("서울 중구 명동1가 ", desk["t_addr"]);
                desk["t_dong1"] = "역삼";
                desk.Enter("t_dong1");
                Assert.Equal("06236", desk["t_postno1"]);
                // The two coordinate pairs and the option chosen in F_ETC1 set the fare; the test
                // only checks the fare the form shows.
                desk["t_lat"] = "37.5636"; desk["t_lng"] = "126.9826";
                desk["t_lat1"] = "37.5000"; desk["t_lng1"] = "127.0365";
                desk.Get<ComboBox>("F_ETC1").SelectedIndex = 1;
                Assert.Equal("15,000", desk["T_FARE"]);

                // The count taken before the refused orders proves that none of them adds a row.
                int orders = System.Convert.ToInt32(Scalar("select count(*) from N_ORDER"));
                // This payment option is refused with an under-development message before anything
                // is saved.
                desk.Get<ComboBox>("F_ETC3").SelectedIndex = 2;
                desk.Click("cmdOrder");
                Assert.Contains(desk.Messages, m => m.Contains("개발중입니다"));
                Assert.Equal(orders, System.Convert.ToInt32(Scalar("select count(*) from N_ORDER")));

                // Prepaid cash (6) needs a balance that covers the fare: 50,000 covers 15,000.
                Scalar("update N_CUSTOMER set f_cust_amt = 1000 where f_seq = 1");
                desk.Get<ComboBox>("F_ETC3").SelectedIndex = 3;
                desk.Click("cmdOrder");
                Assert.Contains(desk.Messages, m => m.Contains("캐쉬 금액이 부족합니다"));
                Scalar("update N_CUSTOMER set f_cust_amt = 50000 where f_seq = 1");

                // Today's date in yyyymmdd form (convert style 112) marks a day off, so an order
                // placed today is refused; the row is deleted once that is checked.
                Scalar("insert into N_DAYOFF values (convert(varchar,getdate(),112))");
                desk.Get<ComboBox>("F_ETC3").SelectedIndex = 0;
                desk.Click("cmdOrder");
                Assert.Contains(desk.Messages, m => m.Contains("휴무입니다"));
                Assert.Equal(orders, System.Convert.ToInt32(Scalar("select count(*) from N_ORDER")));
                Scalar("delete N_DAYOFF");

                // With the day off removed and option 0 chosen, the order goes through. Desk
                // answers the confirmation with Yes, and the form switches to the list tab; if it
                // does not, the messages seen so far become the failure text.
                desk.Click("cmdOrder");
                Assert.True(desk.Get<TabControl>("tabControl1").SelectedIndex == 1, string.Join(" | ", desk.Messages));
                Assert.Contains(desk.Messages, m => m.Contains("접수하시겠습니까?"));
                // Ordering by f_seq descending reads the newest order, which is the one just
                // saved.
                Assert.Equal("명동1가", Scalar("select F_CUST_ADDRDONGNM1 from N_ORDER order by f_seq desc"));

                desk.Click("cmdInq");
                var list = desk.Get<DataGridView>("dataGridView1");
                Assert.Equal("명동1가", list.Rows[0].Cells["F_CUST_ADDRDONGNM1"].Value);

                // Loaded back from the list, edited, then cancelled while still waiting.
                string seq = list.Rows[0].Cells["F_SEQ"].Value.ToString();
                // OnCellDoubleClick is protected, so it is called through reflection. Row 0 loads
                // that order back into the form, which puts the order's f_seq in T_DAY_SEQ and
                // relabels the order button, so the next click updates the order instead of adding
                // one.
                typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new DataGridViewCellEventArgs(0, 0) });
                Assert.Equal(seq, desk["T_DAY_SEQ"]);
                Assert.Equal("수정", desk["cmdOrder"]);
                desk["t_bigo"] = "경비실 맡김";
                desk.Click("cmdOrder");
                Assert.Equal("경비실 맡김", Scalar("select F_ORDER_BIGO from N_ORDER where f_seq = " + seq));

                // Status '02' makes the cancel refuse with the already-dispatched message; with
                // status '01' restored, the cancel goes through and leaves status '18'.
                Scalar("update N_ORDER set f_status = '02' where f_seq = " + seq);
                typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new DataGridViewCellEventArgs(0, 0) });
                desk.Click("cmdCancel");
                Assert.Contains(desk.Messages, m => m.Contains("이미 배차되었습니다"));
                Scalar("update N_ORDER set f_status = '01' where f_seq = " + seq);
                desk.Click("cmdCancel");
                Assert.Equal("18", Scalar("select f_status from N_ORDER where f_seq = " + seq));
            }
        }
    
        [Fact]
        public void MemberRegistersThenWithdrawsFromTheBalance()
        {
            // No saved account, so the member page is filled in as a new member would fill it.
            Desk.SavedLogin("", "");
            using (var desk = new Desk())
            {
                desk.OnDialog = dialog => (dialog as FrmPost)?.Pick();
                desk["txtemail"] = "new@example.com";
                desk["txtpwd"] = "pw";
                desk["txthpno"] = "010-5555-6666";
                desk["txtname"] = "이신규";
                desk["f_dong2"] = "종로";
                desk.Enter("f_dong2");
                desk["f_addr2_d"] = "3층";
                // The new member is saved with the address from the postal pick plus the detail
                // line. Clicking login straight after that enables the tabs.
                desk.Click("cmdMemSave");
                Assert.Contains(desk.Messages, m => m.Contains("저장되었습니다"));
                Assert.Equal("서울 종로구 종로1가 ", Scalar("select F_CUST_ADDR from N_CUSTOMER where F_CUST_EMAIL = 'new@example.com'"));
                desk.Click("cmdLogin");
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
            }

            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // The withdrawal dialog is answered with 10,000. The form's balance then reads
                // 40,000, and N_MILEOUT holds the 10,000 for customer 1.
                desk.OnDialog = dialog => (dialog as FrmMileOut)?.Withdraw("10,000");
                desk.Click("button13");
                Assert.Equal("40,000", desk["txtamt"]);
                Assert.Equal(10000, System.Convert.ToInt32(Scalar("select f_amt from N_MILEOUT where f_cust_seq = 1")));
            }
        }

        [Fact]
        public void MemberEditsTheirDetailsAndKeepsTheirCoordinates()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // The company name that the account is loaded with, as it comes from the schema
                // data.
                Assert.Equal("예시물류", desk["txtcompnm"]);
                desk["txtcompnm"] = "예시물류 본사";
                // The password field is filled with the account's password before the details are
                // saved.
                desk["txtpwd"] = "1234";
                desk["f_addr2_d"] = "2층";
                desk.Click("cmdMemSave");
                Assert.Equal("예시물류 본사", Scalar("select F_CUST_COMPNM from N_CUSTOMER where f_seq = 1"));

                desk.OnDialog = dialog =>
                {
                    if (!(dialog is FrmMap map)) return;
                    // The first text box found in the map window gets the new latitude before
                    // Save.
                    Desk.Controls(map).OfType<TextBox>().First().Text = "37.5700";
                    map.Save();
                };
                // The first loop waits up to ten seconds for the map window to open and the second
                // up to ten seconds for it to close. Both keep pumping messages with DoEvents,
                // because Desk's answering timer only runs while messages are processed.
                desk.Click("button4");
                // The map window is not modal: it is answered while the form's messages run.
                for (var until = System.DateTime.Now.AddSeconds(10); System.DateTime.Now < until && Application.OpenForms.OfType<FrmMap>().Any() == false; System.Threading.Thread.Sleep(50))
                    Application.DoEvents();
                for (var until = System.DateTime.Now.AddSeconds(10); System.DateTime.Now < until && Application.OpenForms.OfType<FrmMap>().Any(); System.Threading.Thread.Sleep(50))
                    Application.DoEvents();
                // The saved latitude is compared to four decimal places.
                Assert.Equal(37.57, System.Convert.ToDouble(Scalar("select F_LAT from N_CUSTOMER where f_seq = 1")), 4);
            }
        }

        [Fact]
        public void NoticesAndThePurchaseCalculator()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // The notice list is loaded from the schema's single notice; a click on the grid
                // with a cell selected shows that notice's title.
                desk.Click("cmdInq1");
                var notices = desk.Get<DataGridView>("dataGridView2");
                Assert.Equal(1, notices.Rows.Count);
                notices.CurrentCell = notices.Rows[0].Cells["f_title"];
                desk.Click("dataGridView2");
                Assert.Equal("설 연휴 안내", desk["t_title"]);

                // The two quantity choices give the total the calculator shows and turn b_cnt
                // light yellow.
                desk.Get<ComboBox>("t_cnt").SelectedIndex = 2;
                desk.Get<ComboBox>("t_cnt2").SelectedIndex = 1;
                Assert.Equal(Color.LightYellow, desk.Get<Button>("b_cnt").BackColor);
                Assert.Equal("20,700", desk["t_totamt"]);
            }
        }
    
        /// <summary>
        /// The signature text stored with each delivered order. The sign dialog is expected to show
        /// it as an image one pixel wide.
        /// </summary>
        const string Dot = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==";

        /// <summary>
        /// A delivered order of the customer's for today, with the receiver's signature and the
        /// zero extra fees that an order is saved with.
        /// </summary>
        static void Delivered(int customer, int fee, int mileage)
        {
            // Values are built into the SQL text. The date is today in yyyymmdd form, and the
            // extra fees F_ORDER_TFEE and F_ORDER_ADDFEE are zero.
            Scalar("insert into N_ORDER (F_BRAN_CD, F_ORDER_DTE, F_ORDER_TIME, F_STATUS, F_CUSTOMER_SEQ, F_CUST_ADDRDONGNM1, F_CUST_ADDRDONGNM2, F_ORDER_TOTFEE, F_ORDER_TFEE, F_ORDER_ADDFEE, F_CUST_MILEAGE, F_ETC4, F_SIGN) " +
                   "values ('00001', convert(varchar,getdate(),112), '0930', '16', " + customer + ", N'명동1가', N'역삼동', " + fee + ", 0, 0, " + mileage + ", '1', '" + Dot + "')");
        }

        [Fact]
        public void MileageListSignatureAndDepartmentSettlement()
        {
            // Two orders for two accounts: 15,000 for customer 1 and 8,000 for customer 2.
            Delivered(1, 15000, 150);
            Delivered(2, 8000, 80);
            // The account's staff member is linked to another account as well.
            Scalar("insert into N_CUSTOMER_DEPT values (3, 2)");
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // The mileage list covers both accounts through the staff link, so its total is
                // 15,000 + 8,000 = 23,000 and it includes customer 2's destination.
                desk.Click("button12");
                Assert.Equal("23,000", desk["txttotamt2"]);
                Assert.Contains(desk.Get<DataGridView>("dataGridView4").Rows.Cast<DataGridViewRow>(), row => (string)row.Cells["F_ADDRDONGNM2"].Value == "역삼동");

                System.Drawing.Image signature = null;
                // The dialog's image is kept for the check and the dialog is closed, so Desk's
                // ten-second close never comes into play.
                desk.OnDialog = dialog => { if (dialog is FrmSign sign) { signature = sign.Signature; sign.Close(); } };
                desk.Click("cmdInq");
                var list = desk.Get<DataGridView>("dataGridView1");
                // Clicking column 3 of the first order row opens the sign dialog.
                list.CurrentCell = list.Rows[0].Cells[3];
                var cellClick = typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                cellClick.Invoke(list, new object[] { new DataGridViewCellEventArgs(3, 0) });
                Assert.Equal(1, signature.Width);

                // The settlement list's first row is the account's own staff member.
                desk.Click("button16");
                var own = desk.Get<DataGridView>("dataGridView8");
                Assert.Equal("홍길동", own.Rows[0].Cells["f_cust_prsnm1"].Value);

                // The account's row shows its summary; a row of the summary shows its orders.
                own.CurrentCell = own.Rows[0].Cells[1];
                cellClick.Invoke(own, new object[] { new DataGridViewCellEventArgs(1, 0) });
                var summary = desk.Get<DataGridView>("dataGridView10");
                Assert.Equal("23,000", desk["tamt1"]);
                // In the summary, the row for that staff member opens the orders behind it, where
                // the first fee is customer 1's 15,000.
                summary.CurrentCell = summary.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["d_cust_prs"].Value == "홍길동").Cells[1];
                cellClick.Invoke(summary, new object[] { new DataGridViewCellEventArgs(1, summary.CurrentCell.RowIndex) });
                Assert.Equal("15,000", desk.Get<DataGridView>("dataGridView11").Rows[0].Cells["d_ORDER_TOTFEE"].Value);
            }
        }
    
        [Fact]
        public void AddressBookSavesAndPicksIntoTheOrder()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                // Filled inside the dialog so the number of rows the list had can be checked after
                // the dialog closes.
                int rowsSeen = 0;
                desk.OnDialog = dialog =>
                {
                    if (!(dialog is FrmCust book)) return;
                    Desk.Of<TextBox>(book, "t_comp").Text = "한빛상사";
                    Desk.Of<TextBox>(book, "t_name").Text = "최수신";
                    Desk.Of<TextBox>(book, "t_hpno").Text = "010-7777-8888";
                    Desk.Of<TextBox>(book, "T_ADDRDONGNM").Text = "역삼동";
                    Desk.Of<TextBox>(book, "T_ADDR").Text = "서울 강남구 역삼동 9";
                    // Saving the same entry twice leaves a single row in N_CUSTOMER_CUST, as the
                    // count check below shows.
                    Desk.Raise(Desk.Of<Button>(book, "button1"), "OnClick", System.EventArgs.Empty);
                    Desk.Raise(Desk.Of<Button>(book, "button1"), "OnClick", System.EventArgs.Empty);
                    var list = Desk.Of<DataGridView>(book, "dataGridView1");
                    rowsSeen = list.Rows.Count;
                    var saved = list.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["F_CUST_COMPNM"].Value == "한빛상사");
                    list.CurrentCell = saved.Cells["F_CUST_COMPNM"];
                    // Double-clicking the saved row picks it into the order, which fills the
                    // receiver's address with a trailing space.
                    Desk.Raise(list, "OnDoubleClick", System.EventArgs.Empty);
                };
                desk.Click("button10");
                Assert.True(rowsSeen >= 2);
                Assert.Equal("서울 강남구 역삼동 9 ", desk["t_addr1"]);
                Assert.Equal("한빛상사", Scalar("select F_CUST_COMPNM from N_CUSTOMER_CUST where F_CUST_PRS = N'최수신'"));
                Assert.Equal(1, System.Convert.ToInt32(Scalar("select count(*) from N_CUSTOMER_CUST where F_CUST_PRS = N'최수신'")));

                // The shared list of the department store's customers, picked as the sender.
                desk.OnDialog = dialog =>
                {
                    if (!(dialog is FrmCust book)) return;
                    // button5 loads the shared list. Its first row's company becomes the sender
                    // company in T_COMPNM.
                    Desk.Raise(Desk.Of<Button>(book, "button5"), "OnClick", System.EventArgs.Empty);
                    var list = Desk.Of<DataGridView>(book, "dataGridView1");
                    list.CurrentCell = list.Rows[0].Cells["F_CUST_COMPNM"];
                    Desk.Raise(list, "OnDoubleClick", System.EventArgs.Empty);
                };
                desk.Click("button9");
                Assert.Equal("예시백화점", desk["T_COMPNM"]);
            }
        }
    
        /// <summary>
        /// What the user does in the save dialog: types the file's name and saves.
        /// </summary>
        static void SaveAs(Form dialog, string file)
        {
            // Anything but the framework's save dialog is ignored. The editable combo box is the
            // file-name field, which the drop-down-only type filter box is not.
            if (dialog.GetType().Name != "DialogForm") return;
            Desk.Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = file;
            Desk.Controls(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        /// <summary>
        /// Reads the saved file as XML and collects the text of every Data element by local name,
        /// so the spreadsheet namespace does not matter.
        /// </summary>
        static System.Collections.Generic.List<string> Cells(string file) =>
            System.Xml.Linq.XDocument.Load(file).Descendants().Where(e => e.Name.LocalName == "Data").Select(e => e.Value).ToList();

        /// <summary>
        /// cmdExl saves the order list. button12 loads the mileage list and button11 saves it, each
        /// file through its own save answer. The files are read only after the form is closed.
        /// </summary>
        [Fact]
        public void OrderAndMileageListsAreExportedToFilesASpreadsheetOpens()
        {
            Delivered(1, 12000, 120);
            string orders = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xls");
            string mileage = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xls");
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                desk.OnDialog = dialog => SaveAs(dialog, orders);
                desk.Click("cmdExl");
                desk.Click("button12");
                desk.OnDialog = dialog => SaveAs(dialog, mileage);
                desk.Click("button11");
            }
            // The order file holds the column header and the 12,000 fee formatted with a comma,
            // and the mileage file holds the destination and the 120 mileage.
            Assert.Contains("출발지", Cells(orders));
            Assert.Contains("12,000", Cells(orders));
            Assert.Contains("역삼동", Cells(mileage));
            Assert.Contains("120", Cells(mileage));
        }
    }
}
