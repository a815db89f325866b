/*
 * Looks up confirmed trade records for accounts or certificate numbers taken from an uploaded
 * Excel sheet or passed directly, and renders one page of them as an HTML table. Trades are joined
 * to their TA account, the customer and a dc_mapping row of type TRADETYPE that supplies the trade
 * description, with an optional trade-type filter. The file reading, the error codes "0" and "1",
 * the ToLiteralList normalisation and the ROWNUM paging work as in CustInfoSelect, and getCount
 * returns the page count for the same filter. Row ids are encoded with
 * CustInfoSelect.JsAttrEncode, and results return in the nested CustTradeInfo holder.
 */
using System;
using System.Configuration;
using System.Data;
using DataHelp;
using System.Text;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;

namespace Customer
{
    public class CustTradInfoSelect
    {
        /// <summary>
        /// All queries of this class go through this single OrclDB instance.
        /// </summary>
        private OrclDB ord = new OrclDB();

        /// <summary>
        /// startPage and endPage are inclusive 1-based row positions in the cust_id-ordered result,
        /// as in CustInfoSelect.GetData; 1 and 20 return the first twenty trades.
        /// </summary>
        public DataTable GetData(string searchtype, string idno, string custtype, string tradetype, int startPage, int endPage)
        {
            StringBuilder Sql = new StringBuilder();

            // The outer select lists the columns explicitly so that the paging column rn is not
            // returned.
            Sql.Append("select cust_id,cust_name, conf_date,"
                + "obj_desc,conf_confirmshares,conf_confirmbalance,"
                + "conf_charge,conf_fundfee "
                + "from (select t.*,rownum rn from (");
            Sql.Append("select dc.cust_id,dc.cust_name, t.conf_date,"
                + "dm.obj_desc,t.conf_confirmshares,t.conf_confirmbalance,"
                + "t.conf_charge,t.conf_fundfee");
            // Three tables are schema-qualified with hsdc; dc_mapping is resolved in the session's
            // default schema.
            Sql.Append(" from hsdc.dc_tradeconfirm t ,hsdc.dc_taaccount dt,hsdc.dc_customerinfo dc,dc_mapping dm");
            Sql.Append(" where t.acco_id = dt.acco_id");
            Sql.Append(" and dt.cust_id = dc.cust_id");
            // Only confirmations whose return code is '0000' are listed.
            Sql.Append(" and t.conf_returncode ='0000'");
            // The mapping join is an inner join, so a trade whose busi_code has no TRADETYPE row
            // in dc_mapping is left out, and obj_desc supplies the type text shown in the table.
            Sql.Append(" and dm.map_type='TRADETYPE'");
            Sql.Append(" and t.busi_code = dm.dc_value");

            if (searchtype == "accoid")
            {
                // Account search filters on the trade's acco_id, while certificate search goes
                // through the customer joined via the TA account.
                Sql.Append(" and t.acco_id in  (" + ToLiteralList(idno) + ")");
            }
            else
            {
                Sql.Append(" and dc.cust_certno in (" + ToLiteralList(idno) + ")");
            }

            // Here the distributor_code filter is applied to the trade record t, not to the
            // account; values other than "0" and "1" add no condition.
            if (custtype == "0")//机构
            {
                Sql.Append(" and t.distributor_code ='263'");
            }
            else if (custtype == "1")//个人
            {
                Sql.Append(" and t.distributor_code <> '263'");
            }
            // tradetype must be exactly the four characters 'a', quotes included, to mean all
            // types; anything else is normalised and becomes a filter, e.g. 01,02 gives
            // dm.obj_value in ('01','02').
            if (tradetype != "'a'")
            {
                Sql.Append(" and dm.obj_value in(" + ToLiteralList(tradetype) + ")");
            }

            // ROWNUM caps the ordered rows at endPage in the middle level and the outer level
            // keeps rn >= startPage, since ROWNUM itself cannot serve as a lower bound.
            Sql.Append(" order by dc.cust_id)t "
                  + "where rownum <="
                  + endPage
                  + " ) "
                  + "where rn >="
                  + startPage);

            DataTable dt = ord.GetDateTable(Sql.ToString());

            return dt;
        }

