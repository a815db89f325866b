/*
 * Renders a customer's job schedule for a date range as an HTML calendar and totals the booked
 * slots. Page_Load fills in the current month on first display, and btnShow_Click redraws the
 * calendar for whatever range the user typed. ShowCalender reads the customer id from the query
 * string, looks up the name, then loads the schedule rows for the range. It builds one HTML table
 * into ltCalender: each week is a day-number row followed by two mark rows. Counters gathered
 * along the way produce the totals printed under the table.
 */
using MySQLClass;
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
using MySql.Data.MySqlClient;



namespace Customer
{
    public class jobcalender : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ToolkitScriptManager ToolkitScriptManager1;
        protected Literal ltName;
        protected TextBox txtStart;
        protected CalendarExtender txtStart_CalendarExtender;
        protected TextBox txtFinish;
        protected CalendarExtender txtFinish_CalendarExtender;
        protected Button btnShow;
        protected Literal ltCalender;

        /// <summary>
        /// This runs on every request, postbacks included. Once the start box has text it returns,
        /// so a click on btnShow renders only through btnShow_Click instead of twice.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if(txtStart.Text != "")
            {
                return;
            }
            DateTime tmpdate = DateTime.Today;
            tmpdate = new DateTime(tmpdate.Year, tmpdate.Month, 1);
            txtStart.Text = tmpdate.ToShortDateString();
            // Adding one month to the 1st and stepping back a day gives the month's last day: a
            // 30-day month yields the 1st through the 30th.
            txtFinish.Text = tmpdate.AddMonths(1).AddDays(-1).ToShortDateString();
            ShowCalender();
        }

        /// <summary>
        /// Each failure path writes a message into ltCalender and returns before any table markup
        /// is emitted.
        /// </summary>
        protected void ShowCalender()
        {
            string id = Request.QueryString["id"];
            
            if( id == "")
            {
                ltCalender.Text = "顧客IDがありません";
                return;
            }
            DateTime fromdate, startdate;
            try
            {
                // fromdate holds the end of the range and bounds the day loop below.
                fromdate = DateTime.Parse(txtFinish.Text);
                startdate = DateTime.Parse(txtStart.Text);

            }
            catch
            {
                ltCalender.Text = "日付が不正です";
                return;
            }

            ltCalender.Text = "";

            CustomertDB db = new CustomertDB(true);
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand();
            cmd.Connection = db.m_db;
            cmd.CommandText = "select CustomerName from tblCustomer where dataid = ?cid";
            cmd.Parameters.AddWithValue("?cid", id);
            // The adapter wraps cmd itself, so changing cmd's text and parameters later retargets
            // this same adapter for the schedule query.
            MySqlDataAdapter adp = new MySqlDataAdapter(cmd);
            DataSet tblcust = new DataSet();
            int i = adp.Fill(tblcust);
            db.Close();
            if( i == 0)
            {
                ltCalender.Text = "顧客IDが見つかりません";
                return;
            }

            ltName.Text = HttpUtility.HtmlEncode(tblcust.Tables[0].Rows[0]["CustomerName"].ToString());
            ltCalender.Text += HttpUtility.HtmlEncode(txtStart.Text) + " - " + HttpUtility.HtmlEncode(txtFinish.Text) + "<br/>";
            // Rows from the name lookup are cleared so the second Fill into the same DataSet
            // leaves only schedule rows in Tables[0].
            tblcust.Clear();
            cmd.Parameters.Clear();
            cmd.CommandText = "select JobDate, Morning, DayTime, Afternoon, scNote from tblSchedule where CustomerID = ?cid";
            cmd.CommandText += " and JobDate >= ?startdate ";
            cmd.CommandText += " and JobDate <= ?finishdate";
            cmd.Parameters.AddWithValue("startdate", txtStart.Text.Replace('/', '-'));
            cmd.Parameters.AddWithValue("?cid", id);
            cmd.Parameters.AddWithValue("?finishdate", txtFinish.Text);

            i = adp.Fill(tblcust);

            ltCalender.Text += "<br/>";
            // today keeps the first date of the range; the loop below advances startdate itself.
            DateTime today = startdate;

            ltCalender.Text += "<table>";
            string[] DofW = { "日", "月", "火", "水", "木", "金", "土" };
            ltCalender.Text += "<tr>";
            ltCalender.Text += "<td class='cal'>" + startdate.Month + "月</td>";
            foreach (string wd in DofW)
            {
                ltCalender.Text += "<td class='cal'>" + wd + "</td>";
            }
            ltCalender.Text += "</tr>";

            int nTujyou=0;
            int nMeFullDayCount=0;
            int nMeHalfDayCount=0;

            string searchstr, makestr, grabstr;
            grabstr = "";
            makestr = "";
            searchstr = "";
            ltCalender.Text += "<tr><td class='cal'></td>";
            makestr = "<tr><td class='cal'></td>";
            // Pads the first week with empty cells up to the start weekday; a Wednesday start adds
            // three, for Sunday to Tuesday.
            for( DayOfWeek week =  DayOfWeek.Sunday; week < startdate.DayOfWeek; week = (DayOfWeek)(week+1))
            {
                ltCalender.Text += "<td class='cal'></td>";
                makestr += "<td class='cal'></td>";
            }
            // grabstr starts with the same padding as makestr, so both mark rows line up under the
            // day-number row.
            grabstr = makestr;

            for( ; startdate <= fromdate; startdate = startdate.AddDays(1))
            {
                // The first week's row was already opened before the loop, so a Sunday only opens
                // a new row when its day of month differs from the first date's.
                if( startdate.DayOfWeek == DayOfWeek.Sunday && startdate.Day != today.Day)
                {
                    ltCalender.Text += "<tr><td class='cal'></td>";
                    // grabstr and makestr restart on each Sunday, so they hold only the current
                    // week's cells.
                    grabstr = makestr = "<tr><td class='cal'>　</td>";
                }

                string ftcolor="";
                if( startdate.DayOfWeek == DayOfWeek.Sunday)
                {
                    ftcolor = "style='color:red;'";
                }
                else if ( startdate.DayOfWeek == DayOfWeek.Saturday)
                {
                    ftcolor = "style='color:blue;'";
                }
                else
                {
                    ftcolor = "style='color:black;'";
                }
                ltCalender.Text += "<td class='cal' " + ftcolor + " >" + startdate.Day ;
                grabstr += "<td class='cal' " + ftcolor + " >";
                makestr += "<td class='cal' " + ftcolor + " >";
                // The short date, with '/' replaced by '-', is matched as text against JobDate in
                // the DataTable filter; only the first matching row is used.
                DataRow[] drs = tblcust.Tables[0].Select("JobDate = '" + startdate.ToShortDateString().Replace('/','-') + "'");
                if( drs.Length > 0 )
                {
                    // grabstr collects the morning mark, the daytime mark and the encoded note;
                    // makestr collects only the afternoon mark.
                    if( drs[0]["Morning"].ToString() != "0")
                    {
                        nTujyou++;
                        grabstr += "○";
                    }
                    if( drs[0]["DayTime"].ToString() != "0")
                    {
                        nTujyou++;
                        grabstr += "昼";
                    }
                    if(drs[0]["scNote"].ToString() != "")
                    {
                        grabstr += HttpUtility.HtmlEncode(drs[0]["scNote"].ToString());
                    }
                    if( drs[0]["Afternoon"].ToString() != "0")
                    {
                        nTujyou++;
                        makestr += "○";
                    }
                    // A day with both a morning and an afternoon flag counts as full; any other
                    // matched row, including one whose flags are all "0", counts as half.
                    if (drs[0]["Morning"].ToString() != "0" && drs[0]["Afternoon"].ToString() != "0")
                    {
                        nMeFullDayCount++;
                    }
                    else
                    {
                        nMeHalfDayCount++;
                    }
                }
                ltCalender.Text += "</td>";
                grabstr += "</td>";
                makestr += "</td>";

                // Saturday closes the week, and its two mark rows are appended right after the
                // day-number row.
                if ( startdate.DayOfWeek == DayOfWeek.Saturday)
                {
                    ltCalender.Text += "</tr>";
                    grabstr += "</tr>";
                    makestr += "</tr>";

                    ltCalender.Text += grabstr;
                    ltCalender.Text += makestr;
                }
            }
            // After the loop startdate is the day after the range. If that is not a Sunday, the
            // last week is padded to Saturday: ending on a Wednesday makes it Thursday, which adds
            // three cells.
            if( startdate.DayOfWeek != DayOfWeek.Sunday)
            {
                for( DayOfWeek week =  startdate.DayOfWeek ; week <= DayOfWeek.Saturday; week=(DayOfWeek)(week+1))
                {
                    ltCalender.Text += "<td class='cal' id='aa'></td>";
                    grabstr += "<td class='cal'></td>";
                    makestr += "<td class='cal'></td>";
                }
                ltCalender.Text += "</tr>";
                ltCalender.Text += grabstr;
                ltCalender.Text += makestr;
            }
            ltCalender.Text += "</table>";

            // nTujyou counts every non-"0" Morning, DayTime and Afternoon flag. The totals
            // multiply the full-day count by 2000 and the half-day count by 1500: three full and
            // two half days give 6000 + 3000 = 9000.
            ltCalender.Text += "<br/>回数＝" + nTujyou.ToString() + "回<br/>";
            ltCalender.Text += "日数＝" + nMeFullDayCount.ToString() + "回(" + (nMeFullDayCount * 2000).ToString() + "円)<br/>";
            ltCalender.Text += "端数＝" + nMeHalfDayCount.ToString() + "回(" + (nMeHalfDayCount * 1500).ToString() + "円)<br/>";
            ltCalender.Text += "計" + (nMeFullDayCount * 2000 + nMeHalfDayCount * 1500).ToString() +"円<br/>";
        }

        protected void btnShow_Click(object sender, EventArgs e)
        {
            ShowCalender();
        }
    }

}
