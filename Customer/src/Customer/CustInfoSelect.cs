/*
 * Looks up customers whose account numbers or certificate numbers are listed in the first column
 * of an uploaded Excel sheet, and renders one page of matches as an HTML table. GetCertNo reads
 * the sheet through ExcelToData and Excel_Oledb_GetDataTable, then turns column one into a quoted,
 * comma-separated list, or into the codes "0" (read failed) or "1" (no rows). GetCustInfo and
 * GetCustInfoByNo pass such a list to GetData, which normalises it with ToLiteralList and pages an
 * Oracle query by ROWNUM. getCount computes the page count for the same filter. Results travel
 * back in the nested CustInfo holder, and WriteExcel copies a DataTable into an existing workbook
 * through Excel automation.
 */
using System;
using System.Configuration;
using System.Data;
using DataHelp;
using System.Text;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using DataTable = System.Data.DataTable;

namespace Customer
{
    public class CustInfoSelect
    {
        /// <summary>
        /// Every query built in this class runs through this one OrclDB instance: row sets through
        /// GetDateTable, and the page count through ExecuteSale, whose result getCount converts to
        /// an int.
        /// </summary>
        OrclDB ord = new OrclDB();

        /// <summary>
        /// Builds a three-level ROWNUM query: the innermost select joins and orders by cust_id, the
        /// middle level keeps rows up to endPage and numbers them as rn, and the outer level keeps
        /// rn &gt;= startPage. Both bounds are therefore inclusive 1-based row positions; startPage
        /// 11 and endPage 20 return rows 11 through 20 of the ordered result.
        /// </summary>
        public DataTable GetData(string searchtype, string idno, string custtype, int startPage,int endPage)
        {
            StringBuilder Sql = new StringBuilder();

            // The outer projection names the ten columns explicitly, so the helper column rn added
            // by the middle level is not returned to callers.
            Sql.Append("select cust_id, cust_name,"
                + "cust_type,cust_certno,cust_zipcode,cust_address,"
                + "cust_phone,cust_mobilephone,cust_faxno,cust_email "
                + "from (select t.*,rownum rn from (");
            Sql.Append("select dc.cust_id, dc.cust_name,"
                + "dc.cust_type,dc.cust_certno,dc.cust_zipcode,dc.cust_address,"
                + "dc.cust_phone,dc.cust_mobilephone,dc.cust_faxno,dc.cust_email "
                + "from");
            // Customers are joined to their trade accounts, so a customer with several accounts
            // that pass the filter appears once per matching account, and the paging counts each
            // of those rows.
            Sql.Append(" DC_CUSTOMERINFO dc,dc_tradeaccount dt where dc.cust_id = dt.cust_id");

            // Any searchtype other than "accoid" falls through to a certificate-number search.
            if (searchtype == "accoid")//账户号
            {
                // ToLiteralList makes each element one single-quoted literal, so both a quoted
                // list from GetCertNo such as 'A1','B''2' and a bare list such as A1, B2 end up as
                // 'A1','B''2' or 'A1','B2'.
                Sql.Append(" and dt.acco_id in (" + ToLiteralList(idno) + ")");
            }
            else//客户证件号
            {
                Sql.Append(" and dc.cust_certno in (" + ToLiteralList(idno) + ")");
            }

            // Only "0" and "1" add a distributor_code condition; any other custtype adds none, so
            // both kinds of customer are returned.
            if (custtype == "0")//机构
            {
                Sql.Append(" and dt.distributor_code ='263'");
            }
            else if (custtype == "1")//个人
            {
                Sql.Append(" and dt.distributor_code <> '263'");
            }

            // ROWNUM is compared in the middle level, after the inner ORDER BY, so the page
            // follows cust_id order; the lower bound uses the materialised rn, because ROWNUM
            // itself only counts rows already accepted and a condition such as ROWNUM >= 11 would
            // match none.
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
        /// Encodes a value for use inside a single-quoted JavaScript string that itself sits inside
        /// an HTML attribute. Backslashes are escaped first, otherwise the backslashes added before
        /// quotes would be doubled again; the HTML encoding is applied last because the browser
        /// decodes the attribute before running the script. Example: O'Neil becomes O\'Neil, then
        /// O\&amp;#39;Neil in the markup, which the script sees as O\'Neil. CustTradInfoSelect
        /// calls it as well.
        /// </summary>
        internal static string JsAttrEncode(string s)
        {
            string js = s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
            return System.Net.WebUtility.HtmlEncode(js);
        }

        /// <summary>
        /// Splits the input on commas that are outside single quotes, strips the quotes from items
        /// that are fully wrapped in them (turning '' back into '), then re-wraps every item in
        /// quotes with embedded quotes doubled. Null or blank input is returned unchanged.
        /// </summary>
        private static string ToLiteralList(string list)
        {
            if (list == null || list.Trim() == "")
                return list;
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            int start = 0;
            bool inQuote = false;
            // The loop runs one step past the last character so that the final item is flushed by
            // the i == list.Length test.
            for (int i = 0; i <= list.Length; i++)
            {
                // A comma inside quotes does not split: for 'a,b','c' the items are 'a,b' and 'c'.
                // A doubled quote '' toggles inQuote twice, leaving the state unchanged.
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
                // Only items that both start and end with a quote are unquoted; any other item is
                // taken literally, and its quotes are doubled below.
                if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                if (result.Length > 0)
                    result.Append(",");
                // Empty items are kept as empty literals: a,,b becomes 'a','','b'.
                result.Append("'").Append(value.Replace("'", "''")).Append("'");
            }
            return result.ToString();
        }
        /// <summary>
        /// Reads the identifiers from the uploaded file named by pathname, then queries and renders
        /// one page. When GetCertNo returns "0" or "1", dataresult holds only the message, myData
        /// is the empty table created here and idno carries the code back to the caller.
        /// </summary>
        public CustInfo GetCustInfo(string searchtype, string pathname, string custtype, int startpage, int endpage)
        {
            CustInfo CustInfo = new CustInfo();
            string dataresult = "";
            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();
            //根据传递过来的excel文件名，查询内容根据证件号查询或者账户号查询             
            string idno = GetCertNo(pathname);
            // The codes must be tested before querying, because they are not identifier lists and
            // would otherwise be sent to GetData as values.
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
                dt = GetData(searchtype, idno, custtype, startpage, endpage);                
                // The header has nine columns; cust_id is not shown as a column and appears only
                // in each row's id and click handler.
                dataresult += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">";

                dataresult += "<tr style=\"height:20px;\">";
                dataresult += "<th scope=\"col\">客户全称</th>";
                dataresult += "<th scope=\"col\">客户类型</th>";
                dataresult += "<th scope=\"col\">证件号码</th>";
                dataresult += "<th scope=\"col\">邮编</th>";
                dataresult += "<th scope=\"col\">地址</th>";
                dataresult += "<th scope=\"col\">电话</th>";
                dataresult += "<th scope=\"col\">手机</th>";
                dataresult += "<th scope=\"col\">传真</th>";
                dataresult += "<th scope=\"col\">电子邮件</th></tr>";

                if (DBNull.Value != (object)dt)
                {
                    // An empty result still yields a complete table, with a single row spanning
                    // all nine columns that carries the no-data message.
                    if (dt.Rows.Count >= 1)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // cust_id is HTML-encoded for the id attribute and passed through
                            // JsAttrEncode for the onclick argument, since there it sits inside a
                            // JavaScript string inside an attribute.
                            dataresult += "<tr id=\"tr_" + System.Net.WebUtility.HtmlEncode(row["cust_id"].ToString()) + "\"  onclick=\"setTrcolor('" + JsAttrEncode(row["cust_id"].ToString()) + "')\">";

                            dataresult += "<td align=\"center\">" + System.Net.WebUtility.HtmlEncode(row["cust_name"].ToString()) + "</td>";
                            // Only cust_type "0" is shown as an institution; every other value,
                            // including a database null (which ToString turns into an empty
                            // string), is shown as an individual.
                            if (row["cust_type"].ToString() == "0")
                            {
                                dataresult += "<td align=\"center\" >机构</td>";
                            }
                            else
                            {
                                dataresult += "<td align=\"center\" >个人</td>";
                            }
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_certno"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_zipcode"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_address"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_phone"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_mobilephone"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_faxno"].ToString()) + "</td>";
                            dataresult += "<td align=\"center\" >" + System.Net.WebUtility.HtmlEncode(row["cust_email"].ToString()) + "</td>";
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
            CustInfo.dataresult = dataresult;
            CustInfo.idno = idno;
            CustInfo.myData = dt;

            return CustInfo;
        }

