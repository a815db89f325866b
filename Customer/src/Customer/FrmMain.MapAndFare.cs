/*
 * Handles the customer-side actions of the main form: saving the customer profile, exporting order
 * history to a spreadsheet file through ExcelWriter, listing notices, searching addresses in an
 * embedded web page and pricing a delivery. Address searches post the typed address to a page
 * under the MapSite setting, and the Setaddr methods take back address, district and coordinates.
 * They fill the start, destination or profile fields, compute the distance and call farecac1,
 * which prices the trip from a distance band table. Every database method opens its own DBCONN and
 * closes it. Queries are scoped by form values such as v_SEQ, v_CUST_AUTH and v_PAY_GBN, and
 * several change handlers act only when count is positive.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.Globalization;

namespace CUSTOMER
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class FrmMain : Form
    {


        //고객정보수정
        private void cmdMemSave_Click(object sender, EventArgs e)
        {

            string _sSql = "";
            string _sSql1 = "";
            string chk = "";

            // Required fields are checked one at a time in this order; the first empty one gets a
            // message and the focus, and nothing is written to the database.
            if (txtemail.Text == "")
            {
                MessageBox.Show("이메일을 입력하세요"); txtemail.Focus(); return;
            }

            else if (txtpwd.Text == "")
            {
                MessageBox.Show("비밀번호를 입력하세요"); txtpwd.Focus(); return;
            }

            else if (txthpno.Text == "")
            {
                MessageBox.Show("휴대폰을 입력하세요"); txthpno.Focus(); return;
            }
            else if (txtname.Text == "")
            {
                MessageBox.Show("이름을 입력하세요"); txtname.Focus(); return;
            }
            else
                if (f_dong2.Text == "")
            {
                MessageBox.Show("동을 입력하세요"); f_dong2.Focus(); return;
            }
            else if (f_addr2.Text == "")
            {
                MessageBox.Show("주소를 입력하세요"); f_addr2.Focus(); return;
            }
            else if (f_addr2_d.Text == "")
            {
                MessageBox.Show("상세주소를 입력하세요"); f_addr2_d.Focus(); return;
            }
            else
            {
                String co_email = SqlText(txtemail.Text);
                // Hyphens are stripped from mobile, telephone, postal code and address before
                // storing, so "02-123-4567" is saved as "021234567".
                String co_hpno = SqlText(txthpno.Text.Replace("-", ""));
                String co_compnm = SqlText(txtcompnm.Text);
                String co_dept = SqlText(txtdept.Text);
                String co_prs = SqlText(txtname.Text);
                String co_telno = SqlText(txttelno.Text.Replace("-", ""));
                String co_dong = SqlText(f_dong2.Text);
                String co_dongcd = SqlText(f_dongcd2.Text);
                String co_postno = SqlText(f_postno2.Text.Replace("-", ""));
                String co_addr = SqlText(f_addr2.Text.Replace("-", ""));
                // cbobank must have a selection; a null SelectedValue makes ToString throw before
                // any query runs.
                String co_bankcd = SqlText(cbobank.SelectedValue.ToString());
                String co_depno = SqlText(f_depno.Text);
                String co_depnm = SqlText(txtdepnm.Text);
                String co_amt = txtamt.Text;
                String co_addr_d = SqlText(f_addr2_d.Text);
                string co_dong1 = SqlText(t_cust_addrdongnm1.Text);

                chk = "";
                DBCONN db = new DBCONN();
                db.Open();


                _sSql1 = "Select F_CUST_EMAIL ";
                _sSql1 += " from N_CUSTOMER with(nolock) ";
                // An existing account is one whose email or ID equals the typed email and whose
                // stored password equals v_CUST_PWD, not the password typed in txtpwd.
                _sSql1 += " where  (F_CUST_EMAIL = '" + co_email + "' or F_CUST_ID = '" + co_email + "') and F_CUST_PWD = '" + v_CUST_PWD + "' ";
                DataSet ds = db.GetDataSet(_sSql1);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    chk = "1";
                }
                // With no match a new customer row is inserted; with a match the row whose f_seq
                // is v_SEQ is updated, whichever row the lookup found.
                if (chk == "")
                {
                    _sSql = " insert into N_CUSTOMER (F_BRAN_CD,F_CUST_CD,F_CUST_GB,F_CUST_ID,F_CUST_PWD,F_CUST_COMPNM,F_CUST_CLASS,F_CUST_PRS ,F_CUST_DEPT  ";
                    _sSql += " ,F_CUST_TELNO,F_CUST_HPNO,F_CUST_ADDRDONG,F_CUST_ADDRDONGNM,F_CUST_POSTNO,F_CUST_ADDR,F_PAY_GBN,F_INPUT_GBN,F_LAT,F_LNG ";
                    _sSql += " ,F_CUST_BANKCD,F_CUST_DEPNO,F_CUST_DEPNO_NAME,F_DELYN,F_CUST_EMAIL,F_CUST_ADDR_DETAIL,F_CUST_ADDRDONGNM1,F_CUST_BANKCD1,F_CUST_DEPNO_NAME1,F_GBN) values ";
                    // FN_MAXCUSTCD() supplies both the customer code and the customer ID; the
                    // class, payment, input and delete flags, the second bank fields and F_GBN are
                    // fixed literals rather than form values.
                    _sSql += " ('" + getReg1("BRANCD") + "',[dbo].[FN_MAXCUSTCD](),'1',[dbo].[FN_MAXCUSTCD](),'" + SqlText(txtpwd.Text) + "', '" + co_compnm + "','1','" + co_prs + "','" + co_dept + "'  ";
                    _sSql += " ,'" + co_telno + "','" + co_hpno + "','" + co_dongcd + "','" + co_dong + "','" + co_postno + "', '" + co_addr + "','1','I', '" + SqlText(t_lat2.Text) + "', '" + SqlText(t_lng2.Text) + "'  ";
                    _sSql += " , '" + co_bankcd + "','" + co_depno + "','" + co_depnm + "' ,'1','" + co_email + "','" + co_addr_d + "','" + co_dong1 + "','003','(주)예시물류','4') ";
                    db.ExecuteSQL(_sSql);
                }
                else
                {
                    _sSql = " update N_CUSTOMER set F_CUST_COMPNM = '" + co_compnm + "' ";
                    // The password is overwritten with txtpwd, so after saving the typed password
                    // is the stored one.
                    _sSql += " , F_CUST_PWD = '" + SqlText(txtpwd.Text) + "' ";
                    _sSql += " , F_LAT = '" + SqlText(t_lat2.Text) + "' ";
                    _sSql += " , F_LNG = '" + SqlText(t_lng2.Text) + "' ";
                    _sSql += " , F_CUST_PRS = '" + co_prs + "' ";
                    _sSql += " , F_CUST_EMAIL = '" + co_email + "' ";
                    _sSql += " , F_CUST_HPNO = '" + co_hpno + "' ";
                    _sSql += " , F_CUST_DEPT = '" + co_dept + "' ";
                    _sSql += " , F_CUST_TELNO = '" + co_telno + "' ";
                    _sSql += " , F_CUST_ADDRDONG = '" + co_dongcd + "' ";
                    _sSql += " , F_CUST_ADDRDONGNM = '" + co_dong + "' ";
                    _sSql += " , F_CUST_POSTNO = '" + co_postno + "' ";
                    _sSql += " , F_CUST_ADDR = '" + co_addr + "' ";
                    _sSql += " , F_CUST_BANKCD = '" + co_bankcd + "' ";
                    _sSql += " , F_CUST_DEPNO = '" + co_depno + "' ";
                    _sSql += " , F_CUST_DEPNO_NAME ='" + co_depnm + "'";
                    _sSql += " , F_CUST_ADDR_DETAIL ='" + co_addr_d + "'";
                    _sSql += " , F_CUST_ADDRDONGNM1 ='" + co_dong1 + "'";
                    _sSql += " , F_GBN ='4'";
                    _sSql += " where f_seq = '" + v_SEQ + "'";
                    db.ExecuteSQL(_sSql);
                }
                db.Close();

                MessageBox.Show("저장되었습니다");

                // Copies the saved email and password into the login fields so they match the
                // stored values.
                f_user_id.Text = txtemail.Text;
                f_user_pwd.Text = txtpwd.Text;
            }
        }
        //엑셀
        private void cmdExl_Click(object sender, EventArgs e)
        {
            // Clears the grid and zeroes the count and total boxes before the export query runs.
            dataGridView1.Rows.Clear();

            DBCONN db = new DBCONN();
            db.Open();

            txtcnt.Text = "0";
            txttotamt.Text = "0";

            string sSql = " select ";

            // The Korean column aliases become the sheet's header captions, because ExcelExport
            // writes each column's Caption in the first row.
            sSql += " [dbo].[FN_CONDTE](a.F_ORDER_DTE) AS 접수일자 ";
            sSql += "  ,SUBSTRING(a.F_ORDER_TIME,1,2)+':'+SUBSTRING(a.F_ORDER_TIME,3,2) AS 접수시간    ";
            sSql += "  ,isnull(SUBSTRING(a.F_END_TIME,1,2)+':'+SUBSTRING(a.F_END_TIME,3,2),' ') AS 완료시간    ";
            sSql += "  ,[dbo].[FN_CODENM]('022',a.F_STATUS) as 상태  ";
            sSql += " ,[dbo].[FN_CODENM]('008',a.F_ETC4) as 결제 ";
            sSql += " ,a.F_CUST_POSTNO1,isnull(a.F_CUST_ADDRDONGNM1,' ') as 출발지 ";
            sSql += " ,isnull(a.F_CUST_COMPNM1,' ') as 출발지고객";
            sSql += " ,isnull(a.F_CUST_ADDRDONGNM2,' ')  as 도착지";
            sSql += " ,isnull(a.F_CUST_COMPNM2,' ') as 도착지고객 ";
            // The fee is formatted in SQL: style 1 of a MONEY conversion adds thousands separators
            // and '.00' is removed, so 12500 becomes "12,500.00" and then "12,500". The column is
            // text, so it is written as a String cell.
            sSql += " ,replace(convert( VARCHAR, convert( MONEY, isnull(a.F_ORDER_TOTFEE,0) ), 1 ), '.00', '') as 요금 ";
            sSql += " ,isnull(b.f_kisa_nm,' ') as 배송기사 ";

            sSql += " from N_ORDER a with(nolock) ";
            sSql += " left join N_KISA b with(nolock) on a.F_KISA_SEQ = b.F_SEQ ";

            // Authority "01" also sees orders placed by staff registered under this customer in
            // N_CUSTOMER_DEPT and may filter by a name prefix from s_text; any other authority
            // sees only its own orders.
            if (v_CUST_AUTH == "01")
            {
                // Both pickers are formatted yyyyMMdd and BETWEEN includes both ends, so the same
                // day in both pickers gives that day's orders.
                sSql += " where a.F_ORDER_DTE between '" + T_REGDTE.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTE1.Value.ToString("yyyyMMdd") + "' ";
                sSql += " and ( a.F_CUSTOMER_SEQ = '" + v_SEQ + "' or ";
                sSql += "  a.F_CUSTOMER_SEQ in (select d.F_SAWON_SEQ from N_CUSTOMER_DEPT d with(nolock) where d.f_admin_seq = '" + v_SEQ + "') )";
                if (s_text.Text != "")
                {
                    sSql += " and a.F_CUST_PRS  like '" + SqlText(s_text.Text) + "%' ";
                }
            }
            else
            {
                sSql += " where a.F_ORDER_DTE between '" + T_REGDTE.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTE1.Value.ToString("yyyyMMdd") + "' ";
                sSql += " and a.F_CUSTOMER_SEQ = '" + v_SEQ + "' ";
            }
            // Status '18' rows are always left out, and the newest order comes first.
            sSql += " and a.F_STATUS <> '18' ";
            sSql += " order by a.f_seq desc ";

            DataSet ds = db.GetDataSet(sSql);

            string filename = "";

            saveFileDialog1.FileName = "사용내역";
            saveFileDialog1.DefaultExt = "xls";
            saveFileDialog1.Filter = "Excel files (*.xls)|*.xls";
            saveFileDialog1.InitialDirectory = @"c:\";

            DialogResult result = saveFileDialog1.ShowDialog();

            // Cancelling the dialog closes the connection and exports nothing, although the query
            // has already run.
            if (result == DialogResult.OK)
            {
                filename = saveFileDialog1.FileName;
            }
            else
            {
                db.Close();
                return;
            }

            // The third argument only decides whether a confirmation message appears; ExcelExport
            // opens the file either way.
            ExcelExport(ds.Tables[0], filename, true);

            db.Close();

        }

        public static void ExcelExport(DataTable data, String fileName, Boolean openAfter)
        {
            DialogResult result = DialogResult.Retry;
            DateTime startTime = DateTime.Now;

            // Loops until a write succeeds or the user declines to retry. Success sets result to
            // Cancel to end the loop. A failure shows the error with Retry and Cancel, and Retry
            // rewrites the whole file from the start.
            while (result == DialogResult.Retry)
            {
                try
                {
                    using (ExcelWriter bw = new ExcelWriter(fileName))
                    {
                        bw.WriteStartDocument();
                        bw.WriteStartWorksheet("Sheet1");

                        bw.WriteStartRow();
                        foreach (DataColumn dc in data.Columns)
                            bw.WriteExcelUnstyledCell(dc.Caption);
                        bw.WriteEndRow();

                        foreach (DataRow row in data.Rows)
                        {
                            bw.WriteStartRow();
                            // Every value takes the auto-styled path, so numeric columns become
                            // Number cells and DBNull becomes an empty text cell.
                            foreach (Object dsp in row.ItemArray)
                            {
                                bw.WriteExcelAutoStyledCell(dsp);
                            }
                            bw.WriteEndRow();
                        }

                        bw.WriteEndWorksheet();
                        bw.WriteEndDocument();
                        // Close runs before Process.Start so the file is complete and released
                        // when the associated program opens it. An exception from Process.Start
                        // also lands in the catch and offers a retry, which writes the file again.
                        bw.Close();

                        if (openAfter)
                            MessageBox.Show(fileName + " 파일이 생성되었습니다");

                        System.Diagnostics.Process.Start(fileName);

                        result = DialogResult.Cancel;

                    }
                }
                catch (Exception err)
                {
                    result = MessageBox.Show(err.Message, "Excel Export", MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);
                }
            }
        }

        //공지사항
        private void cmdInq1_Click(object sender, EventArgs e)
        {
            DBCONN db = new DBCONN();
            db.Open();


            // f_seq is aliased to f_seq1 because dataGridView2_Click reads the cell by that name.
            string sSql = " select f_seq as f_seq1,f_title,f_bigo,[dbo].[FN_CONDTE](f_regdte) as F_DTE  ";
            sSql += " from n_kongi with(nolock) ";
            sSql += " where f_gbn = 'G' ";
            sSql += " order by f_seq desc";
            DataSet ds = db.GetDataSet(sSql);

            dataGridView2.DataSource = ds.Tables[0];
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Calls the click handler directly so the current row's title and body fill the
                // viewer without a user click.
                dataGridView2_Click(null, null);
            }

            db.Close();
        }

        //map
        private void cmdMap1_Click(object sender, EventArgs e)
        {
            if (t_addr.Text == "")
            {
                MessageBox.Show("주소(좌표)를 입력하세요"); t_addr.Focus(); return;
            }
            else
            {
                // Opens the map as a modeless window owned by this form, passing the start address
                // and its coordinates; cmdMap2_Click does the same for the destination.
                FrmMap frm = new FrmMap();
                frm.m_ADDR = t_addr.Text;
                frm.m_lat = t_lat.Text;
                frm.m_lng = t_lng.Text;
                frm.Show(this);
            }
        }

        private void cmdMap2_Click(object sender, EventArgs e)
        {
            if (t_addr1.Text == "")
            {
                MessageBox.Show("주소(좌표)를 입력하세요"); t_addr1.Focus(); return;
            }
            else
            {
                FrmMap frm = new FrmMap();
                frm.m_ADDR = t_addr1.Text;
                frm.m_lat = t_lat1.Text;
                frm.m_lng = t_lng1.Text;
                frm.Show(this);
            }
        }
        //고객정보 다음맵
        private void button4_Click(object sender, EventArgs e)
        {
            if (f_addr2.Text == "")
            {
                MessageBox.Show("주소(좌표)를 입력하세요"); f_addr2.Focus(); return;
            }
            else
            {
                FrmMap frm = new FrmMap();
                frm.m_ADDR = f_addr2.Text;
                frm.m_lat = t_lat2.Text;
                frm.m_lng = t_lng2.Text;
                // Besides the profile address and coordinates, the customer seq is passed.
                frm.mCust_seq = v_SEQ;
                frm.Show(this);
            }
        }

        //발송지 주소검색
        private void button1_Click(object sender, EventArgs e)
        {
            // Posts the start address as form-urlencoded data to daummap.asp under the MapSite
            // setting; EscapeDataString keeps spaces and non-ASCII characters valid in the body.
            // The other search buttons post to daummap1.asp and daummap11.asp the same way.
            webBrowser1.Navigate(System.Configuration.ConfigurationManager.AppSettings["MapSite"] + "daummap.asp", "", Encoding.UTF8.GetBytes("address=" + Uri.EscapeDataString(t_addr.Text)), "Content-Type: application/x-www-form-urlencoded");
        }

        public void Setaddr(object msg, object msg1, object msg2, object msg3, object msg4)
        {
            // msg is the address, msg2 the district name, and msg3 and msg4 latitude and
            // longitude; an empty address leaves every field unchanged.
            if (msg.ToString() == "")
            {
            }
            else
            {
                t_dong.Text = msg2.ToString();
                t_addr.Text = msg.ToString();
                t_lat.Text = msg3.ToString();
                t_lng.Text = msg4.ToString();

                if (t_lat.Text == "")
                {
                    t_lat.Text = "0";
                }

                if (t_lng.Text == "")
                {
                    t_lng.Text = "0";
                }

                if (t_lat1.Text == "")
                {
                    t_lat1.Text = "0";
                }

                if (t_lng1.Text == "")
                {
                    t_lng1.Text = "0";
                }

                // The distance in kilometres is stored as text, and farecac1 reads it back from
                // t_distance; the start detail address is cleared afterwards.
                t_distance.Text = Convert.ToString(Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text), Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text)));


                farecac1();

                t_addr_d.Text = "";
            }
        }

        public void Setaddr1(object msg, object msg1, object msg2, object msg3, object msg4)
        {
            // Mirrors Setaddr for the destination fields, then moves the focus to the destination
            // detail box.
            if (msg.ToString() == "")
            {
            }
            else
            {
                t_dong1.Text = msg2.ToString();
                t_addr1.Text = msg.ToString();
                t_lat1.Text = msg3.ToString();
                t_lng1.Text = msg4.ToString();

                if (t_lat.Text == "")
                {
                    t_lat.Text = "0";
                }

                if (t_lng.Text == "")
                {
                    t_lng.Text = "0";
                }

                if (t_lat1.Text == "")
                {
                    t_lat1.Text = "0";
                }

                if (t_lng1.Text == "")
                {
                    t_lng1.Text = "0";
                }

                t_distance.Text = Convert.ToString(Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text), Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text)));

                farecac1();

                t_addr_d1.Text = "";
                t_addr_d1.Focus();
            }
        }
         
        //고객정보
        public void Setaddr11(object msg, object msg1, object msg2, object msg3, object msg4)
        {
            // Fills the profile address from a search result. Postal code and district code are
            // cleared because the result carries neither, and cmdMemSave_Click later saves these
            // fields as shown.
            if (msg.ToString() == "")
            {
            }
            else
            {
                t_lat2.Text = msg3.ToString();
                t_lng2.Text = msg4.ToString();

                f_postno2.Text = "";
                f_addr2.Text = msg.ToString();
                f_dongcd2.Text = "";
                f_dong2.Text = msg2.ToString();

                f_addr2_d.Focus();


            }
        }

        //도착지 주소검색
        private void button2_Click(object sender, EventArgs e)
        {
            webBrowser1.Navigate(System.Configuration.ConfigurationManager.AppSettings["MapSite"] + "daummap1.asp", "", Encoding.UTF8.GetBytes("address=" + Uri.EscapeDataString(t_addr1.Text)), "Content-Type: application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Prices a trip by distance band. The vehicle type text 백화점 gets a flat "3,000" and
        /// mileage "0" with no lookup; every other type needs both latitudes and a band row.
        /// </summary>
        private void farecac1()
        {

            if (F_ETC1.Text == "백화점")
            {
                T_FARE.Text = "3,000";
                T_MILE.Text = "0";
            }
            else
            {
                // An empty latitude or the exact text "0.0" shows a message and leaves T_FARE and
                // T_MILE unchanged.
                if ((t_lat.Text.Length == 0 || t_lat.Text == "") || t_lat.Text == "0.0")
                {
                    MessageBox.Show("출발지 좌표가 설정되지않았습니다.");

                    return;
                }

                if ((t_lat1.Text.Length == 0 || t_lat1.Text == "") || t_lat1.Text == "0.0")
                {
                    MessageBox.Show("도착지 좌표가 설정되지않았습니다.");

                    return;
                }




                DBCONN db = new DBCONN();
                db.Open();



                string s;
                String mileage = "0";
                String mileage1 = "0";
                string _totalsum = "0";

                double distanceValue;
                // TryParse leaves 0 when the distance text is not a number. The invariant-culture
                // string puts a dot in the SQL literal whatever the current culture, so 12.34
                // stays "12.34".
                double.TryParse(t_distance.Text, out distanceValue);
                var Labeldistance = distanceValue.ToString(CultureInfo.InvariantCulture);

                string cargb = SqlText(F_ETC1.SelectedValue.ToString());

                s = " select isnull(f_amt,0) as f_amt,isnull(f_mile,0) as f_mile   ";
                s += " from N_BRAN_DTS with(nolock)";
                // Selects band rows with F_S_KM <= distance <= F_E_KM for the chosen vehicle code
                // and branch. With bands 0–10 and 10–20, a distance of exactly 10 matches both,
                // and the first returned row is used.
                s += " where " + Labeldistance + " >= F_S_KM and F_E_KM >=  " + Labeldistance + " and f_etc1 = '" + cargb + "' and f_bran_cd = '" + getReg1("BRANCD") + "' ";


                DataSet ds = db.GetDataSet(s);

                db.Close();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    _totalsum = ds.Tables[0].Rows[0]["f_amt"].ToString();
                    mileage = ds.Tables[0].Rows[0]["f_mile"].ToString();
                    mileage1 = mileage;
                }
                else
                {
                    // No matching band leaves both fare and mileage at 0.
                    _totalsum = "0";

                }


                // "#,###" adds thousands separators, so 15000 gives "15,000", but it turns 0 into
                // an empty string, so a missing fare leaves the box blank.
                T_FARE.Text = string.Format("{0:#,###}", Convert.ToInt32(_totalsum));
                T_MILE.Text = string.Format("{0:#,###}", Convert.ToInt32(mileage1));
            }

        }

        //요금출력
        private void farecac()
        {
            // Prices a trip by district pair. A fare for this customer in N_CUSTOMER_FARE comes
            // first; when none is found or it is 0, the n_fee row for the two districts is read
            // and the column matching the F_ETC1 vehicle code is used. The two fixed-fare types
            // skip all lookups.
            if (F_ETC1.Text == "백화점")
            {
                T_FARE.Text = "3,000";
                T_MILE.Text = "0";
            }
            else if (F_ETC1.Text == "배달대행")
            {
                T_FARE.Text = "3,000";
                T_MILE.Text = "0";
            }
            else
            {

                // Both district codes are required; without them the method returns without
                // changing the fare.
                if (t_dongcd.Text.Length == 0 || t_dongcd.Text == "")
                {
                    return;
                }


                if (t_dongcd1.Text.Length == 0 || t_dongcd1.Text == "")
                {
                    return;
                }


                DBCONN db = new DBCONN();
                db.Open();



                string s;
                String quicknang = "0";
                string ta = "0";
                string da = "0";
                string ba = "0";
                string ra = "0";
                string tr = "0";
                string sub = "0";
                String mileage = "0";
                String mileage1 = "0";

                String sum1 = "0";

                string _totalsum = "0";

                s = " SELECT isnull(F_CUST_FARE,0) as CUST_FARE,isnull(F_CUST_FAREMILE,0) as F_CUST_FAREMILE ";
                s += "  FROM N_CUSTOMER_FARE WITH(NOLOCK) ";
                s += "  WHERE F_CUSTOMER_SEQ = '" + v_SEQ + "' and F_CUST_ADDRDONG1 = '" + SqlText(t_dongcd.Text) + "' and F_CUST_ADDRDONG2 = '" + SqlText(t_dongcd1.Text) + "' ";
                s += "  AND F_CUST_CARGB = '" + SqlText(F_ETC1.SelectedValue.ToString()) + "' ";

                DataSet ds = db.GetDataSet(s);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    _totalsum = ds.Tables[0].Rows[0]["CUST_FARE"].ToString();
                    mileage = ds.Tables[0].Rows[0]["F_CUST_FAREMILE"].ToString();
                    mileage1 = mileage;
                }
                else
                {
                    _totalsum = "0";
                }

                if (_totalsum == "0")
                {
                    s = " select isnull(f_quicknang,0) as f_quicknang ";
                    s += " , f_auto  ";
                    s += " , f_damas  ";
                    s += " , f_ban  ";
                    s += " , f_ravo  ";
                    s += " , f_truck  ";
                    s += " , f_sub  ";
                    s += " , isnull(f_mileage,0)  as f_mileage";
                    s += " from n_fee with(nolock)  ";
                    // Only the first ten characters of each district code are compared, and a code
                    // shorter than ten characters makes Substring throw.
                    s += " where f_addr_code1 = '" + SqlText(t_dongcd.Text.Substring(0, 10)) + "'  and f_addr_code2 = '" + SqlText(t_dongcd1.Text.Substring(0, 10)) + "'  ";


                    DataSet ds1 = db.GetDataSet(s);

                    // Rebinding dataGridView2 replaces whatever it showed, such as the notice list
                    // from cmdInq1_Click.
                    dataGridView2.DataSource = ds1.Tables[0];

                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        quicknang = ds1.Tables[0].Rows[0]["f_quicknang"].ToString();
                        ta = ds1.Tables[0].Rows[0]["f_auto"].ToString();   //오토바이
                        da = ds1.Tables[0].Rows[0]["f_damas"].ToString();    //다마스
                        ba = ds1.Tables[0].Rows[0]["f_ban"].ToString();    //밴
                        ra = ds1.Tables[0].Rows[0]["f_ravo"].ToString();    //라보
                        tr = ds1.Tables[0].Rows[0]["f_truck"].ToString();    //트럭
                        sub = ds1.Tables[0].Rows[0]["f_sub"].ToString();    //미니
                        mileage = ds1.Tables[0].Rows[0]["f_mileage"].ToString();

                    }


                    // Vehicle codes map to fee columns: 01 f_quicknang, 02 f_sub, 03 f_auto, 04
                    // f_damas, 05 f_ravo, 06 and 07 f_ban, 08 to 14 f_truck. Any other code leaves
                    // sum1 at "0".
                    if (F_ETC1.SelectedValue.ToString() == "01")
                    {
                        sum1 = quicknang;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "02") //미니퀵
                    {
                        sum1 = sub;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "03") //오토바이
                    {
                        sum1 = ta;

                        // Only code 03 derives mileage from n_fee, as the fee minus f_mileage:
                        // 10000 and 8000 give 2000, and a zero f_mileage gives 0. Other codes keep
                        // the customer-fare mileage or 0.
                        if (mileage == "0")
                        {
                            mileage1 = "0";
                        }
                        else
                        {
                            mileage1 = Convert.ToString(Convert.ToDouble(ta) - Convert.ToDouble(mileage));
                        }

                    }

                    if (F_ETC1.SelectedValue.ToString() == "04") //다마스
                    {
                        sum1 = da;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "05") //라보
                    {
                        sum1 = ra;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "06") //밴
                    {
                        sum1 = ba;
                    }
                    if (F_ETC1.SelectedValue.ToString() == "07") //밴+기사
                    {
                        sum1 = ba;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "08" || F_ETC1.SelectedValue.ToString() == "09" ||
                        F_ETC1.SelectedValue.ToString() == "10" || F_ETC1.SelectedValue.ToString() == "11" ||
                        F_ETC1.SelectedValue.ToString() == "12" || F_ETC1.SelectedValue.ToString() == "13" ||
                        F_ETC1.SelectedValue.ToString() == "14") //트럭
                    {
                        sum1 = tr;
                    }
                }


                db.Close();


                // The n_fee price is used only when the customer fare was 0, so a customer fare
                // always wins.
                if (_totalsum == "0")
                {
                    _totalsum = sum1;
                }


                T_FARE.Text = string.Format("{0:#,###}", Convert.ToInt32(_totalsum));
                T_MILE.Text = string.Format("{0:#,###}", Convert.ToInt32(mileage1));



            }
        }

        /// <summary>
        /// Computes the great-circle distance in kilometres by the spherical law of cosines. The
        /// central angle in degrees times 60 nautical miles per degree times 1.1515 gives statute
        /// miles, and 1.609344 turns that into kilometres, rounded to two decimals. For example,
        /// points one degree of latitude apart on the same longitude give 60 × 1.1515 = 69.09
        /// miles, about 111.19 km.
        /// </summary>
        public double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double theta = lon1 - lon2;
            double _mat = (Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2))) + (Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta)));

            _mat = Math.Acos(_mat);
            _mat = rad2deg(_mat);
            _mat = _mat * 60 * 1.1515;
            _mat = _mat * 1.609344;
            _mat = Math.Round(_mat, 2);
            return (_mat);
        }


        private double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        private double rad2deg(double rad)
        {
            return (rad * 180 / Math.PI);
        }

        //경유지 주소검색
        private void button3_Click(object sender, EventArgs e)
        {
            // Posts the profile address from f_addr2 to daummap11.asp, in the same form as the
            // other address searches.
            webBrowser1.Navigate(System.Configuration.ConfigurationManager.AppSettings["MapSite"] + "daummap11.asp", "", Encoding.UTF8.GetBytes("address=" + Uri.EscapeDataString(f_addr2.Text)), "Content-Type: application/x-www-form-urlencoded");
        }

        private void dataGridView2_Click(object sender, EventArgs e)
        {
            if (dataGridView2.Rows.Count == 0)
            {
                return;
            }

            // Cell names must match the aliases in the cmdInq1_Click query; a missing column makes
            // the indexer throw.
            string strseq = dataGridView2.CurrentRow.Cells["f_seq1"].Value.ToString();
            string strTitle = dataGridView2.CurrentRow.Cells["f_title"].Value.ToString();
            string strContent = dataGridView2.CurrentRow.Cells["f_bigo"].Value.ToString();
            t_title.Text = strTitle;
            t_content.Text = strContent;
        }

        private void t_cnt_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each count selector acts only when count is positive. A nonzero choice highlights
            // its label, and every change recomputes the total.
            if (count > 0)
            {
                if (t_cnt.Text != "0")
                    b_cnt.BackColor = Color.LightYellow;
                else
                    b_cnt.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        private void t_cnt1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (count > 0)
            {
                if (t_cnt1.Text != "0")
                    b_cnt1.BackColor = Color.LightYellow;
                else
                    b_cnt1.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        private void t_cnt2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (count > 0)
            {
                if (t_cnt2.Text != "0")
                    b_cnt2.BackColor = Color.LightYellow;
                else
                    b_cnt2.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        private void t_cnt3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (count > 0)
            {
                if (t_cnt3.Text != "0")
                    b_cnt3.BackColor = Color.LightYellow;
                else
                    b_cnt3.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        private void t_cnt4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (count > 0)
            {
                if (t_cnt4.Text != "0")
                    b_cnt4.BackColor = Color.LightYellow;
                else
                    b_cnt4.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        private void t_cnt5_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (count > 0)
            {
                if (t_cnt5.Text != "0")
                    b_cnt5.BackColor = Color.LightYellow;
                else
                    b_cnt5.BackColor = Color.Transparent;

                fn_totamt();
            }
        }

        //거래처 결제 금액
        private void fn_totamt()
        {
            // Totals a piece-count order at fixed unit prices: 5,800 for t_cnt and t_cnt1, 9,100
            // for t_cnt2, 12,300 for t_cnt3, 22,300 for t_cnt4 and 27,800 for t_cnt5. For example,
            // 2 in t_cnt and 1 in t_cnt3 give 2 × 5800 + 12300 = 23,900.
            double just11 = 0.0;


            if (t_cnt.Text == "")
            {
                t_cnt.Text = "0";
            }

            if (t_cnt1.Text == "")
            {
                t_cnt1.Text = "0";
            }

            if (t_cnt2.Text == "")
            {
                t_cnt2.Text = "0";
            }

            if (t_cnt3.Text == "")
            {
                t_cnt3.Text = "0";
            }

            if (t_cnt4.Text == "")
            {
                t_cnt4.Text = "0";
            }

            if (t_cnt5.Text == "")
            {
                t_cnt5.Text = "0";
            }

            double cnt = Convert.ToDouble(t_cnt.Text);
            double cnt1 = Convert.ToDouble(t_cnt1.Text);
            double cnt2 = Convert.ToDouble(t_cnt2.Text);
            double cnt3 = Convert.ToDouble(t_cnt3.Text);
            double cnt4 = Convert.ToDouble(t_cnt4.Text);
            double cnt5 = Convert.ToDouble(t_cnt5.Text);

            if (cnt > 0)
            {
                just11 = just11 + 5800 * cnt;
            }

            if (cnt1 > 0)
            {
                just11 = just11 + 5800 * cnt1;
            }

            if (cnt2 > 0)
            {
                just11 = just11 + 9100 * cnt2;
            }

            if (cnt3 > 0)
            {
                just11 = just11 + 12300 * cnt3;
            }

            if (cnt4 > 0)
            {
                just11 = just11 + 22300 * cnt4;
            }

            if (cnt5 > 0)
            {
                just11 = just11 + 27800 * cnt5;
            }
            t_totamt.Text = string.Format("{0:#,###}", Convert.ToInt32(just11.ToString()));
        }
        private void cmdInq2_Click(object sender, EventArgs e)
        {

        }

        private void dataview3()
        {
        }


        private void t_text_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyData == Keys.Return)
            {
                dataview3();

            }

        }

        private void F_ETC1_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Acts only when count is positive. The type 백화점 sets its own trip and item defaults,
            // and every other type resets them.
            if (count > 0)
            {
                if (F_ETC1.Text == "백화점")
                {
                    F_ETC2.Text = "찾아오기";
                    F_ETC4.Text = "쇼핑백";
                }
                else
                {
                    F_ETC2.Text = "편도";
                    F_ETC4.Text = "서류";
                }

                // Check adjusts the payment method for the new vehicle type before farecac1
                // reprices the trip.
                Check();
                farecac1();
            }



        }
        //거래처월결제검사
        private void Check()
        {

            // Aligns payment method F_ETC3 with v_PAY_GBN. With T_DAY_SEQ empty, the selection is
            // only set: index 1 for pay type "2", or index 0 for vehicle code 01 otherwise. With
            // T_DAY_SEQ filled, pay type "2" forces index 1. Pay type "1" rejects payment value
            // "2" or vehicle 01 with a message and resets to index 0.
            if (T_DAY_SEQ.Text == "")
            {
                if (v_PAY_GBN == "2")
                {
                    F_ETC3.SelectedIndex = 1;
                }
                else
                {
                    if (F_ETC1.SelectedValue.ToString() == "01")
                    {
                        F_ETC3.SelectedIndex = 0;
                    }
                }

            }

            else
            {
                if (v_PAY_GBN == "2")
                {
                    F_ETC3.SelectedIndex = 1;
                }

                if (v_PAY_GBN == "1")
                {
                    if (F_ETC3.SelectedValue.ToString() == "2")
                    {
                        MessageBox.Show("신용결제를 사용하실 수 없습니다.월결제상담문의 1800-0000");
                        F_ETC3.SelectedIndex = 0;
                        return;
                    }

                    if (F_ETC1.SelectedValue.ToString() == "01")
                    {
                        MessageBox.Show("신용결제를 사용하실 수 없습니다.월결제상담문의 1800-0000");
                        F_ETC3.SelectedIndex = 0;
                        return;

                    }
                }
            }
        }
    }
}
