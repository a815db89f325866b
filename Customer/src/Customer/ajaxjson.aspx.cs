/*
 * Answers AJAX requests from one page, where the query-string mode chooses a handler. The handlers
 * return a customer's dog names, the customer's upcoming schedule, recent published posts from a
 * second database named in Settings, or item searches relayed from the Amazon and Rakuten product
 * APIs. Each handler writes its result straight into the response, mostly as JSON made by
 * serializing an ArrayList of Hashtables with JavaScriptSerializer. The database handlers fill a
 * DataSet through a MySqlDataAdapter and close the connection before building any output. In the
 * two web lookups, exceptions are caught and written out as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Net;
using System.Xml;
using System.Web.Script.Serialization;

using MySql.Data.MySqlClient;
using System.Web.Services;
using System.Text;

using AmazonProductAdvtApi;

namespace Customer
{
    public partial class ajaxjson : System.Web.UI.Page
    {
        /// <summary>
        /// SignedRequestHelper signs each Amazon request with these values; TRACKID is sent as
        /// AssociateTag and also passed to every amazonitem.
        /// </summary>
        private const string MY_AWS_ACCESS_KEY_ID = "YOUR_AWS_ACCESS_KEY_ID";
        private const string MY_AWS_SECRET_KEY = "YOUR_AWS_SECRET_KEY";//アマゾンシークレットキー
        private const string DESTINATION = "ecs.amazonaws.jp";
        private const string NAMESPACE = "http://webservices.amazon.com/AWSECommerceService/2010-11-01";
        private const string TRACKID = "YOUR_ASSOCIATE_TAG";//アフィリエイトトラッキングID


        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing mode writes nothing. An unknown mode breaks out of the switch and reaches
            // the message below, while each known mode returns after its handler, so the message
            // never follows its output.
            string mode = Request.QueryString["mode"];
            if (mode == null) return;
            else {
                switch (mode) {
                    case "doglist": GetDogList(); return;
                    case "schedule": GetSchedule(); return;
                    case "ikoiinfo": GetIkoi(); return;
                    case "amazon": GetAmazon(); return;
                    case "rakuten": GetRakuten(); return;
                    default: break;
                }
            }
            Response.Write("モード未指定<br/>");
        }

        //楽天
        protected void GetRakuten() {
            try {
                // The keyword is the id parameter, URL-encoded as UTF-8, and the service's reply
                // body is copied to the response unchanged.
                string url = "http://api.rakuten.co.jp/rws/3.0/json?";
                url += "developerId=YOUR_DEVELOPER_ID";
                url += "&affiliateId=YOUR_AFFILIATE_ID";
                url += "&operation=ItemSearch&version=2010-09-15";
                url += "&sort=%2BreviewAverage&imageFlag=1";
                url += "&keyword=" + HttpUtility.UrlEncode(Request.QueryString["id"], Encoding.UTF8);

                WebRequest request = WebRequest.Create(url);
                WebResponse response = request.GetResponse();

                StreamReader reader = new StreamReader(response.GetResponseStream());
                Response.Write(reader.ReadToEnd());

            } catch (Exception ex) {
                // On any failure the message and stack trace are written as text in place of the
                // reply body.
                Response.Write("Caught Exception: " + ex.Message);
                Response.Write("Stack Trace: " + ex.StackTrace);
            }

        }

        protected void GetAmazon() {
            amazonresp(Request.QueryString["id"]);
        }

        private string amazonresp(string keyword) {

            //ハッシュの初期化
            SignedRequestHelper helper = new SignedRequestHelper(MY_AWS_ACCESS_KEY_ID, MY_AWS_SECRET_KEY, DESTINATION);

            string strRequest;

            IDictionary<string, string> request =
                new Dictionary<string, string>();

            request["Service"] = "AWSECommerceService";
            request["Version"] = "2011-08-01";
            request["Operation"] = "ItemSearch";
            request["Keywords"] = keyword;
            request["SearchIndex"] = "All";
            request["ResponseGroup"] = "Medium,Images";
            request["AssociateTag"] = TRACKID;

            //リクエストＵＲＬを構築
            strRequest = helper.Sign(request);

            try {
                WebRequest myReq = WebRequest.Create(strRequest);
                WebResponse myResp = myReq.GetResponse();

                XmlDocument doc = new XmlDocument();
                doc.Load(myResp.GetResponseStream());
                XmlNodeList oNodeList;
                oNodeList = doc.GetElementsByTagName("Message");
                String text;
                // Any Message element in the reply is treated as an error: its text is returned
                // and nothing is written to the response.
                if (oNodeList != null && oNodeList.Count > 0) {
                    text = oNodeList.Item(0).InnerText;
                    return "Error: " + text + " (but signature worked)";
                }

                XmlNodeList itemNodes = doc.GetElementsByTagName("Item");
                // With no Item elements the method returns before writing anything, so the client
                // gets an empty body.
                if (itemNodes.Count == 0) {
                    return null;
                }
                amazonhelper.amazonitem itemdata = null;
                Hashtable ht = null;

                ArrayList ar = new ArrayList();

                // Each item is wrapped in its own Hashtable under the key ItemData, so three items
                // serialize as a three-element array of objects that each hold one ItemData
                // member.
                foreach (XmlNode inode in itemNodes) {
                    itemdata = new amazonhelper.amazonitem(inode, TRACKID);

                    ht = new Hashtable();
                    ht.Add("ItemData", itemdata);

                    ar.Add(ht);
                }
                JavaScriptSerializer js = new JavaScriptSerializer();

                Response.Write(js.Serialize(ar));
            } catch (Exception ex) {
                Response.Write("Caught Exception: " + ex.Message);
                Response.Write("Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        protected void GetDogList() {
            // The command runs on db.m_db, which is closed once Fill has loaded every row.
            MySQLClass.CustomertDB db = new MySQLClass.CustomertDB(true);
            string cid = Request["customerid"];
            if (cid == null) return;

            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = db.m_db;
            cmd.CommandText = "SELECT DogName FROM tblDogInfo WHERE CustomerID = ?cid";
            cmd.Parameters.AddWithValue("?cid", cid);
            MySqlDataAdapter da = new MySqlDataAdapter(cmd);

            DataSet ds = new DataSet();
            int rowcount = da.Fill(ds);
            db.Close();

            if (rowcount == 0) //未登録の場合
            {
                // When there are no rows, a fixed one-element list is written as a literal string
                // rather than through the serializer.
                Response.Write("[{'dogname':'登録なし'}] ");
                return;
            }

            Hashtable ht;
            ArrayList tasks = new ArrayList();

            foreach (DataRow dr in ds.Tables[0].Rows) {
                ht = new Hashtable();
                // DataRow lookup by name falls back to a case-insensitive match, so dogname finds
                // the DogName column.
                ht.Add("dogname", dr["dogname"].ToString());
                tasks.Add(ht);
            }
            JavaScriptSerializer js = new JavaScriptSerializer();

            Response.Write(js.Serialize(tasks));
        }

        protected void GetSchedule() {

            string cid = Request["customerid"];
            // Without customerid nothing is written; otherwise GetScheduleJson fills json through
            // its ref parameter.
            if (cid == null) return;
            string json = "";
            GetScheduleJson(cid, ref json);
            Response.Write(json);
        }

        //スケジュールデータ取得
        private static bool GetScheduleJson(string cid, ref string json) {

            MySQLClass.CustomertDB db = new MySQLClass.CustomertDB(true);
            if (cid == null) return false;

            string sql = "SELECT dataid, CustomerID, JobDate, tblSchedule.Morning, tblSchedule.Daytime, tblSchedule.Afternoon, tblSchedule.scNote ";
            sql += " FROM tblSchedule ";
            // Only dates from the database server's current date onward are returned, earliest
            // first.
            sql += "WHERE tblSchedule.CustomerID = ?cid";
            sql += " AND tblSchedule.JobDate >= CURDATE()";
            sql += " ORDER BY tblSchedule.JobDate";

            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = db.m_db;
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("?cid", cid);

            MySqlDataAdapter da = new MySqlDataAdapter(cmd);

            DataSet ds = new DataSet();
            int rowcount = da.Fill(ds);
            db.Close();

            if (rowcount == 0) //未登録の場合
            {
                // An id of -1 marks an empty schedule for the client.
                json = "[{'id':'-1'}] ";
                return true;
            }

            Hashtable ht;
            ArrayList tasks = new ArrayList();

            // Sunday comes first because the integer value of DayOfWeek, with Sunday as 0, indexes
            // this array directly.
            string[] days = { "日", "月", "火", "水", "木", "金", "土" };
            foreach (DataRow dr in ds.Tables[0].Rows) {
                ht = new Hashtable();
                ht.Add("id", dr["dataid"].ToString());

                // JobDate round-trips through a string, so both the parsing and the short date
                // form follow the current culture.
                DateTime jobdate = DateTime.Parse(dr["JobDate"].ToString());
                string jobdstr = jobdate.ToShortDateString();
                jobdstr = jobdstr + "(" + days[(int)jobdate.DayOfWeek] + ") ";
                // Each slot column not equal to "0" appends its one-character marker in Morning,
                // Daytime, Afternoon order, with the note appended after them and no separator.
                // For example, Morning 1, Daytime 0, Afternoon 1 gives two markers.
                jobdstr += dr["Morning"].ToString() != "0" ? "朝" : "";
                jobdstr += dr["Daytime"].ToString() != "0" ? "昼" : "";
                jobdstr += dr["Afternoon"].ToString() != "0" ? "夕" : "";

                jobdstr += dr["scNote"].ToString();

                ht.Add("JobDate", jobdstr);


                tasks.Add(ht);
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            json = js.Serialize(tasks);

            return true;
        }

        //遊興飲食新着情報メニュー用
        protected void GetIkoi() {

            MySQLClass.MySQLC db = new MySQLClass.MySQLC();
            // The server, database, user and password all come from the application settings.
            bool result = db.Connect(Properties.Settings.Default.mysqlsrv, Properties.Settings.Default.tbsdb, Properties.Settings.Default.mysqluser, Properties.Settings.Default.mysqlpass);

            // The defaults are five posts and type 0. A missing or non-numeric value throws and is
            // swallowed, so a count parsed before a failing gettype keeps its parsed value.
            int count = 5;
            int type = 0;
            try {
                count = int.Parse(Request["getcount"]);
                type = int.Parse(Request["gettype"]);
            } catch { }

            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = db.m_db;

            // The join links posts to terms through the relationship and taxonomy tables, and
            // DISTINCT drops the identical rows a post yields for several terms. Only type 0
            // narrows the results to one term name.
            cmd.CommandText = "SELECT ";
            cmd.CommandText += "DISTINCT id, DATE_FORMAT(post_date, '%Y/%m/%d') as pubdate, post_title, post_content ";
            cmd.CommandText += "from wp_ikoiposts ";
            cmd.CommandText += " LEFT JOIN ( wp_ikoiterms, wp_ikoiterm_relationships, wp_ikoiterm_taxonomy ) ";
            cmd.CommandText += " ON ( wp_ikoiposts.id=wp_ikoiterm_relationships.object_id AND ";
            cmd.CommandText += " wp_ikoiterm_relationships.term_taxonomy_id= wp_ikoiterm_taxonomy.term_taxonomy_id AND ";
            cmd.CommandText += " wp_ikoiterm_taxonomy.term_id= wp_ikoiterms.term_id )";
            cmd.CommandText += " WHERE post_status ='publish' ";
            if (type == 0) {
                cmd.CommandText += " and wp_ikoiterms.name ='おすすめ商品、お知らせ' ";
            }
            cmd.CommandText += " ORDER BY post_date DESC ";

            MySqlDataAdapter da = new MySqlDataAdapter(cmd);

            DataSet ds = new DataSet();

            int rowcount = da.Fill(ds);

            db.Close();

            if (rowcount == 0)//未登録の場合
            {
                // When there are no rows, nothing is written: the body is empty, not an empty JSON
                // array.
                return;
            }

            Hashtable ht;
            ArrayList tasks = new ArrayList();

            int i = 0;
            foreach (DataRow dr in ds.Tables[0].Rows) {
                ht = new Hashtable();
                ht.Add("id", dr["id"].ToString());
                ht.Add("pubdate", dr["pubdate"].ToString());
                ht.Add("post_title", dr["post_title"].ToString());

                tasks.Add(ht);
                // The limit is checked after each add, so count 5 stops after the fifth row, and a
                // count of 0 or below still outputs one post.
                if (++i >= count) break;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();

            Response.Write(js.Serialize(tasks));
        }
    }
}