        /// <summary>
        /// Produces the same table as GetCustInfo, but takes the identifier list directly instead
        /// of reading a file, so the "0" and "1" codes never arise. GetData normalises certno
        /// through ToLiteralList, so bare or quoted lists are both accepted.
        /// </summary>
        public CustInfo GetCustInfoByNo(string searchtype, string certno, string custtype, int startpage, int endpage)
        {
            CustInfo CustInfo = new CustInfo();
            string dataresult = "";
            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();
            dt = GetData(searchtype, certno, custtype, startpage, endpage);
            dataresult += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">";
            dataresult += "<tr style=\"height:20px;\">";
            dataresult += "<th scope=\"col\">客户全称</th>";
            dataresult += "<th scope=\"col\">客户类型</th>";
            dataresult += "<th scope=\"col\">证件号码</th>";
            dataresult += "<th scope=\"col\">邮编</th>";
            dataresult += "<th scope=\"col\">地址</th>";
            dataresult += "<th scope=\"col\">电话</th>";
            dataresult += "<th scope=\"col\">手机</th>";
            dataresult += "<th scope=\"col\">传真</th>";
            dataresult += "<th scope=\"col\">电子邮件</th></tr>";
            if (DBNull.Value != (object)dt)
            {
                if (dt.Rows.Count >= 1)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        dataresult += "<tr id=\"tr_" + row["cust_id"].ToString() + "\"  onclick=\"setTrcolor('" + row["cust_id"].ToString() + "')\">";

                        dataresult += "<td align=\"center\">" + row["cust_name"].ToString() + "</td>";
                        if (row["cust_type"].ToString() == "0")
                        {
                            dataresult += "<td align=\"center\" >机构</td>";
                        }
                        else
                        {
                            dataresult += "<td align=\"center\" >个人</td>";
                        }
                        dataresult += "<td align=\"center\" >" + row["cust_certno"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_zipcode"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_address"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_phone"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_mobilephone"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_faxno"].ToString() + "</td>";
                        dataresult += "<td align=\"center\" >" + row["cust_email"].ToString() + "</td>";
                        dataresult += "</tr>";
                    }
                }
                else
                {
                    dataresult += "<tr><td align=\"center\" colspan=\"9\">无相关数据</td></tr>";
                }
                dataresult += "</table>";
            }
            CustInfo.dataresult = dataresult;
            CustInfo.idno = certno;
            CustInfo.myData = dt;

