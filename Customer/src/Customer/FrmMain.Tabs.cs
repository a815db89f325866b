/*
 * Builds the main window's start-up, tab switching and several order screens on top of a database
 * helper and a set of dialog forms. When the form is first shown, it checks the stored program
 * version and may launch an updater. It then either restores the saved login or sends the user to
 * the registration tab, and sets the default months and dates. Other handlers open dialogs to pick
 * addresses, customers, signatures or mileage payouts and copy the results into the form's fields.
 * The remaining handlers build SQL text from the date pickers and the customer key v_SEQ, fill
 * grids from the result and total their counts and amounts.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security;
using System.Drawing.Drawing2D;

namespace CUSTOMER
{
    public partial class FrmMain : Form
    {
        //폼이 시작될 때 이벤트
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            // 알림 버튼 숨기기
            cmdNew.Visible = false;
            cmdCancel.Visible = false;
            // 업데이트
            DBCONN db = new DBCONN();
            db.Open();
            // Reads the published version row for this program. Only the first row's f_version is
            // compared with v_version, so any difference, older or newer, starts the updater.
            string strSql = "Select a.f_gbn ,a.f_pgm,a.f_version"
                   + " from N_VERSION A with(nolock) "
                   + " where a.f_gbn = '5' "
                   ;
            DataSet ds = new DataSet();
            ds = db.GetDataSet(strSql);

            if (ds.Tables[0].Rows.Count > 0)
            {
                // The updater is started alongside this form and is not waited on, so loading
                // carries on while it runs.
                if (v_version != ds.Tables[0].Rows[0]["f_version"].ToString())
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.UseShellExecute = true;
                    // The updater must sit in the application's own base directory; the path is
                    // built by plain concatenation, which relies on BaseDirectory ending in a
                    // separator.
                    p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "CUSTUPDATE.exe";
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    p.Start();
                }
                db.Close();
            }
            else
            {
                db.Close();
            }

            // The data grid is loaded before the tabs are locked and before the login is checked,
            // so it cannot depend on logindata having run.
            dataview();

            // Tabs 1, 2 and 4 start disabled here, and nothing in this method enables them again.
            // The only tab enabled here is tabPage3, and only when no email is stored.
            this.tabPage1.Enabled = false;
            this.tabPage2.Enabled = false;
            this.tabPage4.Enabled = false;
            // An empty stored email means the customer has never registered. In that case the user
            // is sent to tab index 2 and logindata is never called.
            if (getReg("EMAIL") == "")
            {
                MessageBox.Show("인증된 고객이 아닙니다");
                this.tabPage3.Enabled = true;
                tabControl1.SelectedIndex = 2;
            }
            else
            {
                f_user_id.Text = getReg("EMAIL");
                f_user_pwd.Text = getReg("HPNO");
                // Saved encrypted by setReg; a password saved before that is used as it is.
                try
                {
                    f_user_pwd.Text = System.Text.Encoding.UTF8.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(f_user_pwd.Text), null, System.Security.Cryptography.DataProtectionScope.CurrentUser));
                }
                catch
                {
                }

                // The saved id and password are loaded into the login boxes before logindata runs,
                // so logindata reads them from the controls.
                logindata();
            }

            if (getReg("r_dong1") == "")
            {

            }
            else
            {
            }


            // Maps the two-digit month text in v_mm to the list index, for example "07" gives
            // index 6. Any other value, such as "7" without the leading zero, leaves s_month5's
            // selection unchanged.
            switch(v_mm)
            {
                case "01" :
                    s_month5.SelectedIndex = 0;
                    break;
                case "02":
                    s_month5.SelectedIndex = 1;
                    break;
                case "03":
                    s_month5.SelectedIndex = 2;
                    break;
                case "04":
                    s_month5.SelectedIndex = 3;
                    break;
                case "05":
                    s_month5.SelectedIndex = 4;
                    break;
                case "06":
                    s_month5.SelectedIndex = 5;
                    break;
                case "07":
                    s_month5.SelectedIndex = 6;
                    break;
                case "08":
                    s_month5.SelectedIndex = 7;
                    break;
                case "09":
                    s_month5.SelectedIndex = 8;
                    break;
                case "10":
                    s_month5.SelectedIndex = 9;
                    break;
                case "11":
                    s_month5.SelectedIndex = 10;
                    break;
                case "12":
                    s_month5.SelectedIndex = 11;
                    break;
            }

            // All four date fields start on today's date, in the short date format of the current
            // culture.
            DateTime now = System.DateTime.Now;
            T_REGDTED.Text = now.ToShortDateString();
            T_REGDTED1.Text = now.ToShortDateString(); ;
            T_REGDTE.Text = now.ToShortDateString();
             
            T_REGDTE1.Text = now.ToShortDateString();
                    
            T_ORDERGBN.Enabled = false;
            // F_ETC3_SelectedIndexChanged does nothing while count is zero, so selection changes
            // made while the form is still setting up are not checked against the payment rule.
            count = count + 1;
            // Check runs only after count has been raised, so any F_ETC3 change it causes is
            // already checked against the payment rule.
            Check();

            // Every menu item shares one handler, which picks its action by the item's Text.
            // Renaming an item here without changing the matching case in imgClickEventHandler
            // makes that item do nothing.
            imgCalendar5.ContextMenu = new System.Windows.Forms.ContextMenu(new MenuItem[] {
                new MenuItem("오늘", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("어제", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("최근3일", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("최근1주일", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("최근3개월", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("지난달", new System.EventHandler(imgClickEventHandler)),
                new MenuItem("이번달", new System.EventHandler(imgClickEventHandler))});
        }

        //날짜 선택버튼 클릭시.
        private void imgClickEventHandler(object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            DateTime Yes = now.AddDays(-1);

            // The handler is only attached to the MenuItems above. If any other sender is used,
            // menuItem becomes null and reading Text throws.
            MenuItem menuItem = sender as MenuItem;
            String str = menuItem.Text;
            switch (str)
            {
                case "오늘":
                    {
                        this.T_REGDTED.Text = now.ToShortDateString();
                        T_REGDTED1.Text = now.ToShortDateString();
                        break;
                    }
                case "어제":
                    {
                        this.T_REGDTED.Text = Yes.ToShortDateString();
                        T_REGDTED1.Text = Yes.ToShortDateString();
                        break;
                    }
                // Start date is four days before today and end date is yesterday. For example, on
                // the 10th this sets the range from the 6th to the 9th.
                case "최근3일":
                    {
                        DateTime past = now.AddDays(-4);
                        this.T_REGDTED.Text = past.ToShortDateString();
                        T_REGDTED1.Text = Yes.ToShortDateString();
                        break;
                    }
                // Start is seven days back and end is yesterday, so on the 10th the range runs
                // from the 3rd to the 9th.
                case "최근1주일":
                    {
                        DateTime past = now.AddDays(-7);
                        this.T_REGDTED.Text = past.ToShortDateString();
                        T_REGDTED1.Text = Yes.ToShortDateString();
                        break;
                    }

                // AddMonths clamps to the month's length: on May 31 the start becomes Feb 28 or
                // 29, and the end is May 30.
                case "최근3개월":
                    {
                        DateTime past = now.AddMonths(-3);
                        this.T_REGDTED.Text = past.ToShortDateString();
                        T_REGDTED1.Text = Yes.ToShortDateString();
                        break;
                    }
                // Moves back a month, then to that month's first day, then adds one month and
                // removes one day to reach its last day. From March 15 this gives Feb 1 to Feb 28,
                // or Feb 29 in a leap year, and month lengths need no table.
                case "지난달":
                    {
                        DateTime up_month = now.AddMonths(-1);
                        //달의 첫번째 날
                        DateTime up_month_first_day = up_month.AddDays(1 - up_month.Day);
                        this.T_REGDTED.Text = up_month_first_day.ToShortDateString();
                        //달의 마지막 날
                        DateTime up_month_last = up_month_first_day.AddMonths(1);
                        DateTime up_month_last_day = up_month_last.AddDays(-1);
                        T_REGDTED1.Text = up_month_last_day.ToShortDateString();
                        break;
                    }
                case "이번달":
                    {
                        // The same first-day and last-day steps are applied to the current month.
                        // From April 20 this gives April 1 to April 30, even though later days
                        // have not come yet.
                        DateTime up_month_first_day = now.AddDays(1 - now.Day);
                        //달의 첫번째 날
                        
                        this.T_REGDTED.Text = up_month_first_day.ToShortDateString();
                        //달의 마지막 날
                        DateTime up_month_last = up_month_first_day.AddMonths(1);
                        DateTime up_month_last_day = up_month_last.AddDays(-1);
                        this.T_REGDTED1.Text = up_month_last_day.ToShortDateString();
                        break;
                    }

            }
        }

        private void F_ETC3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // count is raised only in FrmMain_Shown, so this check is skipped during start-up.
            if (count > 0)
            {

                // Index 1 of F_ETC3 is refused unless the customer's v_PAY_GBN is "2". The
                // selection is then pushed back to index 0.
                if (v_PAY_GBN != "2")
                {
                    // Comparing the index's text with "1" is the same as testing SelectedIndex ==
                    // 1.
                    if (F_ETC3.SelectedIndex.ToString().Equals("1"))
                    {
                        MessageBox.Show("신용결제를 사용하실 수 없습니다.월결제상담문의 1800-0000");
                        F_ETC3.SelectedIndex = 0;
                    }
                }
            }
            

        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // T_DAY_SEQ holds the order key chosen elsewhere; tabControl1_SelectedIndexChanged
            // clears it on every tab change.
            if (T_DAY_SEQ.Text == "")
            {
                MessageBox.Show("취소할 오더를 선택하세요");
            }
            else
            {
                String f_amt = "";
                String strSql = "";
                String f_status = "";
                DBCONN db;
                DataSet ds;
                // Single quotes in the key are doubled so the value stays inside the quoted
                // literal of the queries below.
                String f_seq = T_DAY_SEQ.Text.Replace("'", "''");

                // Answering No returns before any database work is done.
                if (MessageBox.Show("오더취소를 하시겠습니까?", "오더취소", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                }
                else
                {
                    return;
                }

                db = new DBCONN();
                db.Open();
                strSql = " SELECT isnull(F_ORDER_TOTFEE,0) as f_amt,f_status from n_order with(nolock) ";
                strSql = strSql + "   where f_seq = '" + f_seq + "'  ";

                ds = db.GetDataSet(strSql);
                // If more than one row matches, the loop keeps only the last row's amount and
                // status.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        f_amt = ds.Tables[0].Rows[i]["f_amt"].ToString();
                        f_status = ds.Tables[0].Rows[i]["f_status"].ToString();
                    }
                }

                // Only orders whose status is "00" or "01" may be cancelled. A missing order
                // leaves f_status empty, so it is also refused, with the same message.
                if (f_status == "00" || f_status == "01")
                {
                }
                else
                {
                    MessageBox.Show("이미 배차되었습니다");
                    db.Close();
                    return;
                }



                // Cancelling only changes the status to "18"; the row itself stays in place.
                strSql = " UPDATE n_order  set ";
                strSql += "   f_status = '18'";
                strSql = strSql + "   where f_seq = '" + f_seq + "'";
                db.ExecuteSQL(strSql);
                db.Close();

                // 고객사의 마일리지 잔액 추출
                strSql = " SELECT isnull(f_cust_amt,0) as f_amt from n_customer with(nolock) ";
                strSql = strSql + "   where f_seq = '" + v_SEQ + "'  ";

                ds = db.GetDataSet(strSql);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        v_cust_amt = ds.Tables[0].Rows[i]["f_amt"].ToString();
                    }
                }

                // The "#,###" format puts in thousands separators, so 12345 becomes "12,345", but
                // a balance of 0 shows as an empty string.
                T_AMT.Text = string.Format("{0:#,###}", Convert.ToInt32(v_cust_amt));
                tabControl1.SelectedIndex = 1;
                // Switching to tab 1 and calling cmdInq_Click with null arguments reloads that
                // tab's list, so the cancelled order shows its new status.
                cmdInq_Click(null, null);
            }
        }

        private void panel5_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button6_Click(object sender, EventArgs e)
        {
            // With no fare, neither box changes. An empty mileage box is treated as 0 before the
            // arithmetic.
            if (T_FARE.Text.Length == 0 || T_FARE.Text == "")
            {
                return;
            }
            else
            {
                if (T_MILE.Text.Length == 0 || T_MILE.Text == "")
                {
                    T_MILE.Text = "0";
                }

                // Commas from the previous formatting are removed so Convert.ToInt32 can parse the
                // text.
                String f_amt = T_FARE.Text.Replace(",", "");
                String f_mile = T_MILE.Text.Replace(",", "");

                // Fare and mileage rise together by 1000. For example, 12,000 and 0 become 13,000
                // and 1,000.
                T_FARE.Text = string.Format("{0:#,###}", (Convert.ToInt32(f_amt) + 1000));
                T_MILE.Text = string.Format("{0:#,###}", (Convert.ToInt32(f_mile) + 1000));

            }

        }

        private void button8_Click(object sender, EventArgs e)
        {
            if (T_FARE.Text.Length == 0 || T_FARE.Text == "")
            {
                return;
            }
            else
            {
                if (T_MILE.Text.Length == 0 || T_MILE.Text == "")
                {
                    T_MILE.Text = "0";
                }

                String f_amt = T_FARE.Text.Replace(",", "");
                String f_mile = T_MILE.Text.Replace(",", "");

                // The decrease stops when mileage is below 1000, so mileage never goes below zero
                // through this button. The fare falls only in the same step as the mileage.
                if (Convert.ToDouble(f_mile) < 1000)
                {
                    return;
                }

                T_FARE.Text = string.Format("{0:#,###}", (Convert.ToInt32(f_amt) - 1000));
                T_MILE.Text = string.Format("{0:#,###}", (Convert.ToInt32(f_mile) - 1000));

            }
        }

        

        private void button9_Click(object sender, EventArgs e)
        {
            // FrmCust is given the customer key and authority so it can list the right entries. An
            // empty or null p_Addr after the dialog closes means nothing was chosen.
            FrmCust frm = new FrmCust();
            frm.p_Text = v_SEQ;
            frm.p_Auth = v_CUST_AUTH;
            frm.ShowDialog();
            if (frm.p_Addr != "" && frm.p_Addr != null)
            {
                try
                {
                    T_COMPNM.Text = frm.p_COMPNM;
                    T_DEPTNM.Text = frm.p_DEPT;
                    T_CUST_PRS.Text = frm.p_PRS;
                    T_CUST_TELNO.Text = frm.p_TELNO;
                    T_CUST_HPNO.Text = frm.p_HPNO;
                    // A trailing space is added after the trimmed address, leaving room for the
                    // detail text that follows it.
                    t_addr.Text = frm.p_Addr.Trim()  + " ";
                    t_addr_d.Text = frm.p_ADDR_DETAIL;
                    t_dong.Text = frm.p_Dongnm;
                    t_dongcd.Text = frm.p_Dong;
                    t_postno.Text = frm.p_Post;

                    t_lat.Text = frm.p_LAT;
                    t_lng.Text = frm.p_LNG;

                    t_distance.Text = Convert.ToString(Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text),
                                 Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text)));

                    // The method focuses t_addr_d before farecac1 runs, so after the fare is
                    // recalculated the cursor is in the address detail box.
                    t_addr_d.Focus();

                    farecac1();
                }
                catch
                {
                }
            }
            }


        private void button10_Click(object sender, EventArgs e)
        {
            FrmCust frm = new FrmCust();
            frm.p_Text = v_SEQ;
            frm.p_Auth = v_CUST_AUTH;
            frm.ShowDialog();
            if (frm.p_Addr != "" && frm.p_Addr != null)
            {
                try
                {
                    // Unlike button9, the destination's name, department, contact and address
                    // details go into form fields instead of text boxes. F_customerseq1 is
                    // cleared, so a previously linked customer key does not stay attached to the
                    // new address.
                    F_COMPNM1 = frm.p_COMPNM;
                    F_DEPTNM1 = frm.p_DEPT;
                    s_CUST_PRS1 = frm.p_PRS;
                    s_CUST_TELNO1 = frm.p_TELNO;
                    s_CUST_HPNO1 = frm.p_HPNO;
                    s_CUST_ADDR2_DETAIL = frm.p_ADDR_DETAIL;
                    t_addr1.Text = frm.p_Addr.Trim() + " ";
                    t_dong1.Text = frm.p_Dongnm;
                    t_dongcd1.Text = frm.p_Dong;
                    t_postno1.Text = frm.p_Post;
                    F_customerseq1 = "";
                    t_lat1.Text = frm.p_LAT;
                    t_lng1.Text = frm.p_LNG;

                    t_distance.Text = Convert.ToString(Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text),
                                 Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text)));
                    t_addr_d1.Focus();

                    farecac1();

                }
                catch
                {
                }
            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
            FrmUse frm = new FrmUse();
            frm.ShowDialog();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab index 6 is kept for authority "01". Other users are sent back to tab 0, and
            // because the index then differs, the maximize check below does not fire.
            if (tabControl1.SelectedIndex.ToString() == "6" && v_CUST_AUTH != "01")
            {
                tabControl1.SelectedIndex = 0;
                MessageBox.Show("권한이 없습니다");
            }

            if (tabControl1.SelectedIndex.ToString() == "6" && v_CUST_AUTH == "01")
            {
                WindowState = FormWindowState.Maximized;
            }

            // Tab index 7 does not show content; it opens a web page through the shell's default
            // handler.
            if (tabControl1.SelectedIndex.ToString() == "7")
            {
                string url = "http://order-help.example/5878";
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (System.ComponentModel.Win32Exception noBrowser)
                {
                    // Only this one error code gets a message. Other Win32Exceptions are caught
                    // and ignored, and all other exceptions show their own message.
                    if (noBrowser.ErrorCode == -2147467259)
                        MessageBox.Show("웹브라우저가 없습니다");
                }

                catch (System.Exception other)
                {
                    MessageBox.Show(other.Message);
                }
            }

            // Every tab change clears the selected order and resets the buttons, so a cancel or
            // edit cannot carry over from a row chosen on another tab.
            t_dte.Text = v_time;
            T_DAY_SEQ.Text = "";

            // 알림 버튼 숨기기
            cmdNew.Visible = false;
            cmdCancel.Visible = false;
            cmdOrder.Text = "접수";
        }

        private void button12_Click(object sender, EventArgs e)
        {
            dataview_m();
        }

        /// <summary>
        /// Lists orders with status "16" between T_REGDTE2 and T_REGDTE3, shown in the grid with
        /// totals for count, fee and mileage.
        /// </summary>
        private void dataview_m()
        {

            dataGridView4.Rows.Clear();

            DBCONN db = new DBCONN();
            db.Open();

            String StrSql = " SELECT a.f_seq  "
             + " ,a.F_BRAN_CD "
             + " ,[dbo].[FN_CONDTE](a.F_ORDER_DTE) as  F_ORDER_DTE "
             + " ,a.F_CUST_ADDRDONGNM1 "
             + " ,a.F_CUST_ADDRDONGNM2 "
             + " ,replace(convert( VARCHAR, convert( MONEY, isnull(a.F_ORDER_TOTFEE,0) ), 1 ), '.00', '') as F_ORDER_TOTFEE "
             + " ,replace(convert( VARCHAR, convert( MONEY, isnull(a.F_CUST_MILEAGE,0) ), 1 ), '.00', '') as F_CUST_MILEAGE "
             + " FROM n_order a with(nolock)  ";

            
            // A customer with authority "01" also sees orders of every employee linked to it
            // through N_CUSTOMER_DEPT.f_admin_seq. Other customers see only their own orders.
            if (v_CUST_AUTH == "01")
            {
                StrSql = StrSql + " where a.f_order_dte between '" + T_REGDTE2.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTE3.Value.ToString("yyyyMMdd") + "' "
             + " and (a.F_CUSTOMER_SEQ  = '" + v_SEQ + "' or "
             + "  a.F_CUSTOMER_SEQ in (select d.F_SAWON_SEQ from N_CUSTOMER_DEPT d with(nolock) where d.f_admin_seq = '" + v_SEQ + "') )";
            }
            else
            {
                StrSql = StrSql + " where a.F_CUSTOMER_SEQ  = '" + v_SEQ + "' and a.f_order_dte between '" + T_REGDTE2.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTE3.Value.ToString("yyyyMMdd") + "' "
             ;
            }
            
            // The status filter is added after both WHERE forms, and results are ordered newest
            // key first.
            StrSql = StrSql + " and a.f_status = '16'"
             + " order by a.f_seq DESC";



            DataSet ds = new DataSet();
            ds = db.GetDataSet(StrSql);

            if (ds.Tables[0].Rows.Count > 0)
            {
                int j = 0;
                double mii = 0;
                double mii1 = 0;
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    int row = dataGridView4.Rows.Add();
                    dataGridView4.Rows[row].Cells["F_ORDER_DTE1"].Value = ds.Tables[0].Rows[i]["F_ORDER_DTE"].ToString();
                    dataGridView4.Rows[row].Cells["F_ADDRDONGNM2"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDRDONGNM2"].ToString();
                    dataGridView4.Rows[row].Cells["F_TOTFEE"].Value = ds.Tables[0].Rows[i]["F_ORDER_TOTFEE"].ToString();
                    dataGridView4.Rows[row].Cells["F_MILE"].Value = ds.Tables[0].Rows[i]["F_CUST_MILEAGE"].ToString();
                    j++;

                    // SQL returns the money values already formatted with commas, so the commas
                    // are removed before the sums are added up.
                    mii = mii + Convert.ToDouble(ds.Tables[0].Rows[i]["F_ORDER_TOTFEE"].ToString().Replace(",", ""));
                    mii1 = mii1 + Convert.ToDouble(ds.Tables[0].Rows[i]["F_CUST_MILEAGE"].ToString().Replace(",", ""));
                }

                txtcnt2.Text = j.ToString();
                // If the list is empty, this whole block is skipped, and the totals from the
                // previous query stay on screen.
                txttotamt2.Text = string.Format("{0:#,###}", Convert.ToInt32(mii.ToString()));
                txtmileage2.Text = string.Format("{0:#,###}", Convert.ToInt32(mii1.ToString()));

            }

            db.Close();
        }
     
        private void button13_Click(object sender, EventArgs e)
        {
          // The payout dialog gets the current balance and account details. A non-empty p_custamt
          // on return is the new balance, which both balance boxes then show.
          FrmMileOut frm = new FrmMileOut();
          frm.p_Text = v_cust_amt;
          frm.p_seq = v_SEQ;
          frm.p_DEPNO = v_DEPNO;
          frm.p_DEPNO_NAME = v_DEPNO_NAME;
          frm.p_cbobank = v_CUST_BANKCDNM;
          frm.ShowDialog();
          if (frm.p_custamt != "" && frm.p_custamt != null)
          {
              v_cust_amt = frm.p_custamt;
              txtamt.Text = string.Format("{0:#,###}", Convert.ToInt32(v_cust_amt));
              T_AMT.Text = string.Format("{0:#,###}", Convert.ToInt32(v_cust_amt));

          }
        }

        private void FrmMain_Resize(object sender, EventArgs e)
        {
            // Any resize, including maximize from tab 6, is forced straight back to 585 by 558.
            this.Size = new Size(585, 558);
            this.Refresh();
        }

        private void tabControl1_Click(object sender, EventArgs e)
        {
            // While no email is stored, any click on the tab strip sends the user back to tab
            // index 2.
            if (getReg("EMAIL").Equals(""))
            {
                this.tabControl1.SelectedIndex = 2;
            } 
        }

        private void button11_Click(object sender, EventArgs e)
        {
            ExportExcel1(true);
        }

        private void f_dong2_Click(object sender, EventArgs e)
        {
            // FrmPost starts its search from the current area text. A non-empty p_Post means an
            // address was picked.
            FrmPost frm = new FrmPost();
            frm.p_Text = f_dong2.Text;
            frm.ShowDialog();
            if (frm.p_Post != "" && frm.p_Post != null)
            {
                f_postno2.Text = frm.p_Post;
                f_addr2.Text = frm.p_Addr.Trim() + " ";
                f_dongcd2.Text = frm.p_Dong;
                f_dong2.Text = frm.p_Dongnm.Trim();
                t_cust_addrdongnm1.Text = frm.p_dongnm1.Trim();
                f_addr2.Focus();
                // Putting the caret at the end of the address lets the user type the detail
                // straight after the trailing space.
                f_addr2.Select(f_addr2.Text.Length, 0);
            }
        }

        private void t_dong1_TextChanged(object sender, EventArgs e)
        {

        }

        private void t_dong1_Click(object sender, EventArgs e)
        {
            FrmPost frm = new FrmPost();
            frm.p_Text = t_dong1.Text;
            frm.ShowDialog();
            if (frm.p_Post != "" && frm.p_Post != null)
            {
                t_postno1.Text = frm.p_Post;
                t_addr1.Text = frm.p_Addr.Trim() + " ";
                t_dongcd1.Text = frm.p_Dong;
                t_dong1.Text = frm.p_Dongnm.Trim();
                T_CUST_ADDRDONGNM_O2.Text = frm.p_dongnm1.Trim();
                t_addr1.Focus();

                // The fare is recalculated as soon as the destination area changes, before the
                // caret is placed.
                farecac1();
                t_addr1.Select(t_addr1.Text.Length, 0);
            }
        }

        

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            //서명보기
            int k = dataGridView1.CurrentCell.ColumnIndex;
            // Only clicks in column index 3 open a signature; a click on any other cell does
            // nothing.
            if (k != 3)
            {
                return;
            }
            // FrmSign first tries to read this value as base64 image data. If that fails with a
            // FormatException, it loads the value as a file path or address.
            String f_sign = dataGridView1.CurrentRow.Cells["F_SIGN"].Value.ToString();
            if (f_sign.Equals(""))
            {
                MessageBox.Show("서명이 없습니다");
                return;
            }
            else
            {
                FrmSign frm = new FrmSign();
                frm.p_sign = f_sign;
                frm.ShowDialog(this);
            }

        }

        private void cmdExl1_Click(object sender, EventArgs e)
        {

        }

        private void button16_Click(object sender, EventArgs e)
        {
            Dept_leftdataview1();
        }

        private void Dept_leftdataview1()
        {

            // The grid and both totals are reset first, so an empty result shows 0 and not the
            // previous figures.
            this.dataGridView8.Rows.Clear();
            txtdcnt1.Text = "0";
            txtdsamt1.Text = "0";
            DataSet ds = new DataSet();
            DBCONN db = new DBCONN();
            db.Open();
            String strSql = "";

            // Unions two groups of completed, status "16", orders in the T_REGDTED range. The
            // first group holds the admin customer's own orders, and the second holds the orders
            // of its employees, attributed to the admin. The outer query then adds both groups
            // together.
            strSql = " Select a.f_custseq1,a.f_cust_prsnm1,a.f_cust2_compnm ,a.F_CUST_DEPT1 ,a.f_hpphone,a.f_pay1,sum(a.cnt1) as cnt1,sum(a.f_s_amt1) as f_s_amt1";
             strSql = strSql + " from ( Select "
             + "  a.f_seq as f_custseq1,a.f_cust_prs as f_cust_prsnm1,a.f_cust_compnm as f_cust2_compnm   "
             + "  ,a.F_CUST_DEPT as F_CUST_DEPT1 ,[dbo].[FN_HANDPH](a.F_CUST_HPNO) as f_hpphone "
             + "  ,max([dbo].[FN_CODENM]('008',a.F_PAY_GBN)) as f_pay1 "
             + "  ,COUNT(*) as cnt1,sum(b.F_ORDER_TOTFEE) as f_s_amt1 "
             + " from N_CUSTOMER a with(nolock) "
             + "    join N_ORDER b with(nolock) on a.F_SEQ = b.F_CUSTOMER_SEQ ";

             // The first branch limits the rows to authority "01" and to the current customer
             // v_SEQ.
             strSql = strSql + " where B.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'"
             + "    and b.f_status = '16' "
             + "    and a.F_CUST_AUTH = '01'";
             strSql = strSql + "    and a.f_seq = '" + v_SEQ + "'";

             if (s_comp_nm_b.Text != "")
             {
                 // The same company-name and payment filters are added to both branches, so both
                 // halves of the union are filtered the same way.
                 strSql = strSql + " and a.F_CUST_COMPNM like '%'+'" + s_comp_nm_b.Text.Replace("'", "''") + "' + '%'";
             }

             // Any choice other than the compared text filters by the combo's SelectedValue, which
             // is the code and not the shown text.
             if (s_etc4_b.Text != "전체")//전체 아닐경우
             {
                 strSql = strSql + " and a.F_PAY_GBN = '" + s_etc4_b.SelectedValue.ToString() + "'";
             }

             strSql = strSql + " group by a.f_seq,a.f_cust_prs,a.f_cust_compnm,a.F_CUST_DEPT,a.F_CUST_HPNO ";
             strSql = strSql + " union all ";
             // The second branch joins through N_CUSTOMER_DEPT, where the admin is v_SEQ, to the
             // orders placed by each linked employee (F_SAWON_SEQ).
             strSql = strSql + " Select "
             + "  a.f_seq as f_custseq1,a.f_cust_prs as f_cust_prsnm1,a.f_cust_compnm as f_cust2_compnm   "
             + "  ,a.F_CUST_DEPT as F_CUST_DEPT1 ,[dbo].[FN_HANDPH](a.F_CUST_HPNO) as f_hpphone "
             + "  ,max([dbo].[FN_CODENM]('008',a.F_PAY_GBN)) as f_pay1 "
             + "  ,COUNT(*) as cnt1,sum(b.F_ORDER_TOTFEE) as f_s_amt1 "
             + " from N_CUSTOMER a with(nolock) "
             + "    join N_CUSTOMER_DEPT c with(nolock) on a.F_SEQ = c.F_ADMIN_SEQ and c.F_ADMIN_SEQ = '" + v_SEQ + "'"
             + "    join N_ORDER b with(nolock) on b.F_CUSTOMER_SEQ = c.F_SAWON_SEQ ";

             strSql = strSql + " where B.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'"
             + "    and b.f_status = '16' "
             + "    and a.F_CUST_AUTH = '01'";

             

             if (s_comp_nm_b.Text != "")
             {
                 strSql = strSql + " and a.F_CUST_COMPNM like '%'+'" + s_comp_nm_b.Text.Replace("'", "''") + "' + '%'";
             }

             if (s_etc4_b.Text != "전체")//전체 아닐경우
             {
                 strSql = strSql + " and a.F_PAY_GBN = '" + s_etc4_b.SelectedValue.ToString() + "'";
             }

             strSql = strSql + " group by a.f_seq,a.f_cust_prs,a.f_cust_compnm,a.F_CUST_DEPT,a.F_CUST_HPNO ";
             strSql = strSql + " ) a ";
             // Grouping again on the same columns merges the two branches into one row per
             // customer. For example, 3 own orders and 5 employee orders give cnt1 = 8.
             strSql = strSql + " group by a.f_custseq1,a.f_cust_prsnm1,a.f_cust2_compnm ,a.F_CUST_DEPT1 ,a.f_hpphone,a.f_pay1 ";
             strSql = strSql + " order by 1 desc";

             
            ds = db.GetDataSet(strSql);

            int k = 0;
            double ii = 0;
            double ii2 = 0;

            if (ds.Tables[0].Rows.Count > 0)
            {


                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    k = dataGridView8.Rows.Add();
                    dataGridView8.Rows[k].Cells["f_custseq1"].Value = ds.Tables[0].Rows[i]["f_custseq1"].ToString();
                    dataGridView8.Rows[k].Cells["f_cust_prsnm1"].Value = ds.Tables[0].Rows[i]["f_cust_prsnm1"].ToString();
                    dataGridView8.Rows[k].Cells["f_cust2_compnm"].Value = ds.Tables[0].Rows[i]["f_cust2_compnm"].ToString();
                    dataGridView8.Rows[k].Cells["cnt1"].Value = ds.Tables[0].Rows[i]["cnt1"].ToString();
                    dataGridView8.Rows[k].Cells["F_CUST_DEPTl1"].Value = ds.Tables[0].Rows[i]["F_CUST_DEPT1"].ToString();
                    dataGridView8.Rows[k].Cells["f_pay1"].Value = ds.Tables[0].Rows[i]["f_pay1"].ToString();
                    dataGridView8.Rows[k].Cells["f_hpphone"].Value = ds.Tables[0].Rows[i]["f_hpphone"].ToString();
                    // Amounts are parsed with Convert.ToInt32, so a sum too large for an int would
                    // throw here.
                    dataGridView8.Rows[k].Cells["f_s_amt1"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["f_s_amt1"].ToString()));
                    ii2 = ii2 + Convert.ToInt32(ds.Tables[0].Rows[i]["f_s_amt1"].ToString());
                    ii = ii + Convert.ToInt32(ds.Tables[0].Rows[i]["cnt1"].ToString());
                }
                
                // With no rows this block is skipped, and the "0" set at the start stays in both
                // totals.
                txtdcnt1.Text =string.Format("{0:#,###}", ii);
                txtdsamt1.Text =string.Format("{0:#,###}", ii2);
                this.dataGridView8.Focus();

            }

            // The connection is closed whether or not any rows came back.
            db.Close();
        }
    }
}
