/*
 * Loads lookup lists into combo boxes, signs a customer in, and remembers the login in the current
 * user's registry. cmdLogin_Click checks that the ID and password boxes both have text, then calls
 * logindata. logindata runs one joined query, copies the first matching row into the form's v_
 * fields and text boxes, picks a fee set from the branch options, enables the tab pages and calls
 * setReg. setReg writes the ID and the protected password under the MetroCust key that getReg
 * reads from. dataview fills the bank and code combos from one batched query, and f_dong2_KeyPress
 * fills the postal address fields from the FrmPost search dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Net.Mail;

namespace CUSTOMER
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Sends eight SELECT statements as one batch and binds each result set to a combo box by
        /// its index. The order here must match the Tables[n] indexes used below: the bank list,
        /// five code groups, the '008' group again with a leading row, then the bank list again.
        /// Adding or removing a statement shifts every later index.
        /// </summary>
        private void dataview()
        {
            // The connection opened here stays open until every combo has been bound at the end of
            // the method.
            DBCONN DBC = new DBCONN(); DBC.Open();
            var Sql = " Select f_bankcd	,f_banknm";
            Sql = Sql + " from N_BANK with(nolock) order by f_bankcd asc";

            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '017' and f_delyn='N' order by f_code asc";

            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '024' order by f_code asc";

            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '023' order by f_code asc";

            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '008' order by f_code asc";

            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '025' order by f_code asc";


            // The union puts one row with a blank code and a fixed display text ahead of the '008'
            // codes. The ORDER BY applies to the whole union, and a blank code sorts before
            // non-empty codes, so that row comes first.
            Sql = Sql + " Select '' as f_code	,'전체' as f_codenm";
            Sql = Sql + " union all";
            Sql = Sql + " Select f_code	,f_codenm";
            Sql = Sql + " from N_CODE with(nolock) where f_gb = '008' order by f_code asc";

            // The bank list is queried a second time so cbobank1 gets its own DataTable. Binding
            // both combos to Tables[0] would make them share one currency manager in the form's
            // BindingContext, so their selections would change together.
            Sql = Sql + " Select f_bankcd	,f_banknm";
            Sql = Sql + " from N_BANK with(nolock) order by f_bankcd asc";

            DataSet DS = DBC.GetDataSet(Sql);

            cbobank.DataSource = DS.Tables[0];
            cbobank.DisplayMember = "f_banknm";
            cbobank.ValueMember = "f_bankcd";

            cbobank1.DataSource = DS.Tables[7];
            cbobank1.DisplayMember = "f_banknm";
            cbobank1.ValueMember = "f_bankcd";

            T_ORDERGBN.DataSource = DS.Tables[1];
            T_ORDERGBN.DisplayMember = "f_codenm";
            T_ORDERGBN.ValueMember = "f_code";

            F_ETC1.DataSource = DS.Tables[2];
            F_ETC1.DisplayMember = "f_codenm";
            F_ETC1.ValueMember = "f_code";
            // Index 2 selects the third row of the '024' list. If that list has fewer than three
            // rows, this throws ArgumentOutOfRangeException.
            F_ETC1.SelectedIndex = 2;

            F_ETC2.DataSource = DS.Tables[3];
            F_ETC2.DisplayMember = "f_codenm";
            F_ETC2.ValueMember = "f_code";

            F_ETC3.DataSource = DS.Tables[4];
            F_ETC3.DisplayMember = "f_codenm";
            F_ETC3.ValueMember = "f_code";

            F_ETC4.DataSource = DS.Tables[5];
            F_ETC4.DisplayMember = "f_codenm";
            F_ETC4.ValueMember = "f_code";

            s_etc4_b.DataSource = DS.Tables[6];
            s_etc4_b.DisplayMember = "f_codenm";
            s_etc4_b.ValueMember = "f_code";


            DBC.Close();
        }

        /// <summary>
        /// Returns a named value from the current user's MetroCust key as text. It returns an empty
        /// string when the key does not exist. A missing value name also gives an empty string,
        /// because Convert.ToString of null returns empty.
        /// </summary>
        private string getReg(string regVal)
        {
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser;
            rKey = rKey.OpenSubKey("MetroCust", true);

            if (rKey == null)
                return "";
            else
                return Convert.ToString(rKey.GetValue(regVal));


        }
        /// <summary>
        /// With text in the dong box, Enter (key char 13) opens the postal search, seeded with that
        /// text. With an empty box, Enter only moves focus to the address box.
        /// </summary>
        private void f_dong2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (f_dong2.Text != "")
            {
                if (e.KeyChar == 13)
                {

                    FrmPost form3 = new FrmPost();
                    form3.p_Text = f_dong2.Text;
                    form3.ShowDialog();

                    // A null or empty p_Post means nothing was picked in the dialog, so all four
                    // fields stay as they were typed.
                    if (form3.p_Post != "" && form3.p_Post != null)
                    {
                        f_postno2.Text = form3.p_Post;
                        f_addr2.Text = form3.p_Addr.Trim() + " ";
                        f_dongcd2.Text = form3.p_Dong;
                        f_dong2.Text = form3.p_Dongnm.Trim();

                        // Select with length zero puts the caret at the end of the address, after
                        // the added trailing space, so further typing is appended to the picked
                        // address.
                        f_addr2.Focus();
                        f_addr2.Select(f_addr2.Text.Length, 0);
                    }


                }
            }
            else
            {
                if (e.KeyChar == 13)
                {
                    f_addr2.Focus();
                }
            }

        }

        /// <summary>
        /// Matches the typed text against either the e-mail or the ID column together with the
        /// password. On a match it loads the customer, branch and fee data into the form. Only
        /// Rows[0] is read, so when several rows match, the first one returned is used.
        /// </summary>
        private void logindata()
        {
            DBCONN DBC = new DBCONN(); DBC.Open();
            var sql = " SELECT a.F_BRAN_CD,a.F_CUST_CD,a.F_CUST_GB,a.F_CUST_ID,a.F_CUST_PWD,a.F_CUST_COMPNM,a.F_CUST_CLASS,a.F_CUST_PRS ,a.F_CUST_DEPT   ";
            sql = sql + " ,a.F_CUST_TELNO,a.F_CUST_HPNO,a.F_CUST_ADDRDONG,isnull(a.F_CUST_ADDRDONGNM,'') as F_CUST_ADDRDONGNM,a.F_CUST_POSTNO,a.F_CUST_ADDR,a.F_PAY_GBN,a.F_CUST_EMAIL,a.F_SEQ ";
            sql = sql + " ,a.F_CUST_BANKCD1 as F_CUST_BANKCD,a.F_CUST_DEPNO1 as F_CUST_DEPNO,a.F_CUST_DEPNO_NAME1 as F_CUST_DEPNO_NAME";
            sql = sql + " ,[dbo].[FN_BANKNM](a.F_CUST_BANKCD) AS  F_CUST_BANKCDNM,[dbo].[FN_BANKNM](a.F_CUST_BANKCD1) AS  F_CUST_BANKCDNM1,isnull(a.F_CUST_BUNGI,'') as F_CUST_BUNGI";
            sql = sql + " ,isnull(a.f_cust_amt,0) as f_cust_amt,isnull(a.F_CUST_ADDRDONGNM1,'') as F_CUST_ADDRDONGNM1,a.f_cust_addr_detail ,d.F_BRAN_FEEOPT,d.f_BRAN_CALLGB";
            // F_LAT and F_LNG fall back to 0 when null, so the coordinate boxes receive "0" rather
            // than empty text.
            sql = sql + " ,isnull(a.F_LAT,0) as F_LAT ";
            sql = sql + " ,isnull(a.F_LNG,0) as F_LNG ";
            sql = sql + " ,c.F_INTERNETRSV_TIME";
            sql = sql + " ,c.F_INTERNETEND_TIME";
            sql = sql + " ,a.F_CUST_AUTH";
            sql = sql + " ,[dbo].[FN_CONDTE](convert(varchar,getdate(),112)) as todte";
            sql = sql + " ,a.F_CUST_DEPNO as F_DEPNO ";
            sql = sql + " ,a.F_CUST_DEPNO_NAME as F_DEPNO_NAME ";
            sql = sql + " ,[dbo].[FN_BRANNM](a.F_BRAN_CD) as F_BRAN_CDNM ";
            sql = sql + " ,substring(CONVERT(varchar,getdate(),112),5,2) as f_mm ";
            sql = sql + "  ,[dbo].[FN_CODENM]('024',a.F_CUST_CARGB) as F_CUST_CARGB  ";
            sql = sql + " ,a.F_CUST_B_GBN";
            sql = sql + " ,a.F_CUST_E_GBN";
            sql = sql + " ,[dbo].[FN_HANDPH](d.F_BRAN_HPNO) as F_BRAN_HPNO";
            sql = sql + " ,[dbo].[FN_HANDPH](d.F_BRAN_TELNO) as F_BRAN_TELNO";
            // When the left join to e finds no row for the customer's branch, F_INTERNETSTOP_TIME1
            // comes back as '1'.
            sql = sql + " ,isnull(e.F_INTERNETSTOP_TIME1,'1') as F_INTERNETSTOP_TIME1";

            // Each fee column is scaled by 0.01, so a stored 250 is read as 2.50. The cc columns
            // come from the fixed branch row. The dd columns, suffixed 1, come from the customer's
            // own branch and are null when dd has no row.
            sql = sql + " ,cc.f_SUBWAY_FEE*0.01 as f_SUBWAY_FEE,cc.f_AUTO_FEE*0.01 as f_AUTO_FEE,cc.f_DAMAS_FEE*0.01 as f_DAMAS_FEE ,cc.f_VAN_FEE*0.01 as f_VAN_FEE ";
            sql = sql + " ,cc.f_STON_FEE*0.01 as f_STON_FEE,cc.f_LTON_FEE*0.01 as f_LTON_FEE ,cc.f_QUICK_FEE*0.01 as f_QUICK_FEE ";
            sql = sql + " ,cc.F_FOOD_FEE*0.01 as F_FOOD_FEE,cc.F_DEPART_FEE*0.01 as F_DEPART_FEE,cc.F_DAERI_FEE*0.01 as F_DAERI_FEE ";
            sql = sql + " ,cc.F_CYCLE_FEE*0.01 as F_CYCLE_FEE,cc.F_PROV_FEE*0.01 as F_PROV_FEE,cc.F_DOCU_FEE*0.01 as F_DOCU_FEE ,cc.F_DAYDELV_FEE*0.01 as F_DAYDELV_FEE ";
            sql = sql + " ,cc.F_HANG_FEE*0.01 as F_HANG_FEE,cc.F_FOREGIN_FEE*0.01 as F_FOREGIN_FEE,cc.F_MOVE_FEE*0.01 as F_MOVE_FEE ,cc.F_FLOWER_FEE*0.01 as F_FLOWER_FEE ";

            sql = sql + " ,dd.f_SUBWAY_FEE*0.01 as f_SUBWAY_FEE1,dd.f_AUTO_FEE*0.01 as f_AUTO_FEE1,dd.f_DAMAS_FEE*0.01 as f_DAMAS_FEE1 ,dd.f_VAN_FEE*0.01 as f_VAN_FEE1 ";
            sql = sql + " ,dd.f_STON_FEE*0.01 as f_STON_FEE1,dd.f_LTON_FEE*0.01 as f_LTON_FEE1 ,dd.f_QUICK_FEE*0.01 as f_QUICK_FEE1 ";
            sql = sql + " ,dd.F_FOOD_FEE*0.01 as F_FOOD_FEE1,dd.F_DEPART_FEE*0.01 as F_DEPART_FEE1,dd.F_DAERI_FEE*0.01 as F_DAERI_FEE1 ";
            sql = sql + " ,dd.F_CYCLE_FEE*0.01 as F_CYCLE_FEE1,dd.F_PROV_FEE*0.01 as F_PROV_FEE1,dd.F_DOCU_FEE*0.01 as F_DOCU_FEE1 ,dd.F_DAYDELV_FEE*0.01 as F_DAYDELV_FEE1 ";
            sql = sql + " ,dd.F_HANG_FEE*0.01 as F_HANG_FEE1,dd.F_FOREGIN_FEE*0.01 as F_FOREGIN_FEE1,dd.F_MOVE_FEE*0.01 as F_MOVE_FEE1 ,dd.F_FLOWER_FEE*0.01 as F_FLOWER_FEE1 ";

            sql = sql + " FROM N_CUSTOMER a with(nolock) ";
            sql = sql + " left join N_bank b with(nolock) on a.F_CUST_BANKCD = b.f_bankcd";
            // c and cc are joined on a fixed branch code, not on the customer, so every returned
            // row carries the same c and cc values. d and cc are inner joins. If the customer's
            // F_BRAN_CD has no N_COMPANY row, or the fixed cc row is absent, no rows return and
            // the else branch reports a failed login.
            sql = sql + " join N_COMPANY_MANAGE c with(nolock) on c.F_BRAN_CD = '00001' ";
            sql = sql + " join N_COMPANY d with(nolock) on a.F_BRAN_CD = d.F_BRAN_CD ";
            sql = sql + " inner join N_COMPANY_FEE cc  with(nolock) on cc.f_bran_cd = '00001'";
            sql = sql + " left join N_COMPANY_MANAGE e with(nolock) on a.F_BRAN_CD = e.F_BRAN_CD ";
            sql = sql + " left join N_COMPANY_BRANFEE dd  with(nolock) on a.f_bran_cd = dd.f_bran_cd ";
            // Each single quote in the typed ID and password is doubled so it stays part of the
            // SQL string literal. The same ID text is compared with both f_cust_email and
            // f_cust_id.
            sql = sql + " where (a.f_cust_email = '" + f_user_id.Text.Replace("'", "''") + "' or a.f_cust_id = '" + f_user_id.Text.Replace("'", "''") + "') and a.F_CUST_PWD = '" + f_user_pwd.Text.Replace("'", "''") + "' ";
            DataSet DS = DBC.GetDataSet(sql);
            if (DS.Tables[0].Rows.Count > 0)
            {
                t_lat.Text = DS.Tables[0].Rows[0]["F_LAT"].ToString();
                t_lng.Text = DS.Tables[0].Rows[0]["F_LNG"].ToString();
                t_lat2.Text = DS.Tables[0].Rows[0]["F_LAT"].ToString();
                t_lng2.Text = DS.Tables[0].Rows[0]["F_LNG"].ToString();

                v_BRAN_HPNO = DS.Tables[0].Rows[0]["F_BRAN_HPNO"].ToString();
                v_BRAN_TELNO = DS.Tables[0].Rows[0]["F_BRAN_TELNO"].ToString();
                v_DEPNO = DS.Tables[0].Rows[0]["F_DEPNO"].ToString();
                v_DEPNO_NAME = DS.Tables[0].Rows[0]["F_DEPNO_NAME"].ToString();
                v_BRAN_CD = DS.Tables[0].Rows[0]["F_BRAN_CD"].ToString();
                v_CUST_CD = DS.Tables[0].Rows[0]["F_CUST_CD"].ToString();
                v_CUST_GB = DS.Tables[0].Rows[0]["F_CUST_GB"].ToString();
                v_CUST_ID = DS.Tables[0].Rows[0]["F_CUST_ID"].ToString();
                v_CUST_PWD = DS.Tables[0].Rows[0]["F_CUST_PWD"].ToString();
                v_CUST_COMPNM = DS.Tables[0].Rows[0]["F_CUST_COMPNM"].ToString();
                v_CUST_CLASS = DS.Tables[0].Rows[0]["F_CUST_CLASS"].ToString();
                v_CUST_PRS = DS.Tables[0].Rows[0]["F_CUST_PRS"].ToString();
                v_CUST_DEPT = DS.Tables[0].Rows[0]["F_CUST_DEPT"].ToString();
                v_CUST_TELNO = DS.Tables[0].Rows[0]["F_CUST_TELNO"].ToString();
                v_CUST_HPNO = DS.Tables[0].Rows[0]["F_CUST_HPNO"].ToString();
                v_CUST_ADDRDONG = DS.Tables[0].Rows[0]["F_CUST_ADDRDONG"].ToString();
                v_CUST_ADDRDONGNM = DS.Tables[0].Rows[0]["F_CUST_ADDRDONGNM"].ToString();
                v_CUST_POSTNO = DS.Tables[0].Rows[0]["F_CUST_POSTNO"].ToString();
                v_CUST_ADDR = DS.Tables[0].Rows[0]["F_CUST_ADDR"].ToString();
                v_PAY_GBN = DS.Tables[0].Rows[0]["F_PAY_GBN"].ToString();
                v_CUST_EMAIL = DS.Tables[0].Rows[0]["F_CUST_EMAIL"].ToString();
                v_SEQ = DS.Tables[0].Rows[0]["F_SEQ"].ToString();
                v_CUST_BANKCD = DS.Tables[0].Rows[0]["F_CUST_BANKCD"].ToString();
                v_CUST_DEPNO = DS.Tables[0].Rows[0]["F_CUST_DEPNO"].ToString();
                v_CUST_DEPNO_NAME = DS.Tables[0].Rows[0]["F_CUST_DEPNO_NAME"].ToString();

                v_CUST_BANKCDNM1 = DS.Tables[0].Rows[0]["F_CUST_BANKCDNM1"].ToString();
                v_CUST_BANKCDNM = DS.Tables[0].Rows[0]["F_CUST_BANKCDNM"].ToString();
                v_CUST_BUNGI = DS.Tables[0].Rows[0]["F_CUST_BUNGI"].ToString();
                v_cust_amt = DS.Tables[0].Rows[0]["f_cust_amt"].ToString();

                v_cust_addrdongnm1 = DS.Tables[0].Rows[0]["f_cust_addrdongnm1"].ToString();
                v_cust_addr_detail = DS.Tables[0].Rows[0]["f_cust_addr_detail"].ToString();
                v_INTERNETRSV_TIME = DS.Tables[0].Rows[0]["F_INTERNETRSV_TIME"].ToString();
                v_INTERNETEND_TIME = DS.Tables[0].Rows[0]["F_INTERNETEND_TIME"].ToString();
                v_CUST_AUTH = DS.Tables[0].Rows[0]["F_CUST_AUTH"].ToString();
                v_time = DS.Tables[0].Rows[0]["todte"].ToString();
                v_BRAN_CDNM = DS.Tables[0].Rows[0]["F_BRAN_CDNM"].ToString();
                v_mm = DS.Tables[0].Rows[0]["f_mm"].ToString();
                v_CUST_CARGB = DS.Tables[0].Rows[0]["F_CUST_CARGB"].ToString();

                v_CUST_B_GBN = DS.Tables[0].Rows[0]["F_CUST_B_GBN"].ToString();
                v_CUST_E_GBN = DS.Tables[0].Rows[0]["F_CUST_E_GBN"].ToString();
                v_INTERNETSTOP_TIME1 = DS.Tables[0].Rows[0]["F_INTERNETSTOP_TIME1"].ToString();

                v_BRAN_FEEOPT = DS.Tables[0].Rows[0]["F_BRAN_FEEOPT"].ToString();
                v_BRAN_CALLGB = DS.Tables[0].Rows[0]["f_BRAN_CALLGB"].ToString();


                // The query replaces a null f_cust_amt with 0, and Convert.ToInt32 needs the value
                // as integer text. With format {0:#,###}, a value of 1234567 shows as 1,234,567,
                // and 0 shows as empty text.
                txtamt.Text = string.Format("{0:#,###}", Convert.ToInt32(v_cust_amt));
                txtpwd.Text = v_CUST_PWD;
                T_COMPNM.Text = v_CUST_COMPNM;
                T_CUST_PRS.Text = v_CUST_PRS;
                T_DEPTNM.Text = v_CUST_DEPT;
                T_CUST_HPNO.Text = v_CUST_HPNO;
                t_dong.Text = v_CUST_ADDRDONGNM;
                t_dongcd.Text = v_CUST_ADDRDONG;
                t_postno.Text = v_CUST_POSTNO;
                t_addr.Text = v_CUST_ADDR;
                T_CUST_TELNO.Text = v_CUST_TELNO;
                txtemail.Text = v_CUST_EMAIL;
                txthpno.Text = v_CUST_HPNO;
                txtcompnm.Text = v_CUST_COMPNM;
                txtdept.Text = v_CUST_DEPT;
                txtname.Text = v_CUST_PRS;
                txttelno.Text = v_CUST_TELNO;
                f_dong2.Text = v_CUST_ADDRDONGNM;
                f_dongcd2.Text = v_CUST_ADDRDONG;
                f_postno2.Text = v_CUST_POSTNO;
                f_addr2.Text = v_CUST_ADDR;
                cbobank.Text = v_CUST_BANKCDNM;
                f_depno.Text = v_DEPNO;
                txtdepnm.Text = v_DEPNO_NAME;
                t_addr_d.Text = v_cust_addr_detail;
                t_cust_addrdongnm1.Text = v_cust_addrdongnm1;
                f_addr2_d.Text = v_cust_addr_detail;
                
                T_AMT.Text = string.Format("{0:#,###}", Convert.ToInt32(v_cust_amt));
                txtemail1.Text = v_CUST_EMAIL;
                cbobank1.Text = v_CUST_BANKCDNM1;
                f_depno1.Text = v_CUST_DEPNO;
                // txtdepnm1 always gets a fixed text here rather than a value from the row.
                txtdepnm1.Text = "(주)belnovik";


                t_dte.Text = v_time;
                F_ETC1.Text = v_CUST_CARGB;

                // When the car-type name returned by FN_CODENM equals this text, or the branch
                // code equals this code, F_ETC2 and F_ETC4 are preset by display text.
                if (v_CUST_CARGB == "백화점" || v_BRAN_CD == "69794")
                {
                    F_ETC2.Text = "찾아오기";
                    F_ETC4.Text = "쇼핑백";
                }

                // The fee set depends on the branch options. F_BRAN_FEEOPT "1" takes the cc
                // columns, "2" with call type "1" takes the dd columns, and "2" with call type "2"
                // runs the separate query below. Any other combination leaves the v_ fee fields
                // with whatever values they held before.
                if (v_BRAN_FEEOPT == "1")
                {
                    v_SUBWAY_FEE = DS.Tables[0].Rows[0]["f_SUBWAY_FEE"].ToString();
                    v_AUTO_FEE = DS.Tables[0].Rows[0]["f_AUTO_FEE"].ToString();
                    v_DAMAS_FEE = DS.Tables[0].Rows[0]["f_DAMAS_FEE"].ToString();
                    v_VAN_FEE = DS.Tables[0].Rows[0]["f_VAN_FEE"].ToString();
                    v_STON_FEE = DS.Tables[0].Rows[0]["f_STON_FEE"].ToString();
                    v_LTON_FEE = DS.Tables[0].Rows[0]["f_LTON_FEE"].ToString();
                    v_QUICK_FEE = DS.Tables[0].Rows[0]["f_QUICK_FEE"].ToString();
                    v_FOOD_FEE = DS.Tables[0].Rows[0]["F_FOOD_FEE"].ToString();
                    v_DEPART_FEE = DS.Tables[0].Rows[0]["F_DEPART_FEE"].ToString();
                    v_DAERI_FEE = DS.Tables[0].Rows[0]["F_DAERI_FEE"].ToString();
                    v_CYCLE_FEE = DS.Tables[0].Rows[0]["F_CYCLE_FEE"].ToString();
                    v_PROV_FEE = DS.Tables[0].Rows[0]["F_PROV_FEE"].ToString();
                    v_DOCU_FEE = DS.Tables[0].Rows[0]["F_DOCU_FEE"].ToString();
                    v_DAYDELV_FEE = DS.Tables[0].Rows[0]["F_DAYDELV_FEE"].ToString();
                    v_HANG_FEE = DS.Tables[0].Rows[0]["F_HANG_FEE"].ToString();
                    v_FOREGIN_FEE = DS.Tables[0].Rows[0]["F_FOREGIN_FEE"].ToString();
                    v_MOVE_FEE = DS.Tables[0].Rows[0]["F_MOVE_FEE"].ToString();
                    v_FLOWER_FEE = DS.Tables[0].Rows[0]["F_FLOWER_FEE"].ToString();

                }

                if (v_BRAN_FEEOPT == "2" && v_BRAN_CALLGB == "1")
                {

                    v_SUBWAY_FEE = DS.Tables[0].Rows[0]["f_SUBWAY_FEE1"].ToString();
                    v_AUTO_FEE = DS.Tables[0].Rows[0]["f_AUTO_FEE1"].ToString();
                    v_DAMAS_FEE = DS.Tables[0].Rows[0]["f_DAMAS_FEE1"].ToString();
                    v_VAN_FEE = DS.Tables[0].Rows[0]["f_VAN_FEE1"].ToString();
                    v_STON_FEE = DS.Tables[0].Rows[0]["f_STON_FEE1"].ToString();
                    v_LTON_FEE = DS.Tables[0].Rows[0]["f_LTON_FEE1"].ToString();
                    v_QUICK_FEE = DS.Tables[0].Rows[0]["f_QUICK_FEE1"].ToString();
                    v_FOOD_FEE = DS.Tables[0].Rows[0]["F_FOOD_FEE1"].ToString();
                    v_DEPART_FEE = DS.Tables[0].Rows[0]["F_DEPART_FEE1"].ToString();
                    v_DAERI_FEE = DS.Tables[0].Rows[0]["F_DAERI_FEE1"].ToString();
                    v_CYCLE_FEE = DS.Tables[0].Rows[0]["F_CYCLE_FEE1"].ToString();
                    v_PROV_FEE = DS.Tables[0].Rows[0]["F_PROV_FEE1"].ToString();
                    v_DOCU_FEE = DS.Tables[0].Rows[0]["F_DOCU_FEE1"].ToString();
                    v_DAYDELV_FEE = DS.Tables[0].Rows[0]["F_DAYDELV_FEE1"].ToString();
                    v_HANG_FEE = DS.Tables[0].Rows[0]["F_HANG_FEE1"].ToString();
                    v_FOREGIN_FEE = DS.Tables[0].Rows[0]["F_FOREGIN_FEE1"].ToString();
                    v_MOVE_FEE = DS.Tables[0].Rows[0]["F_MOVE_FEE1"].ToString();
                    v_FLOWER_FEE = DS.Tables[0].Rows[0]["F_FLOWER_FEE1"].ToString();
                }

                // Reads N_COMPANY_BRANFEE for the customer's branch in its own query on the
                // still-open DBC, with the same 0.01 scaling. When no row exists, the fee fields
                // keep their earlier values.
                if (v_BRAN_FEEOPT == "2" && v_BRAN_CALLGB == "2")
                {
                    var sqlfee = "Select ";
                    sqlfee = sqlfee + " a.f_SUBWAY_FEE*0.01 as f_SUBWAY_FEE,a.f_AUTO_FEE*0.01 as f_AUTO_FEE,a.f_DAMAS_FEE*0.01 as f_DAMAS_FEE ,a.f_VAN_FEE*0.01 as f_VAN_FEE ";
                    sqlfee = sqlfee + " ,a.f_STON_FEE*0.01 as f_STON_FEE,a.f_LTON_FEE*0.01 as f_LTON_FEE ,a.f_QUICK_FEE*0.01 as f_QUICK_FEE ";
                    sqlfee = sqlfee + " ,a.F_FOOD_FEE*0.01 as F_FOOD_FEE,a.F_DEPART_FEE*0.01 as F_DEPART_FEE,a.F_DAERI_FEE*0.01 as F_DAERI_FEE ";
                    sqlfee = sqlfee + " ,a.F_CYCLE_FEE*0.01 as F_CYCLE_FEE,a.F_PROV_FEE*0.01 as F_PROV_FEE,a.F_DOCU_FEE*0.01 as F_DOCU_FEE ,a.F_DAYDELV_FEE*0.01 as F_DAYDELV_FEE ";
                    sqlfee = sqlfee + " ,a.F_HANG_FEE*0.01 as F_HANG_FEE,a.F_FOREGIN_FEE*0.01 as F_FOREGIN_FEE,a.F_MOVE_FEE*0.01 as F_MOVE_FEE ,a.F_FLOWER_FEE*0.01 as F_FLOWER_FEE ";
                    sqlfee = sqlfee + " from N_COMPANY_BRANFEE A with(nolock) ";
                    sqlfee = sqlfee + " where a.f_bran_cd = '" + v_BRAN_CD.Replace("'", "''") + "'  ";

                    DataSet ds1 = DBC.GetDataSet(sqlfee);

                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        v_SUBWAY_FEE = ds1.Tables[0].Rows[0]["f_SUBWAY_FEE"].ToString();
                        v_AUTO_FEE = ds1.Tables[0].Rows[0]["f_AUTO_FEE"].ToString();
                        v_DAMAS_FEE = ds1.Tables[0].Rows[0]["f_DAMAS_FEE"].ToString();
                        v_VAN_FEE = ds1.Tables[0].Rows[0]["f_VAN_FEE"].ToString();
                        v_STON_FEE = ds1.Tables[0].Rows[0]["f_STON_FEE"].ToString();
                        v_LTON_FEE = ds1.Tables[0].Rows[0]["f_LTON_FEE"].ToString();
                        v_QUICK_FEE = ds1.Tables[0].Rows[0]["f_QUICK_FEE"].ToString();
                        v_FOOD_FEE = ds1.Tables[0].Rows[0]["F_FOOD_FEE"].ToString();
                        v_DEPART_FEE = ds1.Tables[0].Rows[0]["F_DEPART_FEE"].ToString();
                        v_DAERI_FEE = ds1.Tables[0].Rows[0]["F_DAERI_FEE"].ToString();
                        v_CYCLE_FEE = ds1.Tables[0].Rows[0]["F_CYCLE_FEE"].ToString();
                        v_PROV_FEE = ds1.Tables[0].Rows[0]["F_PROV_FEE"].ToString();
                        v_DOCU_FEE = ds1.Tables[0].Rows[0]["F_DOCU_FEE"].ToString();
                        v_DAYDELV_FEE = ds1.Tables[0].Rows[0]["F_DAYDELV_FEE"].ToString();
                        v_HANG_FEE = ds1.Tables[0].Rows[0]["F_HANG_FEE"].ToString();
                        v_FOREGIN_FEE = ds1.Tables[0].Rows[0]["F_FOREGIN_FEE"].ToString();
                        v_MOVE_FEE = ds1.Tables[0].Rows[0]["F_MOVE_FEE"].ToString();
                        v_FLOWER_FEE = ds1.Tables[0].Rows[0]["F_FLOWER_FEE"].ToString();
                    }

                }
                // Each branch closes DBC after its last query, so the fee lookup above must stay
                // before this line.
                DBC.Close();


                tabPage1.Enabled = true;
                tabPage2.Enabled = true;
                tabPage4.Enabled = true;
                tabPage5.Enabled = true;

                // Only authority code "01" enables tabPage6. The other four tabs are enabled for
                // every successful login.
                if (v_CUST_AUTH != "01")
                {
                    tabPage6.Enabled = false;
                }
                else
                {
                    tabPage6.Enabled = true;
                }


                // The window title combines the branch code, the branch name, both branch phone
                // numbers and the BRANCD value returned by getReg1.
                this.Text = v_BRAN_CD + ":" + v_BRAN_CDNM + " 연락처:" + v_BRAN_HPNO + " :" + v_BRAN_TELNO + " 회사코드:" + getReg1("BRANCD").ToString();

                // setReg runs only after a successful match, so a failed attempt never overwrites
                // the stored login.
                setReg();
                tabControl1.SelectedIndex = 0;
                t_dong1.Focus();
            }
            else
            {
                // A failed match disables all five tab pages, so a form that was signed in before
                // also loses access. The v_ fields keep their earlier values.
                MessageBox.Show("등록된 ID나 비밀번호가 잘못되었습니다 \n 사용자등록 후 로그인하세요");
                tabPage1.Enabled = false;
                tabPage2.Enabled = false;
                tabPage4.Enabled = false;
                tabPage5.Enabled = false;
                tabPage6.Enabled = false;


                DBC.Close();
            }
        }

        /// <summary>
        /// Writes the login under HKCU\MetroCust, creating the key when needed. The EMAIL value
        /// holds the text typed in the ID box, which may be an ID rather than an e-mail, since
        /// logindata accepts either.
        /// </summary>
        private void setReg()
        {
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("MetroCust");
            rKey.SetValue("EMAIL", f_user_id.Text);

            // The password is kept encrypted for this Windows user (DPAPI), not as typed.
            rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("MetroCust");
            rKey.SetValue("HPNO", Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(f_user_pwd.Text), null, System.Security.Cryptography.DataProtectionScope.CurrentUser)));
            rKey.Close();
        }


        /// <summary>
        /// An empty ID or password stops here with a message, so logindata never runs its query
        /// with either box empty. Text made only of spaces still passes.
        /// </summary>
        private void cmdLogin_Click(object sender, EventArgs e)
        {
            if (f_user_id.Text == "")
            {
                MessageBox.Show("아이디를 입력하세요");
                return;
            }

            if (f_user_pwd.Text == "")
            {
                MessageBox.Show("비밀번호를 입력하세요");
                return;
            }


            logindata();
        }

        /// <summary>
        /// The inquiry button only delegates to dataview1.
        /// </summary>
        private void cmdInq_Click(object sender, EventArgs e)
        {
            dataview1();
        }
    }
}