            return CustInfo;
        }

        /// <summary>
        /// 根据传递过来的excel文件名，查询内容根据证件号查询或者账户号查询 
        /// </summary>
        /// <param name="pathname"></param>
        /// <returns></returns>
        public string GetCertNo(string pathname)
        {           
            // Returns "" when pathname is blank, "0" when the sheet could not be read (ExcelToData
            // returned null), "1" when it has no rows, otherwise a list of single-quoted values.
            // An unsupported extension gives an empty table from ExcelToData and therefore the
            // code "1".
            string certNo = "";
            //读取excel数据，并判断是否正确上传
            if (pathname.Trim() != "")
            {
                // Only column 0 of each row is used. The sheet is read with HDR=NO, so a header
                // row in the sheet is treated as one more identifier.
                DataTable dt = ExcelToData(pathname);//此结构由excel相应列数决定

                if (dt != null)
                {
                    if (dt.Rows.Count >= 1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (certNo == "")
                            {
                                // Each cell is trimmed, has its quotes doubled and is wrapped in
                                // quotes; cells A1 and O'B give 'A1','O''B'. Blank cells are kept
                                // as ''.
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
        /// Reads Sheet1 of the file stored under the ExcelSavePath app setting; any other extension
        /// than xls or xlsx (compared case-insensitively) returns an empty table, and a read
        /// failure returns null.
        /// </summary>
        public DataTable ExcelToData(string pathname)
        {
            DataTable dtexcel = new DataTable();
            // GetExtension returns the extension with its leading dot, e.g. ".xlsx", which
            // TrimStart removes before the comparison.
            string filetype = System.IO.Path.GetExtension(pathname).TrimStart('.');
            // pathname is appended to the configured directory with no separator added, so the
            // setting must end with one or pathname must start with one; the ExcelSavePath key
            // must be present, otherwise ToString throws here.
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
            // Excel2007 files are opened with the ACE provider and Excel2003 files with Jet.
            // HDR=NO makes the first row data and gives columns default names, and IMEX=1 makes
            // the provider read mixed-type columns as text. Any other Exceltype leaves the
            // connection string empty, so Open throws and the method returns null.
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
                // Every failure, whether opening, a missing Sheet1 or an unreadable file, is
                // logged and turned into null, which GetCertNo reports as the code "0".
                LogService.Write("Excel_Oledb_GetDataTable:" + e.Message);
                return null;
            }
            finally
            {
                // The connection is closed on both the success and the failure path.
                if (Conn.State == ConnectionState.Open) Conn.Close();
            }
        }

        /// <summary>
        /// 根据查询类型查询要导出的数据
        /// </summary>
        /// <param name="searchtype"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public int getCount(string searchtype,string FileName ,string custtype,int pagesize)
        {
            // Returns the number of pages for the filter GetData uses, as ceil(row count /
            // pagesize); 45 matching rows with pagesize 20 give ceil(2.25) = 3. The count uses the
            // same join, so a customer with several matching accounts is counted once per account,
            // matching GetData's rows.
            CustInfo CustInfo = new CustInfo();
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
                Sql.Append("select ceil(count(1)/"+pagesize+") from");
                Sql.Append(" DC_CUSTOMERINFO dc,dc_tradeaccount dt where dc.cust_id = dt.cust_id");
                if (searchtype == "accoid")//账户号
                {
                    // idno comes straight from GetCertNo, which has already quoted each value.
                    Sql.Append(" and dt.acco_id in (" + idno + ")");
                }
                else//客户证件号
                {
                    Sql.Append(" and dc.cust_certno in (" + idno + ")");
                }
                if (custtype == "0")//机构
                {
                    Sql.Append(" and dt.distributor_code ='263'");
                }
                else if (custtype == "1")//个人
                {
                    Sql.Append(" and dt.distributor_code <> '263'");
                }
            }
            return Convert.ToInt32(ord.ExecuteSale(Sql.ToString()));
        }

        /// <summary>
        /// 将datatable数据写入本地excel文件
        /// </summary>
        /// <param name="NewFile"></param>
        /// <param name="data"></param>
        /// <param name="SheetNo"></param>
        /// <param name="toPath"></param>
        public void WriteExcel(string NewFile, DataTable data, string SheetNo,string toPath)
        {

            // Opens NewFile as a template, writes data into the sheet at the 1-based index
            // SheetNo, and saves the result as toPath. Values are written as strings starting at
            // row 2, column 1, so row 1 of the template, typically a header, is left untouched.
            ApplicationClass Excel = new ApplicationClass();
            try
            {
                Excel.Workbooks.Open(NewFile, Missing.Value, Missing.Value, Missing.Value,
                                           Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                           Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                //可以更新指定的Excel
                Sheets sheets = Excel.Worksheets;       //获得应要数据的Sheet对象
                // int.Parse throws for a non-numeric SheetNo; that exception is caught below and
                // only logged.
                _Worksheet worksheet = (_Worksheet)sheets.get_Item(int.Parse(SheetNo));

                for (int i = 0; i < data.Rows.Count; i++)
                {
                    //以下代码为循环每个Cell赋值
                    for (int j = 0; j < data.Columns.Count; j++)//从第0开始计数
                    {
                        // Excel cells are 1-based, hence j + 1; the extra row offset in i + 2
                        // skips the template's first row.
                        worksheet.Cells[i + 2, j + 1] = data.Rows[i][j].ToString();
                    }
                }
                // Alerts are switched off so that SaveAs does not stop at a prompt, such as one
                // asking whether to overwrite an existing file.
                Excel.DisplayAlerts = false;
                worksheet.SaveAs(toPath, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                Excel.Workbooks.Close();    //关闭在活动状态的instance

            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no indication that nothing was
                // written.
                LogService.Write("写数据到excel报错，错误原因:" + ex.Message );
                return;
            }
            finally
            {
                //退出时执行函数
                Excel.Quit();
                // Quit alone does not let the Excel process end while runtime wrappers still
                // reference its COM objects; collecting, waiting for finalizers and collecting
                // again releases those wrappers.
                GC.Collect();
               
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Carries one lookup's result: dataresult holds either the HTML table or an error message,
        /// idno holds the identifier list or the code "0" or "1", and myData holds the raw rows
        /// that were rendered.
        /// </summary>
        public class CustInfo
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
