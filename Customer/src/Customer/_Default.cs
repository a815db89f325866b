/*
 * Web Forms page that picks a customer from a MySQL list filtered by the first kana of their
 * reading, shows that customer's dog names and their schedule from today on, and creates or
 * deletes schedule rows. Creation takes two steps: Confirm turns the dates and time boxes into
 * preview lines of the form date,flags in lstScheduleConfirm, and btnCreateSingle_Click splits
 * those same lines back into MakeSchedule calls, so the line format binds the two. Every handler
 * opens its own CustomertDB, passes its m_db connection to the load methods and closes it at the
 * end.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using MySQLClass;

namespace Customer
{
    public class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// These controls are declared in the page markup, and ASP.NET fills these fields by
        /// control ID, so a field renamed here no longer reaches its control.
        /// </summary>
        protected HtmlForm form1;
        protected ToolkitScriptManager ToolkitScriptManager1;
        protected Literal Literal2;
        protected DropDownList cmbCustHead;
        protected Button btnShowSchedule;
        protected Literal ltHead;
        protected ListBox lstCustomer;
        protected Literal ltCustInfo;
        protected Literal lt1CustSchedule;
        protected ListBox lstCustSchedule;
        protected Button btnCreateSingle;
        protected Button btnDelSchedule;
        protected HyperLink hLReadCust;
        protected TextBox txtSingleDate;
        protected FilteredTextBoxExtender txtSingleDate_FilteredTextBoxExtender;
        protected CalendarExtender txtSingleDate_CalendarExtender;
        protected CheckBox chkmorning;
        protected CheckBox chkday;
        protected CheckBox chkeve;
        protected CheckBox chkClear;
        protected TextBox txtSingleNote;
        protected RadioButton rdoME;
        protected RadioButton rdoMorning;
        protected RadioButton rdoEvening;
        protected TextBox txtFinishDate;
        protected FilteredTextBoxExtender FilteredTextBoxExtender1;
        protected CalendarExtender CalendarExtender1;
        protected CheckBox chkFinMo;
        protected CheckBox chkFinDay;
        protected CheckBox chkFinEve;
        protected Button btnConfirm;
        protected ListBox lstScheduleConfirm;
        protected CheckBox chkwkmon;
        protected CheckBox chkwktue;
        protected CheckBox chkwkwed;
        protected CheckBox chkwkthu;
        protected CheckBox chkwkfri;
        protected CheckBox chkwksat;
        protected CheckBox chkwksun;
        protected Literal ltStatus;
        protected Literal Literal1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // During a client callback nothing below runs: the date default and the customer list
            // are left as they are.
            if (IsCallback == true)
            {
                return;
            }
            if (txtSingleDate.Text == "")
            {
                txtSingleDate.Text = DateTime.Now.ToString("yyyy/MM/dd");
            }
            
            // Fills the list only while it is empty, so a filled list and the customer selected in
            // it are kept.
            if( lstCustomer.Items.Count == 0)
            {
                CustomertDB db = new CustomertDB(true);
                LoadCustomer(ref db.m_db);
                db.Close();
            }

        }
        /// <summary>
        /// Rebuilds lstCustomer from tblCustomer. The kana row chosen in cmbCustHead becomes a
        /// WHERE matching readings that start with any kana of that row; any other value lists
        /// everyone, ordered by Kana. Each item shows CustomerName and carries dataid, which the
        /// other methods send as the CustomerID. For example, か lists the customers whose Kana
        /// begins with か, き, く, け or こ.
        /// </summary>
        protected void LoadCustomer(ref MySql.Data.MySqlClient.MySqlConnection db)
        {
            lstCustomer.Items.Clear();
            string sql = "SELECT * FROM tblCustomer ";
            switch (cmbCustHead.SelectedValue)
            {
                case "あ":
                    sql += " WHERE Kana Like('あ%') OR Kana Like('い%') OR Kana Like('う%') OR Kana Like('え%') OR Kana Like('お%')  ";
                    break;
                case "か":
                    sql += " WHERE Kana Like('か%') OR Kana Like('き%') OR Kana Like('く%') OR Kana Like('け%') OR Kana Like('こ%') ";
                    break;
                case "さ":
                    sql += " WHERE Kana Like('さ%') OR Kana Like('し%') OR Kana Like('す%') OR Kana Like('せ%') OR Kana Like('そ%') ";
                    break;
                case "た":
                    sql += " WHERE Kana Like('た%') OR Kana Like('ち%') OR Kana Like('つ%') OR Kana Like('て%') OR Kana Like('と%')  ";
                    break;
                case "な":
                    sql += " WHERE Kana Like('な%') OR Kana Like('に%') OR Kana Like('ぬ%') OR Kana Like('ね%') OR Kana Like('の%')  ";
                    break;
                case "は":
                    sql += " WHERE Kana Like('は%') OR Kana Like('ひ%') OR Kana Like('ふ%') OR Kana Like('へ%') OR Kana Like('ほ%')  ";
                    break;
                case "ま":
                    sql += " WHERE Kana Like('ま%') OR Kana Like('み%') OR Kana Like('む%') OR Kana Like('め%') OR Kana Like('も%')  ";
                    break;
                case "や":
                    sql += " WHERE Kana Like('や%') OR Kana Like('ゆ%') OR Kana Like('よ%')  ";
                    break;
                case "ら":
                    sql += " WHERE Kana Like('ら%') OR Kana Like('り%') OR Kana Like('る%') OR Kana Like('れ%') OR Kana Like('ろ%')  ";
                    break;
                case "わ":
                    sql += " WHERE Kana Like('わ%') OR Kana Like('を%') OR Kana Like('ん%') ";
                    break;
                default:
                    break;

            }
            sql += " ORDER BY KANA";
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, db);
            MySql.Data.MySqlClient.MySqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                lstCustomer.Items.Add(new ListItem(reader.GetString("CustomerName"), reader.GetString("dataid")));
            }
            reader.Close();
        }


        /// <summary>
        /// Writes the selected customer's dog names into ltCustInfo, each HTML-encoded and followed
        /// by a comma, so two dogs give A,B, and none give an empty string; with no selection it
        /// only sets a status message.
        /// </summary>
        protected void LoadCustInfo(ref MySql.Data.MySqlClient.MySqlConnection db)
        {
            if (lstCustomer.SelectedIndex == -1)
            {
                ltStatus.Text = "顧客未選択";
                return;
            }
            string sql = "SELECT DogName FROM tblDogInfo WHERE CustomerID = ?cid";
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, db);
            cmd.Parameters.AddWithValue("?cid", lstCustomer.SelectedValue.ToString());
            MySql.Data.MySqlClient.MySqlDataReader reader = cmd.ExecuteReader();
            ltCustInfo.Text = "";
            while (reader.Read())
            {
                ltCustInfo.Text += HttpUtility.HtmlEncode(reader.GetString("DogName"));
                ltCustInfo.Text += ",";
            }
            reader.Close();
            cmd.Dispose();
        }

        /// <summary>
        /// Fills lstCustSchedule with the selected customer's rows dated today or later, by date.
        /// Each line is the short date, the weekday kanji in parentheses, 朝, 昼 and 夕 for each
        /// non-zero Morning, Daytime and Afternoon flag, then the note; its value is the row's
        /// dataid, which the delete uses. A Monday with Morning 1, Daytime 0, Afternoon 1 and note
        /// x reads &lt;date&gt;(月) 朝夕x. With no selection, the list is left unchanged.
        /// </summary>
        protected void LoadCustSchedule(ref MySql.Data.MySqlClient.MySqlConnection db)
        {
            if (lstCustomer.SelectedIndex == -1)
            {
                return;
            }
            string sql = "SELECT dataid, CustomerID, tblSchedule.JobDate, tblSchedule.Morning, tblSchedule.Daytime, tblSchedule.Afternoon, tblSchedule.scNote, tblSchedule.JobDate ";
            sql += " FROM tblSchedule ";
            sql += "WHERE tblSchedule.CustomerID = ?cid ";
            sql += " AND tblSchedule.JobDate >= CURDATE()";
            sql += " ORDER BY tblSchedule.JobDate";
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, db);
            cmd.Parameters.AddWithValue("?cid", lstCustomer.SelectedValue.ToString());
            MySql.Data.MySqlClient.MySqlDataReader reader = cmd.ExecuteReader();
            // Indexed by DayOfWeek, which counts from Sunday as 0, so the array must start with 日.
            string[] DofW = { "日", "月", "火", "水", "木", "金", "土" };
            lstCustSchedule.Items.Clear();
            while (reader.Read())
            {
                DateTime tmpdate = DateTime.Parse(reader["JobDate"].ToString());
                string listString = tmpdate.ToShortDateString();
                listString += "(" + DofW[(int)tmpdate.DayOfWeek] + ") ";
                listString +=  reader["Morning"].ToString() != "0" ? "朝" : "" ;
                listString += reader["Daytime"].ToString() != "0" ? "昼" : "";
                listString += reader["Afternoon"].ToString() != "0" ? "夕" : "";
                listString += reader["scNote"].ToString();
                lstCustSchedule.Items.Add(new ListItem(listString, reader.GetString("dataid")));
            }
            if (lstCustSchedule.Items.Count == 0)
            {
                lstCustSchedule.Items.Add("予定無し");
            }

            reader.Close();
        }

        /// <summary>
        /// Creates one tblSchedule row per preview line. Confirm runs first, so the preview always
        /// follows the current inputs rather than an earlier confirm. The note goes only to the
        /// first line's row. With an empty preview the status says so and nothing is inserted; the
        /// schedule list is reloaded on the same connection afterwards.
        /// </summary>
        protected void btnCreateSingle_Click(object sender, EventArgs e)
        {
            if( lstCustomer.SelectedIndex == -1)
            {
                ltStatus.Text = "顧客未選択です";
                return;
            }
            ltStatus.Text = "作成開始";

            Confirm();
            if (lstScheduleConfirm.Items.Count == 0)
            {
                ltStatus.Text = "予定が作成できません";
            }
            CustomertDB db = new CustomertDB(true);
            int ix=0;
            foreach (ListItem item in lstScheduleConfirm.Items)
            {
                string[] chkm = item.Text.Split(',');
                ltStatus.Text +=item + "<br/>";
                string note;
                if( ix == 0)
                {
                    note = txtSingleNote.Text;
                }
                else
                {
                    note = "";
                }
                // Needs at least three flag characters after the comma: D,101 inserts date D with
                // morning 1, day 0 and evening 1.
                bool res = MakeSchedule(ref db, chkm[0], lstCustomer.SelectedValue, chkm[1][0], chkm[1][1], chkm[1][2], note);
                ix++;
            }
            LoadCustSchedule(ref db.m_db);
            db.Close();
        }


        /// <summary>
        /// スケジュールを新規登録します
        /// </summary>
        protected bool MakeSchedule(ref MySQLClass.CustomertDB db, string jobdate, string CustID, char mor, char daytime, char eve, string scNote)
        {
            // Returns false without touching the database when the date is null or the customer id
            // is empty. Otherwise it inserts one row through parameters, and if no row was written
            // it adds a failure line to ltStatus and returns false.
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand();
            if( jobdate == null)
            {
                return false;
            }
            if (CustID == "")
            {
                return false;
            }

            cmd.Connection = db.m_db;
            cmd.CommandText = "INSERT INTO tblSchedule ";
            cmd.CommandText += "(JobDate, CustomerID, Morning, Daytime, Afternoon, scNote ) VALUES( ?jd, ?cid, ?m, ?d, ?e, ?n )";
            cmd.Parameters.AddWithValue("?jd", jobdate);
            cmd.Parameters.AddWithValue("?cid", CustID);
            cmd.Parameters.AddWithValue("?m", mor);
            cmd.Parameters.AddWithValue("?d", daytime);
            cmd.Parameters.AddWithValue("?e", eve);
            cmd.Parameters.AddWithValue("?n", scNote);
            int res = cmd.ExecuteNonQuery();
            cmd.Dispose();
            if (res < 1) {
                ltStatus.Text += "<br/>実行失敗";
                return false;
            }


            return true;
        }


        /// <summary>
        /// Outside callbacks this keeps ltHead showing the text of the kana row selected in
        /// cmbCustHead; the early return only skips writing the same text again.
        /// </summary>
        protected void lstCustomer_Load(object sender, EventArgs e)
        {

            if (IsCallback == false)
            {
                if (ltHead.Text == cmbCustHead.SelectedItem.Text)
                {
                    return;
                }
                ltHead.Text = cmbCustHead.SelectedItem.Text;
            }
        }

        /// <summary>
        /// Reloads the customer list under the new kana filter; clearing the items drops the
        /// earlier selection.
        /// </summary>
        protected void cmbCustHead_SelectedIndexChanged(object sender, EventArgs e)
        {
            CustomertDB db = new CustomertDB(true);
            LoadCustomer(ref db.m_db);
            db.Close();
        }

        protected void lstCustomer_Init(object sender, EventArgs e)
        {
            CustomertDB db = new CustomertDB(true);
            LoadCustomer(ref db.m_db);
            db.Close();
        }

        /// <summary>
        /// Both loads share one connection, which works because LoadCustInfo closes its reader
        /// before LoadCustSchedule opens another; a MySQL connection allows one open reader at a
        /// time.
        /// </summary>
        protected void lstCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            CustomertDB db = new CustomertDB(true);
            LoadCustInfo(ref db.m_db);
            LoadCustSchedule(ref db.m_db);
            db.Close();
        }

        protected void btnShowSchedule_Click(object sender, EventArgs e)
        {
            CustomertDB db = new CustomertDB(true);
            LoadCustInfo(ref db.m_db);
            LoadCustSchedule(ref db.m_db);
            db.Close();
        }

        /// <summary>
        /// Wraps the text in single quotes as it is: abc gives 'abc'.
        /// </summary>
        protected string ToDash(string str)
        {
            return "'" + str + "'";
        }


        /// <summary>
        /// Rebuilds lstScheduleConfirm with one line per day from start to finish inclusive, as
        /// yyyy/MM/dd then three '0'/'1' characters for morning, day and evening. The first day
        /// takes chkmorning, chkday and chkeve, and the last day takes the chkFin boxes. Days in
        /// between follow the radio buttons, where rdoME gives morning and evening, plus day when
        /// chkday is checked. Start S, finish S+2, chkmorning and chkeve, rdoMorning and chkFinDay
        /// give S,101, S+1,100 and S+2,010; a single day uses only the first-day boxes.
        /// </summary>
        protected void Confirm()
        {
            lstScheduleConfirm.Items.Clear();

            if (txtSingleDate.Text == "")
            {
                return;
            }


            // Nothing is previewed when no first-day time box is checked and there is no note.
            if (chkmorning.Checked == false && chkday.Checked == false && chkeve.Checked == false && txtSingleNote.Text == "")
            {
                return;
            }

            if (txtFinishDate.Text == "")
            {
                txtFinishDate.Text = txtSingleDate.Text;
            }

            DateTime start;
            DateTime Finish;
            if (!DateTime.TryParse(txtSingleDate.Text, out start) || !DateTime.TryParse(txtFinishDate.Text, out Finish))
            {
                ltStatus.Text += "日付が不正です<br/>";
                return;
            }
            // Finish becomes the day after the last day, the exclusive end of the loop below.
            Finish = Finish.AddDays(1);

            // This check keeps the != loop from running forever, since adding days to a start
            // after Finish never reaches it. A finish one day before the start passes, because
            // Finish then equals start, and gives an empty preview.
            if (start > Finish)
            {
                ltStatus.Text += "開始日より終了日が前です<br/>";
                return;
            }

            lstScheduleConfirm.Items.Clear();
            string tmpjobdata;

            tmpjobdata = "";
            for (DateTime tmpdate = start; tmpdate != Finish; tmpdate = tmpdate.AddDays(1))
            {
                tmpjobdata = tmpdate.ToString("yyyy/MM/dd");
                tmpjobdata += ",";
                if (tmpdate == start)
                {
                    if (chkmorning.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                    if (chkday.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                    if (chkeve.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                }
                else if (tmpdate == Finish.AddDays(-1))
                {
                    if (chkFinMo.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                    if (chkFinDay.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                    if (chkFinEve.Checked == true)
                    {
                        tmpjobdata += "1";
                    }
                    else
                    {
                        tmpjobdata += "0";
                    }
                }
                else if (rdoME.Checked == true)
                {
                    if (chkday.Checked == true)
                    {
                        tmpjobdata += "111";
                    }
                    else
                    {
                        tmpjobdata += "101";
                    }
                }
                else if (rdoMorning.Checked == true)
                {
                    tmpjobdata += "100";
                }
                else if (rdoEvening.Checked == true)
                {
                    tmpjobdata += "001";
                }
                lstScheduleConfirm.Items.Add(tmpjobdata);
            }
        }

        /// <summary>
        /// Preview only; nothing is written to the database.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// Deletes the tblSchedule row whose dataid is the selected line's value, then reloads the
        /// list on the same connection so the line disappears.
        /// </summary>
        protected void btnDelSchedule_Click(object sender, EventArgs e)
        {
            CustomertDB db = new CustomertDB(true);
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand();
            if (lstCustSchedule.SelectedIndex == -1)
            {
                return;
            }

            cmd.Connection = db.m_db;
            cmd.CommandText = "delete from tblSchedule where dataid=?id";
            cmd.Parameters.AddWithValue("?id", lstCustSchedule.SelectedValue);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            LoadCustSchedule(ref db.m_db);
            db.Close();

        }
    }
}
