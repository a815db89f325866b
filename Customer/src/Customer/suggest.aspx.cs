/*
 * Relays a keyword suggestion lookup. The q value is sent to Google's XML completion endpoint, and
 * the reply is loaded into a DataSet. Each suggestion row's data value is then written back as one
 * line of plain text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net;
using System.IO;

namespace Customer
{
    public partial class suggest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keyword = Request.QueryString["q"];

            // Only an empty q stops here, where Response.End ends the request. A missing q is null
            // rather than empty, so it continues.
            if (keyword == "")
            {
                Response.End();
            }

            string url = "http://www.google.co.jp/complete/search?oe=utf-8&hl=ja&qu=" + HttpUtility.UrlEncode(keyword) + "&xml=t";

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Credentials = System.Net.CredentialCache.DefaultCredentials;
            HttpWebResponse myresp = (HttpWebResponse)req.GetResponse();

            Stream hs = myresp.GetResponseStream();

            DataSet ds = new DataSet();
            ds.ReadXml(hs);

            hs.Close();
            myresp.Close();

            string ret = "";
            if (ds.Tables["suggestion"] != null)
            foreach (DataRow dr in ds.Tables["suggestion"].Rows)
            {
                ret += dr["data"].ToString() + "\n";
            }
            Response.Write(ret);
        }
    }
}