        /// <summary>
        /// Same algorithm as CustInfoSelect.ToLiteralList: split on commas outside single quotes,
        /// unquote items fully wrapped in quotes, then re-quote every item with embedded quotes
        /// doubled; a,,b gives 'a','','b'. The two classes each keep their own private copy.
        /// </summary>
        private static string ToLiteralList(string list)
        {
            if (list == null || list.Trim() == "")
                return list;
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            int start = 0;
            bool inQuote = false;
            for (int i = 0; i <= list.Length; i++)
            {
                if (i == list.Length || (list[i] == ',' && !inQuote))
                {
                    items.Add(list.Substring(start, i - start));
                    start = i + 1;
                }
                else if (list[i] == '\'')
                {
                    inQuote = !inQuote;
                }
            }
            StringBuilder result = new StringBuilder();
            foreach (string raw in items)
            {
                string value = raw.Trim();
                if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                if (result.Length > 0)
                    result.Append(",");
                result.Append("'").Append(value.Replace("'", "''")).Append("'");
            }
            return result.ToString();
        }
        /// <summary>
        /// Reads the identifiers from the uploaded file and renders one page of trades. On the
        /// codes "0" and "1", dataresult holds only the message, myData stays the empty table
        /// created here and idno carries the code.
        /// </summary>
        public CustTradeInfo GetCustTradeInfo(string searchtype, string pathname, string custtype, string tradetype, int startpage, int endpage)
        {
            CustTradeInfo CustTradeInfo = new CustTradeInfo();
            string dataresult = "";
            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();
            //根据传递过来的excel文件名，查询内容根据证件号查询或者账户号查询             
            string idno = GetCertNo(pathname);
            if (idno == "0")
            {
                dataresult += "读取上传的excel文件失败!";
            }
            else if (idno == "1")
            {
                dataresult += "上传的excle中不存在有效证件号!";
            }
            else
            {
                dt = GetData(searchtype, idno, custtype, tradetype, startpage, endpage);
                // The header has eight columns; cust_id is both shown as the first column and used
                // in the row's id and click handler.
                dataresult += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">";

                dataresult += "<tr style=\"height:20px;\">";
                dataresult += "<th scope=\"col\">客户ID</th>";
                dataresult += "<th scope=\"col\">客户名称</th>";
                dataresult += "<th scope=\"col\">交易日期</th>";
                dataresult += "<th scope=\"col\">交易类型</th>";
                dataresult += "<th scope=\"col\">交易份额</th>";
                dataresult += "<th scope=\"col\">交易金额</th>";
                dataresult += "<th scope=\"col\">手续费</th>";
                dataresult += "<th scope=\"col\">归基金资产费用</th></tr>";

                if (DBNull.Value != (object)dt)
                {
                    // An empty result still produces a complete table, with a single message row.
                    if (dt.Rows.Count >= 1)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // cust_id is HTML-encoded for the id attribute and
                            // JavaScript-then-HTML encoded for the onclick string argument.
                            dataresult += "<tr id=\"tr_" + System.Net.WebUtility.HtmlEncode(row["cust_id"].ToString()) + "\"  onclick=\"setTrcolor('" + CustInfoSelect.JsAttrEncode(row["cust_id"].ToString()) + "')\">";
                            dataresult += "<td align=\"center\">" + System.Net.WebUtility.HtmlEncode(row["cust_id"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\">" + System.Net.WebUtility.HtmlEncode(row["cust_name"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\">" + row["conf_date"].ToString() + "</td>";
                            dataresult += "<td align=\"center\">" + row["obj_desc"].ToString() + "</td>";
                            dataresult += "<td align=\"center\">" + row["conf_confirmshares"].ToString() + "</td>";
                            dataresult += "<td align=\"center\">" + row["conf_confirmbalance"].ToString() + "</td>";
                            dataresult += "<td align=\"center\">" + row["conf_charge"].ToString() + "</td>";
                            dataresult += "<td align=\"center\">" + row["conf_fundfee"].ToString() + "</td>";
                            dataresult += "</tr>";
                        }
                    }
                    else
                    {
                        dataresult += "<tr><td align=\"center\" colspan=\"9\">无相关数据</td></tr>";
                    }
                    dataresult += "</table>";
                }
            }
            CustTradeInfo.dataresult = dataresult;
            CustTradeInfo.idno = idno;
            CustTradeInfo.myData = dt;

            return CustTradeInfo;
        }

        /// <summary>
        /// 根据传递过来的excel文件名，查询内容根据证件号查询或者账户号查询 
        /// </summary>
        /// <param name="pathname"></param>
        /// <returns></returns>
        public string GetCertNo(string pathname)
        {
            // Returns "" for a blank pathname, "0" when the sheet could not be read, "1" when it
            // has no rows, and otherwise the first-column values trimmed, with quotes doubled,
            // quoted and comma-joined, e.g. 'A1','O''B'. An unsupported extension yields an empty
            // table and so the code "1".
            string certNo = "";
            //读取excel数据，并判断是否正确上传
            if (pathname.Trim() != "")
            {
                DataTable dt = ExcelToData(pathname);//此结构由excel相应列数决定

                if (dt != null)
                {
                    if (dt.Rows.Count >= 1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (certNo == "")
                            {
                                certNo = "'" + dt.Rows[i][0].ToString().Trim().Replace("'", "''") + "'";
                            }
                            else
                            {
                                certNo = certNo + ",'" + dt.Rows[i][0].ToString().Trim().Replace("'", "''") + "'";
                            }
                        }

                    }
                    else
                    {
                        certNo = "1";//excle中没有有效的证件号
                    }
                }
                else
                {
                    certNo = "0";//excel文件不存在                    

                }
            }
            return certNo;
        }
        /// <summary>
        /// Reads Sheet1 of the file under the ExcelSavePath directory; the directory and pathname
        /// are joined by plain concatenation, so one of them must supply the separator. Extensions
        /// other than xls or xlsx give an empty table.
        /// </summary>
        public DataTable ExcelToData(string pathname)
        {
            DataTable dtexcel = new DataTable();
            string filetype = System.IO.Path.GetExtension(pathname).TrimStart('.');
            string pp = System.Configuration.ConfigurationManager.AppSettings["ExcelSavePath"].ToString() + pathname;
            StringBuilder strsql = new StringBuilder();
            //获取excel文件全路径名
            strsql.Append("Select * from [Sheet1$]");
            if (filetype.ToUpper() == "XLS")
                dtexcel = Excel_Oledb_GetDataTable(strsql.ToString(), pp, EnumHelp.ExcelType.Excel2003);
            else if (filetype.ToUpper() == "XLSX")
                dtexcel = Excel_Oledb_GetDataTable(strsql.ToString(), pp, EnumHelp.ExcelType.Excel2007);
            return dtexcel;
        }
        /// <summary>
        /// 读取Excel文件列表返回TABLE对象
        /// </summary>
        /// <param name="Sql">select语句里面的行数是0开始</param>
        /// <param name="FileName">Excel文件绝对路径</param>
        /// <param name="Exceltype">对应Excel版本，从2003到2007</param>
        /// <returns></returns>
        public static DataTable Excel_Oledb_GetDataTable(string Sql, string FileName, EnumHelp.ExcelType Exceltype)
        {
            // The provider is chosen by Exceltype: ACE for Excel2007, Jet for Excel2003. HDR=NO
            // keeps the first row as data and IMEX=1 reads mixed columns as text; any other
            // Exceltype leaves no connection string, so Open throws and null is returned.
            OleDbConnection Conn = new OleDbConnection();
            if (Exceltype == EnumHelp.ExcelType.Excel2007) Conn.ConnectionString = "Provider=Microsoft.Ace.OleDb.12.0;Data Source='" + FileName + "';Extended Properties='Excel 12.0;HDR=NO;IMEX=1'";
            if (Exceltype == EnumHelp.ExcelType.Excel2003) Conn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source='" + FileName + "';Extended Properties='Excel 8.0;HDR=NO;IMEX=1;'";
            OleDbCommand cmd = new OleDbCommand(Sql, Conn);
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            DataTable dt = new DataTable();

            try
            {
                if (Conn.State == ConnectionState.Closed) Conn.Open();

                da.Fill(dt);
                return dt;
            }
            catch (Exception e)
            {
                // The error is logged and reported as null, which GetCertNo turns into the code
                // "0".
                LogService.Write("Excel_Oledb_GetDataTable:" + e.Message);
                return null;
            }
            finally
            {
                // The connection is closed whether the fill succeeded or failed.
                if (Conn.State == ConnectionState.Open) Conn.Close();
            }
        }

        /// <summary>
        /// 根据查询类型查询要导出的数据
        /// </summary>
        /// <param name="searchtype"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public int getCount(string searchtype, string FileName, string custtype, string tradetype, int pagesize)
        {
            // Counts pages as ceil(matching trades / pagesize) with the same joins and filters as
            // GetData; 41 trades and pagesize 20 give ceil(2.05) = 3.
            CustTradeInfo CustTradeInfo = new CustTradeInfo();
            string dataresult = "";
            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();
            string idno = GetCertNo(FileName);
            if (idno == "0")
            {
                dataresult += "读取上传的excel文件失败!";
            }
            else if (idno == "1")
            {
                dataresult += "上传的excle中不存在有效证件号!";
            }
            else
            {
                Sql.Append("select ceil(count(1)/" + pagesize + ") ");
                Sql.Append(" from hsdc.dc_tradeconfirm t ,hsdc.dc_taaccount dt,hsdc.dc_customerinfo dc,dc_mapping dm");
                Sql.Append(" where t.acco_id = dt.acco_id");
                Sql.Append(" and dt.cust_id = dc.cust_id");
                Sql.Append(" and t.conf_returncode ='0000'");
                Sql.Append(" and dm.map_type='TRADETYPE'");
                Sql.Append(" and t.busi_code = dm.dc_value");

                if (searchtype == "accoid")
                {
                    // idno here comes directly from GetCertNo, which already returns quoted
                    // values, so it is not passed through ToLiteralList.
                    Sql.Append(" and t.acco_id in  (" + idno + ")");
                }
                else
                {
                    Sql.Append(" and dc.cust_certno in (" + idno + ")");
                }

                if (custtype == "0")//机构
                {
                    Sql.Append(" and t.distributor_code ='263'");
                }
                else if (custtype == "1")//个人
                {
                    Sql.Append(" and t.distributor_code <> '263'");
                }
                // As in GetData, only the literal string 'a' with its quotes disables the
                // trade-type filter.
                if (tradetype != "'a'")
                {
                    Sql.Append(" and dm.obj_value in(" + ToLiteralList(tradetype) + ")");
                }
            }
            // The SQL stays empty only when GetCertNo returned the code "0" or "1"; the matching
            // message is logged and zero pages are reported instead of running a query.
            if (Sql.Length == 0)
            {
                LogService.Write("getCount:" + dataresult);
                return 0;
            }
            return Convert.ToInt32(ord.ExecuteSale(Sql.ToString()));
        }

        /// <summary>
        /// Renders the same trade table as GetCustTradeInfo from an identifier list supplied
        /// directly, so no file is read and the error codes do not occur; GetData normalises certno
        /// and tradetype through ToLiteralList.
        /// </summary>
        public CustTradeInfo GetCustInfoByNo(string searchtype, string certno, string custtype, string tradetype, int startpage, int endpage)
        {
            CustTradeInfo CustTradeInfo = new CustTradeInfo();
            string dataresult = "";
            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();
            dt = GetData(searchtype, certno, custtype, tradetype ,startpage, endpage);
            dataresult += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">";
            dataresult += "<tr style=\"height:20px;\">";
            dataresult += "<th scope=\"col\">客户ID</th>";
            dataresult += "<th scope=\"col\">客户名称</th>";
            dataresult += "<th scope=\"col\">交易日期</th>";
            dataresult += "<th scope=\"col\">交易类型</th>";
            dataresult += "<th scope=\"col\">交易份额</th>";
            dataresult += "<th scope=\"col\">交易金额</th>";
            dataresult += "<th scope=\"col\">手续费</th>";
            dataresult += "<th scope=\"col\">归基金资产费用</th></tr>";
            // A query with no rows still produces a table with a single message row.
            if (DBNull.Value != (object)dt)
            {
                if (dt.Rows.Count >= 1)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // cust_id is encoded for both the id attribute and the JavaScript
                        // argument, as in GetCustTradeInfo.
                        dataresult += "<tr id=\"tr_" + System.Net.WebUtility.HtmlEncode(row["cust_id"].ToString()) + "\"  onclick=\"setTrcolor('" + CustInfoSelect.JsAttrEncode(row["cust_id"].ToString()) + "')\">";
                        dataresult += "<td align=\"center\">" + System.Net.WebUtility.HtmlEncode(row["cust_id"].ToString()) + "</td>";
                        dataresult += "<td align=\"center\">" + System.Net.WebUtility.HtmlEncode(row["cust_name"].ToString()) + "</td>";
                        dataresult += "<td align=\"center\">" + row["conf_date"].ToString() + "</td>";
                        dataresult += "<td align=\"center\">" + row["obj_desc"].ToString() + "</td>";
                        dataresult += "<td align=\"center\">" + row["conf_confirmshares"].ToString() + "</td>";
                        dataresult += "<td align=\"center\">" + row["conf_confirmbalance"].ToString() + "</td>";
                        dataresult += "<td align=\"center\">" + row["conf_charge"].ToString() + "</td>";
                        dataresult += "<td align=\"center\">" + row["conf_fundfee"].ToString() + "</td>";
                        dataresult += "</tr>";
                    }
                }
                else
                {
                    dataresult += "<tr><td align=\"center\" colspan=\"9\">无相关数据</td></tr>";
                }
                dataresult += "</table>";
            }
            CustTradeInfo.dataresult = dataresult;
            CustTradeInfo.idno = certno;
            CustTradeInfo.myData = dt;

            return CustTradeInfo;
        }

        /// <summary>
        /// Holds one trade lookup's result: dataresult is the HTML table or an error message, idno
        /// is the identifier list or the code "0" or "1", and myData is the table of rows that was
        /// rendered.
        /// </summary>
        public class CustTradeInfo
        {

            private string _dataresult;
            public string dataresult
            {
                get { return _dataresult; }
                set { _dataresult = value; }
            }

            private string _idno;
            public string idno
            {
                get { return _idno; }
                set { _idno = value; }
            }

            private DataTable _myData;
            public DataTable myData
            {

                get { return _myData; }
                set { _myData = value; }
            }
        }
    }
}
