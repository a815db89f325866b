/*
 * Lists customer rows from the database in a read-only grid, loads a clicked row into the edit
 * fields, and saves those fields back as a delete followed by an insert. The caller sets p_Text,
 * p_Auth and p_gbn before showing the form; on Shown, p_gbn picks between the fixed-owner list
 * (dataview1_total) and the scoped list (dataview1). A key press or double-click on a grid row
 * copies that row into the public p_ properties and closes the form, so the caller reads the
 * choice after the form closes. Addresses are filled either through the FrmPost dialog or by page
 * script in webBrowser1 calling Setaddr1.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace CUSTOMER
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    public partial class FrmCust : Form
    {
        /// <summary>
        /// InitializeComponent must run first so webBrowser1 exists when ObjectForScripting is set.
        /// Assigning this form lets script in the loaded page call its public methods such as
        /// Setaddr1, which requires the class to be COM-visible; the ComVisible attribute on the
        /// class provides that.
        /// </summary>
        public FrmCust()
        {
            InitializeComponent();
            webBrowser1.ObjectForScripting = this;
        }

        /// <summary>
        /// These output properties, through p_LNG, are assigned only by the grid's KeyPress and
        /// DoubleClick handlers right before Close. If the form is closed any other way they keep
        /// whatever value they had before, which is null unless the caller set them.
        /// </summary>
        public string p_Post { get; set; }
        public string p_Addr { get; set; }
        public string p_Dong { get; set; }
        public string p_Dongnm { get; set; }
        public string p_COMPNM { get; set; }

        public string p_PRS { get; set; }
        public string p_DEPT { get; set; }
        public string p_TELNO { get; set; }
        public string p_ADDR_DETAIL { get; set; }
        public string p_HPNO { get; set; }


        public string p_LAT { get; set; }
        public string p_LNG { get; set; }

        /// <summary>
        /// Inputs read but never assigned here: p_Text is the owner key that filters the lists and
        /// is written as f_seq on save; p_Auth "01" or "02" widens dataview1; p_gbn "D" makes Shown
        /// load the fixed-owner list.
        /// </summary>
        public string p_Text { get; set; }
        public string p_Auth { get; set; }
        public string p_gbn { get; set; }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input returns null, and string concatenation renders null
        /// as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The phone field is checked before the company field, so with both empty only the phone
        /// message shows and focus goes there. Only an exactly empty string fails the check; spaces
        /// pass.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string memo;
            memo = "";

            if (t_hpno.Text == "")
            {
                MessageBox.Show("휴대폰을 입력하세요");
                t_hpno.Focus();
                return;
            }

            if (t_comp.Text == "")
            {
                MessageBox.Show("회사명을 입력하세요");
                t_comp.Focus();
                return;
            }

            string p_email= SqlText(t_email.Text);
            // Hyphens are removed from mobile, phone and postal numbers before quoting, so
            // "010-1234-5678" is stored as "01012345678".
            string p_hpno = SqlText(t_hpno.Text.Replace("-", ""));
            string p_comp = SqlText(t_comp.Text);
            string p_dept = SqlText(t_dept.Text);
            string p_name = SqlText(t_name.Text);
            string p_telno = SqlText(t_telno.Text.Replace("-", ""));
            string p_addrdongnm = SqlText(T_ADDRDONGNM.Text);
            string p_addrdong = SqlText(T_ADDRDONG.Text);
            string p_postno = SqlText(T_POSTNO.Text.Replace("-", ""));
            string p_addr = SqlText(T_ADDR.Text);
            string p_addr_detail = SqlText(T_ADDR_DETAIL.Text);

            DBCONN DB = new DBCONN();
            DB.Open();


            // A save is a delete of the row whose seq is in s_seq, followed by an insert, sent as
            // one command text. seq is not in the insert's column list, so the saved row does not
            // get the old seq from here; s_seq takes the new row's seq, so a second save replaces it.
            memo = " DELETE  ";
            memo += " FROM N_CUSTOMER_CUST  ";
            // The delete only ever targets N_CUSTOMER_CUST. A row listed from N_CUSTOMER
            // (dataview1 branch 1) is therefore never changed by saving it; the save adds a new
            // row to N_CUSTOMER_CUST instead.
            memo += " where seq = '" + SqlText(s_seq.Text) + "'  ";

            memo += " INSERT INTO N_CUSTOMER_CUST (f_seq,F_CUST_COMPNM,F_CUST_PRS,F_CUST_HPNO,F_CUST_ADDRDONG,F_CUST_ADDRDONGNM,F_CUST_ADDR, ";
            memo += " F_CUST_ADDR_DETAIL,F_CUST_POSTNO,F_CUST_TELNO,F_CUST_DEPT,F_CUST_EMAIL,F_LAT,F_LNG) values";
            // f_seq comes from p_Text, not from t_seq, so a row loaded from a branch 3 list is
            // saved under the current user's key rather than its former owner's.
            memo += " ('" + SqlText(p_Text) + "' ,'" + p_comp + "' ,'" + p_name + "' ,'" + p_hpno + "' ,'" + p_addrdong + "' ,'" + p_addrdongnm + "' ,'" + p_addr + "'  ";
            memo += " ,'" + p_addr_detail + "' ,'" + p_postno + "' ,'" + p_telno + "' ,'" + p_dept + "' ,'" + p_email + "','"+SqlText(t_lat.Text)+"','"+SqlText(t_lng.Text)+"' )";

            // SCOPE_IDENTITY() returns the identity value generated by the insert in this same
            // batch; cell [0][0] of the first table is that value, and it becomes the seq the next
            // save deletes.
            s_seq.Text = Convert.ToString(DB.GetDataSet(memo + "; select SCOPE_IDENTITY()").Tables[0].Rows[0][0]);
            DB.Close();
            MessageBox.Show("저장되었습니다");

            // Reloads with the current search text, so the saved row reappears with its new SEQ.
            dataview1();

        }
        private void cmdInq_Click(object sender, EventArgs e)
        {
            dataview1();
        }
        /// <summary>
        /// Builds one UNION ALL query of 17 columns: a group tag, then the 16 grid columns in the
        /// same order in every branch. Branch 1 is always present: N_CUSTOMER rows with f_seq =
        /// p_Text. p_Auth "01" adds N_CUSTOMER_CUST rows owned by p_Text (tag 2) and rows owned by
        /// any f_sawon_seq listed under admin p_Text in N_CUSTOMER_DEPT (tag 3). "02" adds the same
        /// two branches keyed by FN_ADMINSEQ(p_Text). Any other value yields branch 1 only.
        /// </summary>
        void dataview1()
        {
            dataGridView1.Rows.Clear();
            DBCONN DB = new DBCONN();
            DB.Open();
            // The count is written only when rows come back, so it is reset first to show 0 for an
            // empty result.
            s_cnt.Text = "0";
            string SQL = "  select 1,";
                  SQL +="\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
                  // UNION takes its column names from this first select, so the '' as SEQ and ''
                  // F_CUST_FAXNO aliases name the columns the fill loop reads. Branch 1 rows carry
                  // an empty SEQ, which is why saving one cannot replace it.
                  SQL +="\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,'' as SEQ, ";
			      SQL+="\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL,a.F_LAT,a.F_LNG ";
                  SQL += " from N_CUSTOMER  a with(nolock) ";
                  SQL += " where a.f_seq = '" + SqlText(p_Text) + "'";
                  // Each SELECT in the union needs its own WHERE, so the filter is repeated per
                  // branch. A search for "kim" matches names or companies containing it anywhere;
                  // % and _ typed by the user keep their LIKE meaning because SqlText only doubles
                  // quotes.
                  if(s_text.Text !="")
                  {
                      SQL += " and (a.F_CUST_PRS like '%'+'"+ SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
                  }

            if (p_Auth == "01")
            {

                SQL += " union all ";
                SQL += " select 2,";
                SQL += "\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
                SQL += "\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,a.SEQ, ";
                SQL+="\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL,a.F_LAT,a.F_LNG ";
                SQL += " from N_CUSTOMER_CUST  a with(nolock) ";
                SQL += " where a.f_seq = '" + SqlText(p_Text) + "'";
                if (s_text.Text != "")
                {
                    SQL += " and (a.F_CUST_PRS like '%'+'" + SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
                }

                SQL += " union all ";
                SQL += " select 3,";
                SQL += "\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
                SQL += "\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,a.SEQ, ";
                SQL+="\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL ,a.F_LAT,a.F_LNG";
                SQL += " from N_CUSTOMER_CUST  a with(nolock) ";
                // Rows owned by any employee key mapped to this admin key in N_CUSTOMER_DEPT; a
                // customer owned by p_Text itself and also listed there appears twice, once under
                // tag 2 and once under tag 3, since UNION ALL keeps duplicates.
                SQL += " where a.f_seq in (select f_sawon_seq from N_CUSTOMER_DEPT with(nolock) where f_admin_seq = '" + SqlText(p_Text) + "')";
                if (s_text.Text != "")
                {
                    SQL += " and (a.F_CUST_PRS like '%'+'" + SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
                }
            }

            if (p_Auth == "02")
            {
                SQL += " union all ";
                SQL += " select 2,";
                SQL += "\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
                SQL += "\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,a.SEQ, ";
                SQL+="\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL,a.F_LAT,a.F_LNG ";
                SQL += " from N_CUSTOMER_CUST  a with(nolock) ";
                
                // The value returned by FN_ADMINSEQ(p_Text) replaces p_Text as the owner key here
                // and in the branch 3 subquery below.
                SQL += " where a.f_seq = [dbo].[FN_ADMINSEQ]('" + SqlText(p_Text) + "')";
                if (s_text.Text != "")
                {
                    SQL += " and (a.F_CUST_PRS like '%'+'" + SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
                }

                SQL += " union all ";
                SQL += " select 3,";
                SQL += "\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
                SQL += "\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,a.SEQ, ";
                SQL+="\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL,a.F_LAT,a.F_LNG ";
                SQL += " from N_CUSTOMER_CUST  a with(nolock) ";
              
                SQL += " where a.f_seq in (select f_sawon_seq from N_CUSTOMER_DEPT with(nolock) where f_admin_seq = [dbo].[FN_ADMINSEQ]('" + SqlText(p_Text) + "'))";
                if (s_text.Text != "")
                {
                    SQL += " and (a.F_CUST_PRS like '%'+'" + SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
                }
            }

            // Sorting by the tag column keeps the groups in the order 1, 2, 3; order within a
            // group is not specified.
            SQL += " order by 1 asc ";

            DataSet ds = DB.GetDataSet(SQL);
            if (ds.Tables[0].Rows.Count > 0)
            {
                int icnt=0;
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Rows.Add() appends an empty row built from the designer columns and returns
                    // its index. Cells are then filled by column Name, so each string must match a
                    // designer column Name. DBNull.ToString() is empty, so database nulls show as
                    // blank.
                    int j = dataGridView1.Rows.Add();
                    dataGridView1.Rows[j].Cells["F_CUST_COMPNM"].Value = ds.Tables[0].Rows[i]["F_CUST_COMPNM"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_PRS"].Value = ds.Tables[0].Rows[i]["F_CUST_PRS"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDRDONGNM"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDRDONGNM"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDR"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDR"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDRDONG"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDRDONG"].ToString();
                    dataGridView1.Rows[j].Cells["F_SEQ"].Value = ds.Tables[0].Rows[i]["F_SEQ"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_EMAIL"].Value = ds.Tables[0].Rows[i]["F_CUST_EMAIL"].ToString();
                    dataGridView1.Rows[j].Cells["SEQ"].Value = ds.Tables[0].Rows[i]["SEQ"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_DEPT"].Value = ds.Tables[0].Rows[i]["F_CUST_DEPT"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_TELNO"].Value = ds.Tables[0].Rows[i]["F_CUST_TELNO"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_FAXNO"].Value = ds.Tables[0].Rows[i]["F_CUST_FAXNO"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_POSTNO"].Value = ds.Tables[0].Rows[i]["F_CUST_POSTNO"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDR_DETAIL"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDR_DETAIL"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_HPNO"].Value = ds.Tables[0].Rows[i]["F_CUST_HPNO"].ToString();

                    dataGridView1.Rows[j].Cells["F_LAT"].Value = ds.Tables[0].Rows[i]["F_LAT"].ToString();
                    dataGridView1.Rows[j].Cells["F_LNG"].Value = ds.Tables[0].Rows[i]["F_LNG"].ToString();

                    icnt = icnt + 1;
                }
                // icnt ends equal to the number of result rows.
                s_cnt.Text = icnt.ToString();
            }
            DB.Close();
        }
        /// <summary>
        /// Copies the current row, hidden columns included, into the edit fields. Setting s_seq to
        /// the row's SEQ makes the next save replace that N_CUSTOMER_CUST row; with no grid rows
        /// nothing changes.
        /// </summary>
        private void dataGridView1_Click(object sender, EventArgs e)
        {

            if (dataGridView1.Rows.Count == 0)
            {


            }
            else
            {

                string F_CUST_COMPNM = dataGridView1.CurrentRow.Cells["F_CUST_COMPNM"].Value.ToString();
                string F_CUST_PRS = dataGridView1.CurrentRow.Cells["F_CUST_PRS"].Value.ToString();
                string F_CUST_ADDRDONGNM = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONGNM"].Value.ToString();
                string F_CUST_ADDR = dataGridView1.CurrentRow.Cells["F_CUST_ADDR"].Value.ToString();
                string F_CUST_ADDRDONG = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONG"].Value.ToString();
                string F_SEQ = dataGridView1.CurrentRow.Cells["F_SEQ"].Value.ToString();
                string F_CUST_EMAIL = dataGridView1.CurrentRow.Cells["F_CUST_EMAIL"].Value.ToString();
                string SEQ = dataGridView1.CurrentRow.Cells["SEQ"].Value.ToString();
                string F_CUST_DEPT = dataGridView1.CurrentRow.Cells["F_CUST_DEPT"].Value.ToString();
                string F_CUST_TELNO = dataGridView1.CurrentRow.Cells["F_CUST_TELNO"].Value.ToString();
                string F_CUST_POSTNO = dataGridView1.CurrentRow.Cells["F_CUST_POSTNO"].Value.ToString();
                string F_CUST_ADDR_DETAIL = dataGridView1.CurrentRow.Cells["F_CUST_ADDR_DETAIL"].Value.ToString();
                string F_CUST_HPNO = dataGridView1.CurrentRow.Cells["F_CUST_HPNO"].Value.ToString();

                string F_LAT = dataGridView1.CurrentRow.Cells["F_LAT"].Value.ToString();
                string F_LNG = dataGridView1.CurrentRow.Cells["F_LNG"].Value.ToString();

                t_lat.Text=F_LAT;
                t_lng.Text=F_LNG;

                t_hpno.Text = F_CUST_HPNO;
                t_comp.Text = F_CUST_COMPNM;
                t_name.Text = F_CUST_PRS;
                

                T_ADDRDONGNM.Text = F_CUST_ADDRDONGNM;
                T_ADDR.Text = F_CUST_ADDR;
                T_ADDRDONG.Text = F_CUST_ADDRDONG;

                t_seq.Text = F_SEQ;
                t_email.Text = F_CUST_EMAIL;
                s_seq.Text = SEQ;

                t_dept.Text = F_CUST_DEPT;
                t_telno.Text = F_CUST_TELNO;
                T_POSTNO.Text = F_CUST_POSTNO;
                T_ADDR_DETAIL.Text = F_CUST_ADDR_DETAIL;


            }



        }

        /// <summary>
        /// Empty; the first query runs in FrmCust_Shown instead.
        /// </summary>
        private void FrmCust_Load(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Shown fires after the form first appears, by which time the caller has set p_gbn and
        /// p_Text. The handlers ignore sender and args, so passing null is harmless.
        /// </summary>
        private void FrmCust_Shown(object sender, EventArgs e)
        {
            if(p_gbn =="D")
            {
                button5_Click(null, null);
            }else{
                cmdInq_Click(null,null);
            }
        }

        /// <summary>
        /// Clearing s_seq detaches the form from the last loaded or saved row, so the next save's
        /// delete no longer names that row's seq. Focus goes to the email box, the top-left field
        /// of the panel.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            t_hpno.Text = "";
            t_comp.Text = "";
            t_name.Text = "";


            T_ADDRDONGNM.Text = "";
            T_ADDR.Text = "";
            T_ADDRDONG.Text = "";

            t_seq.Text = "";
            t_email.Text = "";
            s_seq.Text = "";

            t_dept.Text = "";
            t_telno.Text = "";
            T_POSTNO.Text = "";
            T_ADDR_DETAIL.Text = "";

            t_lat.Text="";
            t_lng.Text="";
            t_email.Focus();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Posts address=<road-name text> as UTF-8 form data into the hidden webBrowser1. The
            // text is not URL-encoded. If the control reference were null, ?. would yield null and
            // the body would be just "address=".
            string encodedData = "address=" + T_ADDRDONGNM?.Text;
            byte[] postData = Encoding.UTF8.GetBytes(encodedData);

            webBrowser1.Navigate("http://map-service.example/admin/cust/daummap1.asp", "", postData, "Content-Type: application/x-www-form-urlencoded");
            

        }
        /// <summary>
        /// Public on a COM-visible form, so script in the page loaded by button4 can call it.
        /// Argument positions: msg is the address, msg2 the road name, msg3 and msg4 the latitude
        /// and longitude; msg1 is not read. An empty msg changes nothing. T_POSTNO and T_ADDRDONG
        /// are left holding their previous values.
        /// </summary>
        public void Setaddr1(object msg,  object msg1, object msg2, object msg3, object msg4)
        {

            if (msg.ToString() =="")
            {
               
            }else{
                T_ADDRDONGNM.Text = msg2.ToString();
                T_ADDR.Text = msg.ToString();
                T_ADDR_DETAIL.Focus();
                t_lat.Text=msg3.ToString();
                t_lng.Text=msg4.ToString();
            }
           
        }

    

        /// <summary>
        /// Marking Enter as handled stops the grid from moving to the next row. KeyPress still
        /// fires, so Enter picks the row that was highlighted rather than the one below it.
        /// </summary>
        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any character key, not only Enter, picks the current row. The twelve exported values go
        /// into the p_ properties and the form closes; F_SEQ, email and SEQ are read but not
        /// exported.
        /// </summary>
        private void dataGridView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
            {
                return;
            }

            string F_CUST_COMPNM = dataGridView1.CurrentRow.Cells["F_CUST_COMPNM"].Value.ToString();
            string F_CUST_PRS = dataGridView1.CurrentRow.Cells["F_CUST_PRS"].Value.ToString();
            string F_CUST_ADDRDONGNM = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONGNM"].Value.ToString();
            string F_CUST_ADDR = dataGridView1.CurrentRow.Cells["F_CUST_ADDR"].Value.ToString();
            string F_CUST_ADDRDONG = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONG"].Value.ToString();
            string F_SEQ = dataGridView1.CurrentRow.Cells["F_SEQ"].Value.ToString();
            string F_CUST_EMAIL = dataGridView1.CurrentRow.Cells["F_CUST_EMAIL"].Value.ToString();
            string SEQ = dataGridView1.CurrentRow.Cells["SEQ"].Value.ToString();
            string F_CUST_DEPT = dataGridView1.CurrentRow.Cells["F_CUST_DEPT"].Value.ToString();
            string F_CUST_TELNO = dataGridView1.CurrentRow.Cells["F_CUST_TELNO"].Value.ToString();
            string F_CUST_POSTNO = dataGridView1.CurrentRow.Cells["F_CUST_POSTNO"].Value.ToString();
            string F_CUST_ADDR_DETAIL = dataGridView1.CurrentRow.Cells["F_CUST_ADDR_DETAIL"].Value.ToString();
            string F_CUST_HPNO = dataGridView1.CurrentRow.Cells["F_CUST_HPNO"].Value.ToString();
            string F_LAT = dataGridView1.CurrentRow.Cells["F_LAT"].Value.ToString();
            string F_LNG = dataGridView1.CurrentRow.Cells["F_LNG"].Value.ToString();

            p_Post = F_CUST_POSTNO;
            p_Addr = F_CUST_ADDR;
            p_Dong = F_CUST_ADDRDONG;
            p_Dongnm = F_CUST_ADDRDONGNM;
            p_COMPNM = F_CUST_COMPNM;
            p_PRS = F_CUST_PRS;
            p_DEPT = F_CUST_DEPT;
            p_TELNO = F_CUST_TELNO;
            p_ADDR_DETAIL = F_CUST_ADDR_DETAIL;
            p_HPNO = F_CUST_HPNO;
            p_LAT = F_LAT;
            p_LNG = F_LNG;

            this.Close();
        }

        /// <summary>
        /// Same selection as KeyPress, triggered by double-click.
        /// </summary>
        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
            {
                return;
            }

            string F_CUST_COMPNM = dataGridView1.CurrentRow.Cells["F_CUST_COMPNM"].Value.ToString();
            string F_CUST_PRS = dataGridView1.CurrentRow.Cells["F_CUST_PRS"].Value.ToString();
            string F_CUST_ADDRDONGNM = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONGNM"].Value.ToString();
            string F_CUST_ADDR = dataGridView1.CurrentRow.Cells["F_CUST_ADDR"].Value.ToString();
            string F_CUST_ADDRDONG = dataGridView1.CurrentRow.Cells["F_CUST_ADDRDONG"].Value.ToString();
            string F_SEQ = dataGridView1.CurrentRow.Cells["F_SEQ"].Value.ToString();
            string F_CUST_EMAIL = dataGridView1.CurrentRow.Cells["F_CUST_EMAIL"].Value.ToString();
            string SEQ = dataGridView1.CurrentRow.Cells["SEQ"].Value.ToString();
            string F_CUST_DEPT = dataGridView1.CurrentRow.Cells["F_CUST_DEPT"].Value.ToString();
            string F_CUST_TELNO = dataGridView1.CurrentRow.Cells["F_CUST_TELNO"].Value.ToString();
            string F_CUST_POSTNO = dataGridView1.CurrentRow.Cells["F_CUST_POSTNO"].Value.ToString();
            string F_CUST_ADDR_DETAIL = dataGridView1.CurrentRow.Cells["F_CUST_ADDR_DETAIL"].Value.ToString();
            string F_CUST_HPNO = dataGridView1.CurrentRow.Cells["F_CUST_HPNO"].Value.ToString();
            string F_LAT = dataGridView1.CurrentRow.Cells["F_LAT"].Value.ToString();
            string F_LNG = dataGridView1.CurrentRow.Cells["F_LNG"].Value.ToString();

            p_Post = F_CUST_POSTNO;
            p_Addr = F_CUST_ADDR;
            p_Dong = F_CUST_ADDRDONG;
            p_Dongnm = F_CUST_ADDRDONGNM;
            p_COMPNM = F_CUST_COMPNM;
            p_PRS = F_CUST_PRS;
            p_DEPT = F_CUST_DEPT;
            p_TELNO = F_CUST_TELNO;
            p_ADDR_DETAIL = F_CUST_ADDR_DETAIL;
            p_HPNO = F_CUST_HPNO;
            p_LAT = F_LAT;
            p_LNG = F_LNG;

            this.Close();

        }

        /// <summary>
        /// Enter (char 13) reruns dataview1 even when the fixed-owner list is showing, so the grid
        /// switches back to the p_Auth-scoped list.
        /// </summary>
        private void s_text_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            {
                dataview1();

            }
        }

        /// <summary>
        /// With text present, Enter opens FrmPost modally with the text as its search input. Only a
        /// non-empty p_Post fills postal code, address, dong and the trimmed road name, then puts
        /// the caret at the end of T_ADDR. This path leaves t_lat and t_lng unchanged. With the box
        /// empty, Enter just moves focus to T_ADDR.
        /// </summary>
        private void T_ADDRDONGNM_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (T_ADDRDONGNM.Text != "")
            {
                if (e.KeyChar == (char)13)
                {

                    FrmPost frm = new FrmPost();
                    frm.p_Text = T_ADDRDONGNM.Text;
                    frm.ShowDialog();

                    if (frm.p_Post != "" && frm.p_Post != null)
                    {
                        T_POSTNO.Text = frm.p_Post;
                        T_ADDR.Text = frm.p_Addr;
                        T_ADDRDONG.Text = frm.p_Dong;
                        T_ADDRDONGNM.Text = frm.p_Dongnm.Trim();

                        T_ADDR.Focus();
                        T_ADDR.Select(T_ADDR.Text.Length, 0);
                    }
                }
            }else{
                if (e.KeyChar == (char)13)
                {
                    T_ADDR.Focus();
                }
            }

        }

        private void button5_Click(object sender, EventArgs e)
        {
            dataview1_total();
        }

        /// <summary>
        /// A single select from N_CUSTOMER_CUST with a fixed f_seq literal, ignoring p_Text and
        /// p_Auth. It is sorted by column 2, F_CUST_COMPNM. SEQ is the real seq, so clicking a row
        /// and saving replaces it, though the saved copy takes p_Text as its f_seq.
        /// </summary>
        void dataview1_total()
        {
            dataGridView1.Rows.Clear();
            DBCONN DB = new DBCONN();
            DB.Open();
            s_cnt.Text = "0";
            string SQL = "  select 1,";
            SQL += "\ta.F_CUST_COMPNM,a.F_CUST_PRS,a.F_CUST_HPNO,a.F_CUST_ADDRDONGNM, ";
            SQL += "\ta.F_CUST_ADDR,a.F_CUST_ADDRDONG,a.F_SEQ,a.F_CUST_EMAIL,seq as SEQ, ";
            SQL += "\ta.F_CUST_DEPT,a.F_CUST_TELNO,'' F_CUST_FAXNO,a.F_CUST_POSTNO,a.F_CUST_ADDR_DETAIL,isnull(a.F_CUSTSEQ,'') as F_CUSTSEQ ";
            // Latitude and longitude are constant '0' in this list, so a row picked here returns
            // "0" for both.
            SQL += "\t,'0' as F_LAT, '0' as F_LNG ";
            SQL += " from N_CUSTOMER_CUST  a with(nolock) ";
            SQL += " where a.f_seq  = '3175167'";
            if (s_text.Text != "")
            {
                SQL += " and (a.F_CUST_PRS like '%'+'" + SqlText(s_text.Text) + "' + '%' or a.F_CUST_COMPNM like '%'+'" + SqlText(s_text.Text) + "' + '%') ";
            }

            SQL += " order by 2 asc ";

            DataSet ds = DB.GetDataSet(SQL);
            if (ds.Tables[0].Rows.Count > 0)
            {
                int icnt = 0;
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    int j = dataGridView1.Rows.Add();
                    dataGridView1.Rows[j].Cells["F_CUST_COMPNM"].Value = ds.Tables[0].Rows[i]["F_CUST_COMPNM"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_PRS"].Value = ds.Tables[0].Rows[i]["F_CUST_PRS"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDRDONGNM"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDRDONGNM"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDR"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDR"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDRDONG"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDRDONG"].ToString();
                    dataGridView1.Rows[j].Cells["F_SEQ"].Value = ds.Tables[0].Rows[i]["F_SEQ"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_EMAIL"].Value = ds.Tables[0].Rows[i]["F_CUST_EMAIL"].ToString();
                    dataGridView1.Rows[j].Cells["SEQ"].Value = ds.Tables[0].Rows[i]["SEQ"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_DEPT"].Value = ds.Tables[0].Rows[i]["F_CUST_DEPT"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_TELNO"].Value = ds.Tables[0].Rows[i]["F_CUST_TELNO"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_FAXNO"].Value = ds.Tables[0].Rows[i]["F_CUST_FAXNO"].ToString();
                    // The postal-code cell is filled from F_CUSTSEQ (null turned into ''), not
                    // from F_CUST_POSTNO. A row picked from this list therefore returns that value
                    // as p_Post, and clicking it loads it into T_POSTNO.
                    dataGridView1.Rows[j].Cells["F_CUST_POSTNO"].Value = ds.Tables[0].Rows[i]["F_CUSTSEQ"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_ADDR_DETAIL"].Value = ds.Tables[0].Rows[i]["F_CUST_ADDR_DETAIL"].ToString();
                    dataGridView1.Rows[j].Cells["F_CUST_HPNO"].Value = ds.Tables[0].Rows[i]["F_CUST_HPNO"].ToString();

                    dataGridView1.Rows[j].Cells["F_LAT"].Value = ds.Tables[0].Rows[i]["F_LAT"].ToString();
                    dataGridView1.Rows[j].Cells["F_LNG"].Value = ds.Tables[0].Rows[i]["F_LNG"].ToString();

                    icnt = icnt + 1;
                }
                s_cnt.Text = icnt.ToString();
            }
            DB.Close();
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

      
    }
}
