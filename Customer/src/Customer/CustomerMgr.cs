/*
 * Builds and runs SQL for the customer screens: paged customer lists, searches, account and fund
 * links, contact preferences, profit and position reports, visit history, and turning prospective
 * organisations into customers. Every query is assembled as text. Free values pass through SqlText
 * and table names through SqlName before they are concatenated. Statements in Oracle syntax go to
 * orcl, while statements written with getdate, convert and newid go to dh. Several methods return
 * finished HTML table markup instead of data, and LoadData renders GetCustomerDataByCondition's
 * table on the assumption that its first column is flag.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DataHelp;
using AreSoft.CrmSdk;
using AreSoft.CrmSdk.Query;


namespace Customer
{
    /// <summary>
    /// Holds no state beyond the two helper fields created at construction, so no method depends on
    /// another having been called first.
    /// </summary>
    public class CustomerMgr
    {
        /// <summary>
        /// Every statement in this class written with getdate, convert, newid or len is sent here,
        /// including the scalar counts read through ExecuteSale.
        /// </summary>
        private DataHelp.DataHelper dh = new DataHelp.DataHelper();
        /// <summary>
        /// Receives the statements that use rownum, nvl, decode and to_char, which covers all of
        /// the paging and reporting queries.
        /// </summary>
        private DataHelp.OrclDB orcl = new DataHelp.OrclDB();

        public CustomerMgr()
        { }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: it's
            // becomes it''s. Null yields an empty string, and DBNull.Value also becomes empty
            // because its ToString returns an empty string, so DataRow cells can be passed
            // straight in. The caller still adds the surrounding quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 校验SQL中的表名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string SqlName(string name)
        {
            // Null, empty or whitespace-only names throw ArgumentException before any character is
            // scanned.
            if (name == null || name.Trim().Length == 0)
                throw new ArgumentException("name");
            // Only letters, digits, underscore, dollar, hash and dot pass. A schema-qualified name
            // such as hsdc.dc_customerinfo is accepted, while spaces, quotes, commas and
            // parentheses throw. char.IsLetterOrDigit also admits non-Latin letters.
            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '.'))
                    throw new ArgumentException("name");
            }
            // Returns the input unchanged, with no trimming or quoting, so the caller's text is
            // inserted exactly as given.
            return name;
        }

        #region 加载视图内容信息
        /// <summary>
        /// 客户300信息视图列表显示
        /// </summary>
        /// <param name="dtData">请额外注意，如果多个表之前关联的字段类型不同那么可能会造成不同的影响比如查询不出数据 或者查询不全从而造成流程出现BUG</param>
        /// <param name="dtColumns"></param>
        /// <returns></returns>
        public string LoadData(System.Data.DataTable dtData, System.Data.DataTable dtColumns)
        {
            // Accumulates only tr elements, so the caller supplies the table wrapper and header. A
            // null dtData returns this empty string.
            string strtr = "";
            if (dtData != null)
            {
                if (dtData.Rows.Count > 0)
                {
                    for (int i = 0; i < dtData.Rows.Count; i++)
                    {
                        // The flag value names the row. It becomes the suffix of the tr id and the
                        // img id, and the argument to View, setTrcolor and setTr, so client script
                        // finds rows as tr_ plus this value.
                        string flagid = dtData.Rows[i]["flag"].ToString();
                        string imgid = "img_" + flagid.ToString();                        
                        strtr += " <tr align='center'  style='height:15px;' id='tr_" + flagid + "' ondblclick=\"View('" + flagid + "')\" onclick=\"setTrcolor('" + flagid + "');\">\n";
                        strtr += " <td style='width:14px; white-space:nowrap; nowrap;'>\n";
                        strtr += " <img src='../_images/r.gif' style='cursor:hand;' alt='' id=" + imgid + " onclick=\"setTr('" + flagid.ToString() + "')\"/>\n";
                        strtr += "  </td> ";
                        #region 动态绑定
                        // dtColumns supplies only the number of cells. Header row j maps to data
                        // column j+1 because column 0 of dtData is flag, matching
                        // GetCustomerDataByCondition, which selects CUST_ID as flag first. With
                        // three header rows, data columns 1, 2 and 3 are rendered. If dtData has
                        // fewer than dtColumns.Rows.Count + 1 columns, the indexer throws.
                        for (int j = 0; j < dtColumns.Rows.Count; j++)
                        {
                            // Cell text is HTML-encoded, so angle brackets and ampersands in the
                            // data show literally instead of becoming markup.
                            string str = System.Net.WebUtility.HtmlEncode(dtData.Rows[i][j+1].ToString());
                            strtr += " <td style=\"white-space:nowrap\" align=\"left\">&nbsp;&nbsp;&nbsp;&nbsp;" + str + "</td>\n";
                        }
                        #endregion
                        strtr += "  </tr> \n";
                    }
                }
                else
                {
                    // A colspan of 100 covers whatever number of columns the header has, so the
                    // message row needs no column count.
                    strtr += "<tr><td colspan=\"100\" align=\"center\" valign=\"middle\">此视图中没有可用的数据</td></tr>";
                }
            }
            return strtr;
        }


        /// <summary>
        /// 视图加载数据
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public System.Data.DataTable getData(string TableName, string Type,int PageStart,int PageEnd)
        {
            string sqlstr = "";
            // A non-blank Type filters on cust_type; otherwise every customer row is numbered.
            if (Type != null && Type.Trim().Length > 0)
            {
                // Oracle assigns rownum as rows are read, before the order by, so no is a
                // read-order number and ordering by it descending only reverses that order. The
                // outer filter keeps no from PageStart through PageEnd inclusive: PageStart 1 and
                // PageEnd 20 give up to 20 rows, highest no first.
                sqlstr = " select * from(select rownum as no ,t.* from DC_CUSTOMERINFO t where cust_type='" + SqlText(Type)
                    + "' order by no desc) where no >=" + PageStart.ToString() + " and no <=" + PageEnd.ToString() + " order by no desc ";
            }
            else
                sqlstr = " select * from(select rownum as no ,t.* from DC_CUSTOMERINFO t order by no desc ) where no >=" + PageStart.ToString() + " and no <=" + PageEnd.ToString() + " order by no desc ";
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            return dt;
        }
        /// <summary>
        /// 视图查询个人/机构数据 
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public int getData(string TableName, string Type)
        {
            // Returns a row count rather than a page. The whole table, optionally filtered by
            // cust_type, is loaded and its Rows.Count is returned.
            string sqlstr = "";
            System.Data.DataTable dt = null;
            try
            {
                if (Type != null && Type.Trim().Length > 0)
                {
                    // TableName passes through SqlName inside the try, so an empty or punctuated
                    // name ends in the catch below.
                    sqlstr = " select * from  " + SqlName(TableName) + " where cust_type='" + SqlText(Type) + "' order by cust_id desc ";
                }
                else
                    sqlstr = " select * from  " + SqlName(TableName) + " order by cust_id desc ";
                dt = orcl.GetDateTable(sqlstr);
            }
            catch
            {
                // Any failure, whether SqlName's ArgumentException or a query error, is reported
                // as zero rows instead of being thrown.
                return int.Parse("0");
            }
            return dt.Rows.Count;
        }
        #endregion
        #region 搜索方法
        /// <summary>
        /// 搜索用户(强联想)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ConditionValue"></param>
        /// <param name="Columns"></param>
        /// <param name="StartPage"></param>
        /// <param name="EndPage"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchAllColumns(string UserID, string CustomerType, String ConditionValue, string Columns, int StartPage, int EndPage)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // ProduceTable builds one string column per comma-separated name, in order. For "*" it
            // gives a table with no columns, and this method returns early.
            System.Data.DataTable dtcolumns = ProduceTable(Columns);
             
            if (Columns == "*")
                return dt;
            // Names are split on commas without trimming, exactly as in ProduceTable, so the two
            // arrays stay aligned by index. An input of "a, b" keeps the leading space in the
            // second name in both places.
            string[] Column = Columns.Split(',');
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dtcolumns.NewRow();
                for (int j = 0; j < Column.Length; j++)
                {
                    // dr[j] and Column[j] share index j because ProduceTable added the columns in
                    // the same split order.
                    dr[j] = dt.Rows[i][Column[j]].ToString();
                }
                dtcolumns.Rows.Add(dr);
            }
            return dtcolumns;
        }
        /// <summary>
        /// 搜索用户(账户信息)
        /// </summary>
        /// <param name="FundCode"></param>
        /// <param name="AccountName"></param>
        /// <param name="CUST_CERTNO"></param>
        /// <param name="CUST_INSTREPRIDCODE"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchAccountInfo(string FundCode, string AccountName, string CUST_CERTNO, string CUST_INSTREPRIDCODE, string CustomerID)
        {
            // The query starts with where 1 = 1 so every optional condition can be appended
            // uniformly with and. Each non-empty argument adds one filter and an empty string
            // skips it. A null argument throws on .Length.
            StringBuilder strSql = new StringBuilder();
            // The left join keeps customers that have no dc_TAAccount row, with acco_id null, and
            // distinct collapses repeated join rows. Giving a FundCode filters on t.acco_id, which
            // drops those unmatched customers.
            strSql.Append("select distinct c.cust_id, t.acco_id,c.cust_name,c.cust_certno,c.cust_instrepridcode,c.cust_type  from dc_customerinfo c left join dc_TAAccount t on t.cust_id = c.cust_id where 1 = 1 ");
            if (FundCode.Length > 0) strSql.Append(" and t.acco_id = '" + SqlText(FundCode) + "'");
            // Only the name is matched with like and wildcards on both sides; the other arguments
            // must match exactly.
            if (AccountName.Length > 0) strSql.Append(" and c.cust_name like '%" + SqlText(AccountName) + "%'");
            if (CUST_CERTNO.Length > 0) strSql.Append(" and c.cust_certno = '" + SqlText(CUST_CERTNO) + "'");
            if (CUST_INSTREPRIDCODE.Length > 0) strSql.Append(" and c.cust_instrepridcode = '" + SqlText(CUST_INSTREPRIDCODE) + "'");
            if (CustomerID.Length > 0) strSql.Append(" and c.cust_id = '" + SqlText(CustomerID) + "'");
            // Results are restricted to cust_type '0' whatever arguments are given.
            strSql.Append(" and c.cust_type = '0'");
            // Oracle sorts nulls last in ascending order, so customers without an account come at
            // the end.
            strSql.Append(" order by t.acco_id asc");
            return orcl.GetDateTable(strSql.ToString());
        }
        /// <summary>
        /// 保存账户信息
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        public bool SaveUnionCustomer(crm_Account_FundCode cf)
        {
            // Inserts an account and fund pair only once. The count query checks whether the pair
            // exists, an existing pair returns true without writing, and a new pair gets a fresh
            // GUID key.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from crm_Account_FundCode where accountid = '" + SqlText(cf.AccountID) + "' and fundcode = '" + SqlText(cf.FundCode) + "'");
            int count = 0;
            try
            {
                // ExecuteSale's result is converted through its string form. If either the call or
                // the conversion throws, count falls back to 0, which sends control to the insert
                // branch.
                count = Convert.ToInt32(dh.ExecuteSale(strSql.ToString()).ToString());
            }
            catch
            {
                count = 0;
            }
            if (count == 0)
            {
                // Clears the builder so the insert text replaces the count query in the same
                // StringBuilder.
                strSql.Remove(0, strSql.Length);
                strSql.Append("insert into crm_Account_FundCode(crm_Account_FundCode_id,accountid,fundcode)");
                strSql.Append(" values('" + Guid.NewGuid().ToString() + "','" + SqlText(cf.AccountID) + "','" + SqlText(cf.FundCode) + "')");
            }
            else
                return true;
            // Success means ExecuteSql returned exactly 1; any other value, including 0 or a
            // larger number, reports false.
            if (dh.ExecuteSql(strSql.ToString()) == 1)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 根据账户ID获取信息
        /// </summary>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public ArrayList GetUnionCustomerByAccountID(string AccountID)
        {
            // Returns an ArrayList of crm_Account_FundCode objects ordered by fundcode. A null
            // table yields an empty list, never null.
            ArrayList list = new ArrayList();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from crm_Account_FundCode where AccountID = '" + SqlText(AccountID) + "' order by fundcode asc");
            DataTable dt = dh.GetDataTableBySQL(strSql.ToString());
            crm_Account_FundCode cf = null;
            if (dt == null)
                return list;
            foreach (DataRow dr in dt.Rows)
            {
                cf = new crm_Account_FundCode();
                // Each field is copied only when its cell is not DBNull, so a null column leaves
                // the property at whatever a new crm_Account_FundCode starts with.
                if (dr["crm_Account_FundCode_id"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["crm_Account_FundCode_id"]))
                        cf.Crm_Account_FundCode = Convert.ToString(dr["crm_Account_FundCode_id"]);
                }
                if (dr["accountid"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["accountid"]))
                        cf.AccountID = Convert.ToString(dr["accountid"]);
                }
                if (dr["fundcode"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["fundcode"]))
                        cf.FundCode = Convert.ToString(dr["fundcode"]);
                }
                list.Add(cf);
            }
            return list;
        }
        /// <summary>
        /// 生成动态表
        /// </summary>
        /// <param name="Columns"></param>
        /// <returns></returns>
        public System.Data.DataTable ProduceTable(string Columns)
        {
            // The single value "*" means no explicit columns and yields a table with none.
            // Otherwise every comma-separated entry becomes a string-typed column. A repeated name
            // makes DataColumnCollection.Add throw DuplicateNameException, and an empty entry such
            // as the one from ",," receives a generated default name.
            if (Columns == "*")
                return new System.Data.DataTable();
            string[] Column = Columns.Split(',');
            DataTable dt = new System.Data.DataTable();
            foreach (string Columnname in Column)
            {
                dt.Columns.Add(new DataColumn(Columnname));
            }
            return dt;
        }
        /// <summary>
        /// 查询个人.机构客户信息
        /// </summary>
        /// <param name="FundCode"></param>
        /// <param name="AccountName"></param>
        /// <param name="CUST_CERTNO"></param>
        /// <param name="CUST_INSTREPRIDCODE"></param>
        /// <param name="CustomerTableName"></param>
        /// <param name="startpage"></param>
        /// <param name="endpage"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchUserInfo(string FundCode, string AccountName, string CUST_CERTNO, string CUST_INSTREPRIDCODE, string CustomerTableName, string startpage, string endpage)
        {
            // Pages a caller-named customer table or view. The inner query numbers rows as
            // orderid, and the outer one keeps orderid from startpage inclusive to endpage
            // exclusive.
            StringBuilder strSql = new StringBuilder();
            // CustomerTableName goes through SqlName, which throws ArgumentException for names
            // containing spaces or quotes. The table must have acco_id, cust_name, cust_certno and
            // cust_instrepridcode columns for these filters to work.
            strSql.Append("select a.* from (select rownum as orderid,b.* from " + SqlName(CustomerTableName) + " b where 1=1");
            if (FundCode.Length > 0) strSql.Append(" and b.acco_id = '" + SqlText(FundCode) + "'");
            // Unlike SearchAccountInfo, the name match here is exact rather than like.
            if (AccountName.Length > 0) strSql.Append(" and b.cust_name = '" + SqlText(AccountName) + "'");
            if (CUST_CERTNO.Length > 0) strSql.Append(" and b.cust_certno = '" + SqlText(CUST_CERTNO) + "'");
            if (CUST_INSTREPRIDCODE.Length > 0) strSql.Append(" and b.cust_instrepridcode = '" + SqlText(CUST_INSTREPRIDCODE) + "'");
            // Oracle assigns rownum before the inner order by is applied, so orderid follows read
            // order, not acco_id order. The bounds are quoted strings compared with a number
            // through Oracle's implicit conversion: startpage "1" and endpage "21" give orderid 1
            // through 20.
            strSql.Append(" order by  b.acco_id asc ) a where a.orderid >='" + SqlText(startpage) + "' and a.orderid < '" + SqlText(endpage) + "' order by a.orderid");
            return orcl.GetDateTable(strSql.ToString());
        }
        /// <summary>
        /// 保存人.机构信息
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public bool SaveUserInfo(Development_crm_emailmoresend dc, string Type)
        {
            // Keeps one row per Customer_id in Development_crm_emailmoresend, updating it if
            // present and inserting it otherwise. Type "email" is the only special value; anything
            // else, including null, follows the SMS branch.
            StringBuilder strSql = new StringBuilder();
            string strExistsSql = "select * from Development_crm_emailmoresend where Customer_id='" + SqlText(dc.Customer_id) + "'";
            DataTable dt = dh.GetDataTableBySQL(strExistsSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The email branch updates only email, while the other branch writes both email
                // and mobilephone. Neither update touches the batch id columns, so an existing
                // customer keeps the emailmoresend_id or SMSmoresend_id it was first inserted
                // with.
                if (Type == "email")
                {
                    strSql.Append("update Development_crm_emailmoresend set email='" + SqlText(dc.Email) + "' where Customer_id='" + SqlText(dc.Customer_id) + "'");
                }
                else
                {
                    strSql.Append("update Development_crm_emailmoresend set email='" + SqlText(dc.Email) + "', mobilephone='" + SqlText(dc.MobilePhone) + "' where Customer_id='" + SqlText(dc.Customer_id) + "'");
                }
            }
            else
            {
                if (Type == "email")
                {
                    // The insert fills either emailmoresend_id or SMSmoresend_id depending on Type
                    // and leaves the other one unset. It always starts flag at 0 and stores both
                    // contact values.
                    strSql.Append("insert into Development_crm_emailmoresend(crm_emailmoresend_id,emailmoresend_id,Customer_id,flag,email,mobilephone)");
                    strSql.Append(" values('" + Guid.NewGuid().ToString() + "','" + SqlText(dc.emailmoresend_id) + "','" + SqlText(dc.Customer_id) + "',0,'" + SqlText(dc.Email) + "','" + SqlText(dc.MobilePhone) + "')");
                }
                else
                {
                    strSql.Append("insert into Development_crm_emailmoresend(crm_emailmoresend_id,SMSmoresend_id,Customer_id,flag,email,mobilephone)");
                    strSql.Append(" values('" + Guid.NewGuid().ToString() + "','" + SqlText(dc.SMSmoresend_id) + "','" + SqlText(dc.Customer_id) + "',0,'" + SqlText(dc.Email) + "','" + SqlText(dc.MobilePhone) + "')");
                }
            }
            // Returns true only when ExecuteSql returns 1.
            if (dh.ExecuteSql(strSql.ToString()) == 1)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 根据客户的CustomerID查询客户信息
        /// </summary>
        /// <param name="Cust_id"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchUserInfoByCust_ID(string Cust_id)
        {
            StringBuilder strSql = new StringBuilder();
            // Matches cust_id exactly. The unqualified cust_mobilephone and cust_email resolve to
            // dc_customerinfo, the only table in the query.
            strSql.Append("select c.cust_name,c.cust_certno,c.cust_instrepridcode,cust_mobilephone,cust_email  from  dc_customerinfo c " +
            " where cust_id ='" + SqlText(Cust_id) + "' ");
            return orcl.GetDateTable(strSql.ToString());
        }
        /// <summary>
        /// 根据客户的CustomerID查询已关联开发中的客户信息
        /// </summary>
        /// <param name="AccountID"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public ArrayList GetUserInfoByAccountID(string AccountID, string Type)
        {
            ArrayList list = new ArrayList();
            StringBuilder strSql = new StringBuilder();
            DataTable dt;
            // Follows the same Type rule as SaveUserInfo: "email" reads rows whose
            // emailmoresend_id equals AccountID, and anything else reads by SMSmoresend_id. Reads
            // must therefore use the Type that was used when saving.
            if (Type == "email")
                strSql.Append("select * from Development_crm_emailmoresend where emailmoresend_id = '" + SqlText(AccountID) + "' order by customer_id asc");
            else
                strSql.Append("select * from Development_crm_emailmoresend where SMSmoresend_id = '" + SqlText(AccountID) + "' order by customer_id asc");

            dt = dh.GetDataTableBySQL(strSql.ToString());
            Development_crm_emailmoresend dc = null;
            if (dt == null)
                return list;
            foreach (DataRow dr in dt.Rows)
            {
                dc = new Development_crm_emailmoresend();
                // Only the four id columns are copied, each skipped when DBNull; email and
                // mobilephone are not read into the objects.
                if (dr["crm_emailmoresend_id"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["crm_emailmoresend_id"]))
                        dc.crm_emailmoresend_id = Convert.ToString(dr["crm_emailmoresend_id"]);
                }
                if (dr["emailmoresend_id"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["emailmoresend_id"]))
                        dc.emailmoresend_id = Convert.ToString(dr["emailmoresend_id"]);
                }
                if (dr["SMSmoresend_id"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["SMSmoresend_id"]))
                        dc.SMSmoresend_id = Convert.ToString(dr["SMSmoresend_id"]);
                }
                if (dr["Customer_id"] != null)
                {
                    if (!Object.Equals(DBNull.Value, dr["Customer_id"]))
                        dc.Customer_id = Convert.ToString(dr["Customer_id"]);
                }
                list.Add(dc);
            }
            return list;
        }

        /// <summary>
        /// 获取查询客户数据
        /// </summary>
        /// <param name="ViewID"></param>
        /// <param name="TableName"></param>
        /// <param name="AccountID"></param>
        /// <param name="CertNo"></param>
        /// <param name="CustName"></param>
        /// <param name="Address"></param>
        /// <param name="CustomerType"></param>
        /// <param name="StartPage"></param>
        /// <param name="EndPage"></param>
        /// <returns></returns>
        public System.Data.DataTable GetCustomerDataByCondition(string ViewID, string TableName, string AccountID, string CertNo, string CustName, string Address, string CustomerType,string CustomerStyle, int StartPage, int EndPage)
        {
            CustomerMgr cmr = new CustomerMgr();
            ViewMgr vmr = new ViewMgr();
            View_Condition vc = new View_Condition();
            // list holds the View_Condition entries for ViewID. If it comes back null, the method
            // returns null below without running the query.
            ArrayList list = vmr.GetViewConditionByViewID(ViewID);
            StringBuilder strSql = new StringBuilder();           
            // The outermost select puts CUST_ID as flag first, followed by the view's field list,
            // which is the column order LoadData expects. The nesting works in three levels. t1
            // aggregates per customer and account. The next level adds rn and dictionary names and
            // applies the search filters and the upper page bound. Level ta then applies the view
            // conditions and the lower bound.
            strSql.Append("  select CUST_ID as flag, " + vmr.GetSelectFieldsByViewID(ViewID, 2, true) + " from (select ta.* from ( ");                   
            // A CUST_TYPE of 1 is shown as 个人 and any other value as 机构. rn is the same rownum
            // that the where clause of this level limits, so both count the same rows.
            strSql.Append(" select rownum as rn, t1.CUST_ID,t1.CUST_NAME,case when t1.CUST_TYPE = 1 then '个人' else '机构'end as CUST_TYPE,t1.CUST_BIRTHDAY,t1.CUST_CERTNO,t1.CUST_ZIPCODE,t1.CUST_ADDRESS,");
            strSql.Append(" t1.CUST_MOBILEPHONE,");//移动电话
            strSql.Append(" t1.CUST_EMAIL,t1.CUST_OPENDATE, ");
            strSql.Append("t1.CUST_TRANSACTOR1NAME,t1.acco_id,t1.FUND_CT,to_char(t1.holding_shares,'FM9999999999999999.00')  as holding_shares,to_char(t1.holding_amt,'FM9999999999999999.00') as holding_amt,t1.trade_ct,t1.d_sign,    ");
            strSql.Append(" g.dict_name as CUST_CERTTYPE, ");
            strSql.Append("  j.dict_name as CUST_GENDER,t1. manager_name ");
            strSql.Append(" from ( select c.CUST_ID,");
            strSql.Append("      c.CUST_NAME,");
            strSql.Append("      c.CUST_TYPE,");
            strSql.Append("      c.CUST_GENDER,");
            // An eight-character birthday in YYYYMMDD form is reformatted to YYYY-MM-DD; Oracle
            // treats a substr start of 0 as 1. Values of any other length pass through unchanged.
            strSql.Append("   case when length(rtrim(c.CUST_BIRTHDAY)) = 8 then (substr( c.CUST_BIRTHDAY,0,4) || '-' || substr(c.CUST_BIRTHDAY,5,2) || '-' || substr(c.CUST_BIRTHDAY,7,2)) else c.CUST_BIRTHDAY end as CUST_BIRTHDAY, ");
            strSql.Append("      c.CUST_CERTTYPE,");
            strSql.Append("      c.CUST_CERTNO,");
            strSql.Append("      c.CUST_ZIPCODE,");
            strSql.Append("      c.CUST_ADDRESS,");
            strSql.Append("      c.CUST_MOBILEPHONE,");
            strSql.Append("      c.CUST_EMAIL,");
            strSql.Append("     case when length(rtrim(c.CUST_OPENDATE)) = 8 then (substr(c.CUST_OPENDATE,0,4) || '-' || substr(c.CUST_OPENDATE,5,2) || '-' || substr(c.CUST_OPENDATE,7,2)) else c.CUST_OPENDATE end as CUST_OPENDATE, ");
            strSql.Append("      c.CUST_TRANSACTOR1NAME,    ");
            strSql.Append("      d.acco_id,");
            strSql.Append("      d.FUND_CT,         ");
            // Holdings, amounts and trade counts are summed across all DC_CUSTOM_EXTINFO rows of a
            // customer and account pair.
            strSql.Append("      sum(d.holding_shares) as holding_shares, ");
            strSql.Append("      sum(d.holding_amt) as holding_amt,");            
            strSql.Append("      sum(d.trade_ct) as trade_ct,    ");
            // d_sign counts the joined rows whose distributor_code differs from '263'. It is 0
            // only when every row has that code, and CustomerStyle filters on it further down.
            strSql.Append("     sum(case ");
            strSql.Append("     when d.distributor_code <> '263' then ");
            strSql.Append("         1   ");
            strSql.Append("       else  ");
            strSql.Append("        0   ");
            strSql.Append("        end) d_sign,d.manager_name   ");
            strSql.Append("     from DC_CUSTOMERINFO c, DC_CUSTOM_EXTINFO d ");
            strSql.Append("   where c.cust_id = d.cust_id ");
            // Only rows with TRADE_ACCOUNTSTATUS 'N' are included, as in GetpositionByCondition
            // and GetGroupProfit_Loss.
            strSql.Append("    and TRADE_ACCOUNTSTATUS = 'N' ");
            // The group by lists every non-aggregated selected column, plus CUST_EDUCATION and
            // CUST_VOCATION, which are grouped but not selected. manager_name must stay in the
            // group by because it is selected.
            strSql.Append("   group by c.CUST_ID,  ");
            strSql.Append("   c.CUST_NAME,   ");
            strSql.Append("   c.CUST_TYPE,  ");
            strSql.Append("   c.CUST_GENDER,  ");
            strSql.Append("   c.CUST_BIRTHDAY, ");
            strSql.Append("   c.CUST_EDUCATION, ");
            strSql.Append("   c.CUST_VOCATION, ");          
            strSql.Append("  c.CUST_CERTTYPE, ");
            strSql.Append("   c.CUST_CERTNO, ");
            strSql.Append("    c.CUST_ZIPCODE, ");
            strSql.Append("   c.CUST_ADDRESS, ");
            strSql.Append("    c.CUST_MOBILEPHONE, ");
            strSql.Append("    c.CUST_EMAIL, ");
            strSql.Append("   c.CUST_OPENDATE, ");
            strSql.Append("   c.CUST_TRANSACTOR1NAME, ");
            strSql.Append("   d.acco_id, ");         
            strSql.Append("   d.FUND_CT,d.manager_name          ");
            // Ordering t1 by summed HOLDING_AMT descending makes the next level's rownum number
            // customers from the largest holding down, because rownum over an ordered inline view
            // follows that order.
            strSql.Append("   order by HOLDING_AMT desc) t1 ");
            // Certificate type names come from dc_dictionary with DICT_TYPE 'PIDTP' for cust_type
            // '1' and 'IIDTP' for cust_type '0'. The left joins keep customers whose code has no
            // dictionary entry, with a null name.
            strSql.Append("  left join dc_dictionary g ");
            strSql.Append("   on g.dict_code = t1.CUST_CERTTYPE ");
            strSql.Append("  and ((t1.cust_type = '1' and g.DICT_TYPE = 'PIDTP') or ");
            strSql.Append("  (t1.cust_type = '0' and g.DICT_TYPE = 'IIDTP')) ");
            strSql.Append("   left join dc_dictionary j ");
            strSql.Append("     on t1.cust_gender = j.dict_code ");
            strSql.Append("     and j.DICT_TYPE = 'SEX' ");

            // A CustomerType of "3" disables the type filter; any other value is matched against
            // CUST_TYPE. An empty string becomes CUST_TYPE = '', which Oracle treats as a
            // comparison with null and so matches no rows.
            if (CustomerType != "3")
                strSql.Append(" where t1.CUST_TYPE = '" + SqlText(CustomerType) + "' ");//查询客户类型
            else
                strSql.Append(" where 1=1 ");

            // The search fields use like with wildcards on both ends, so partial account,
            // certificate, name and address text matches.
            if (AccountID.Length > 0)
                strSql.Append(" and acco_id like '%" + SqlText(AccountID) + "%'");//查询客户基金账号信息

            if (CertNo.Length > 0)
                strSql.Append(" and cust_certno like '%" + SqlText(CertNo) + "%'");//查询客户证件号信息

            if (CustName.Length > 0)
                strSql.Append(" and cust_name like '%" + SqlText(CustName) + "%'");//查询客户名称信息

            if (Address.Length > 0)
                strSql.Append(" and cust_address like '%" + SqlText(Address) + "%'");//查询地址信息

            // An EndPage of 0 means no upper bound. Otherwise rownum < EndPage keeps rows 1 to
            // EndPage - 1 in holding order. With StartPage 21 and EndPage 41, this level keeps rn
            // 1 to 40 and the lower bound below leaves rn 21 to 40, which is 20 rows.
            if (EndPage != 0)
                strSql.Append(" and rownum < " + EndPage);
            // A CustomerStyle of "0" keeps rows whose d_sign is not 0, any other non-empty value
            // keeps rows whose d_sign is 0, and an empty value applies neither. Every branch also
            // closes the ta subquery, so a new branch must do the same.
            if (CustomerStyle.Length > 0)
            {
                if (CustomerStyle == "0")
                    strSql.Append(" and d_sign<>0 ) ta "); else strSql.Append("  and d_sign=0 ) ta ");
            }
            else { strSql.Append("  ) ta "); }
            strSql.Append("  where 1=1 ");

            // Each view condition is appended to the ta-level where clause after rn has been
            // assigned. The conditions therefore narrow the numbered rows instead of renumbering
            // them.
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    View_Condition item = (View_Condition)(list[i]);
                    // Entries with an empty fields value are skipped. The fields and operater
                    // values are inserted as written in the view definition; only value goes
                    // through SqlText.
                    if (item.fields.Length > 0)
                    {
                        if (item.operater.Trim() == "like")
                        {
                            strSql.Append(" and " + item.fields + " like '%" + SqlText(item.value) + "%'");
                        }
                        else if (item.operater.Trim() == "not like")
                        {
                            strSql.Append(" and " + item.fields + " not like '%" + SqlText(item.value) + "%'");
                        }
                        else
                        {
                            // For operators other than like and not like, to_char of the field is
                            // compared with a quoted value. The comparison is therefore between
                            // strings, where '9' > '10' holds by character order.
                            strSql.Append(" and to_char(" + item.fields + ") " + item.operater + " '" + SqlText(item.value) + "' ");
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            // A StartPage of 0 means no lower bound; otherwise rows with rn below StartPage are
            // dropped.
            if (StartPage != 0)
                strSql.Append(" and rn >= " + StartPage);

            // Closes the subquery that opens after from in the first select.
            strSql.Append(" ) ");
            System.Data.DataTable dt = orcl.GetDateTable(strSql.ToString());
            return dt;
        }

        /// <summary>
        /// 获取用于导出Excel表的数据
        /// </summary>
        /// <param name="ViewID"></param>
        /// <param name="TableName"></param>
        /// <param name="AccountID"></param>
        /// <param name="CertNo"></param>
        /// <param name="CustName"></param>
        /// <param name="Address"></param>
        /// <param name="CustomerType"></param>
        /// <param name="StartPage"></param>
        /// <param name="EndPage"></param>
        /// <returns></returns>
        public System.Data.DataTable GetDataTableForExportToExcel(string ViewID, string TableName, string AccountID, string CertNo, string CustName, string Address, string CustomerType,string CustomerStyle, int StartPage, int EndPage)
        {
            CustomerMgr cmr = new CustomerMgr();
            ViewMgr vmr = new ViewMgr();
            View_Condition vc = new View_Condition();
            ArrayList list = vmr.GetViewConditionByViewID(ViewID);
            StringBuilder strSql = new StringBuilder();

            // Builds the same nested query as GetCustomerDataByCondition with three differences.
            // The field list comes from GetFieldsForExportToExcel, manager_name is neither
            // selected nor grouped, and the upper page bound is inclusive.
            strSql.Append("  select CUST_ID  as flag, " + vmr.GetFieldsForExportToExcel(ViewID, 2, true) + " from (select ta.* from ( ");
            strSql.Append(" select rownum as rn, t1.CUST_ID,t1.CUST_NAME,case when t1.CUST_TYPE = 1 then '个人' else '机构'end as CUST_TYPE,t1.CUST_BIRTHDAY,t1.CUST_CERTNO,t1.CUST_ZIPCODE,t1.CUST_ADDRESS,");
            strSql.Append(" t1.CUST_MOBILEPHONE,");//移动电话
            strSql.Append(" t1.CUST_EMAIL,t1.CUST_OPENDATE, ");
            strSql.Append(" t1.CUST_TRANSACTOR1NAME,t1.acco_id,t1.FUND_CT,to_char(t1.holding_shares,'FM9999999999999999.00')  as holding_shares,to_char(t1.holding_amt,'FM9999999999999999.00') as holding_amt,t1.trade_ct,t1.d_sign,    ");
            strSql.Append(" g.dict_name as CUST_CERTTYPE, ");
            strSql.Append("  j.dict_name as CUST_GENDER ");
            strSql.Append(" from ( select c.CUST_ID,");
            strSql.Append("      c.CUST_NAME,");
            strSql.Append("      c.CUST_TYPE,");
            strSql.Append("      c.CUST_GENDER,");
            strSql.Append("   case when length(rtrim(c.CUST_BIRTHDAY)) = 8 then (substr( c.CUST_BIRTHDAY,0,4) || '-' || substr(c.CUST_BIRTHDAY,5,2) || '-' || substr(c.CUST_BIRTHDAY,7,2)) else c.CUST_BIRTHDAY end as CUST_BIRTHDAY, ");
            strSql.Append("      c.CUST_CERTTYPE,");
            strSql.Append("      c.CUST_CERTNO,");
            strSql.Append("      c.CUST_ZIPCODE,");
            strSql.Append("      c.CUST_ADDRESS,");
            strSql.Append("      c.CUST_MOBILEPHONE,");
            strSql.Append("      c.CUST_EMAIL,");
            strSql.Append("     case when length(rtrim(c.CUST_OPENDATE)) = 8 then (substr(c.CUST_OPENDATE,0,4) || '-' || substr(c.CUST_OPENDATE,5,2) || '-' || substr(c.CUST_OPENDATE,7,2)) else c.CUST_OPENDATE end as CUST_OPENDATE, ");
            strSql.Append("      c.CUST_TRANSACTOR1NAME,    ");
            strSql.Append("      d.acco_id,");
            strSql.Append("      d.FUND_CT,         ");
            strSql.Append("      sum(d.holding_shares) as holding_shares, ");
            strSql.Append("      sum(d.holding_amt) as holding_amt,");            
            strSql.Append("      sum(d.trade_ct) as trade_ct,    ");
            strSql.Append("     sum(case ");
            strSql.Append("     when d.distributor_code <> '263' then ");
            strSql.Append("         1   ");
            strSql.Append("       else  ");
            strSql.Append("        0   ");
            strSql.Append("        end) d_sign  ");
            strSql.Append("     from DC_CUSTOMERINFO c, DC_CUSTOM_EXTINFO d ");
            strSql.Append("   where c.cust_id = d.cust_id ");
            strSql.Append("    and TRADE_ACCOUNTSTATUS = 'N' ");
            strSql.Append("   group by c.CUST_ID,  ");
            strSql.Append("   c.CUST_NAME,   ");
            strSql.Append("   c.CUST_TYPE,  ");
            strSql.Append("   c.CUST_GENDER,  ");
            strSql.Append("   c.CUST_BIRTHDAY, ");
            strSql.Append("   c.CUST_EDUCATION, ");
            strSql.Append("   c.CUST_VOCATION, ");          
            strSql.Append("  c.CUST_CERTTYPE, ");
            strSql.Append("   c.CUST_CERTNO, ");
            strSql.Append("    c.CUST_ZIPCODE, ");
            strSql.Append("   c.CUST_ADDRESS, ");
            strSql.Append("    c.CUST_MOBILEPHONE, ");
            strSql.Append("    c.CUST_EMAIL, ");
            strSql.Append("   c.CUST_OPENDATE, ");
            strSql.Append("   c.CUST_TRANSACTOR1NAME, ");
            strSql.Append("   d.acco_id, ");         
            strSql.Append("   d.FUND_CT          ");
            strSql.Append("   order by HOLDING_AMT desc) t1 ");
            strSql.Append("  left join dc_dictionary g ");
            strSql.Append("   on g.dict_code = t1.CUST_CERTTYPE ");
            strSql.Append("  and ((t1.cust_type = '1' and g.DICT_TYPE = 'PIDTP') or ");
            strSql.Append("  (t1.cust_type = '0' and g.DICT_TYPE = 'IIDTP')) ");
            strSql.Append("   left join dc_dictionary j ");
            strSql.Append("     on t1.cust_gender = j.dict_code ");
            strSql.Append("     and j.DICT_TYPE = 'SEX' ");

            if (CustomerType != "3")
                strSql.Append(" where t1.CUST_TYPE = '" + SqlText(CustomerType) + "' ");//查询客户类型
            else
                strSql.Append(" where 1=1 ");

            if (AccountID.Length > 0)
                strSql.Append(" and acco_id like '%" + SqlText(AccountID) + "%'");//查询客户基金账号信息

            if (CertNo.Length > 0)
                strSql.Append(" and cust_certno like '%" + SqlText(CertNo) + "%'");//查询客户证件号信息

            if (CustName.Length > 0)
                strSql.Append(" and cust_name like '%" + SqlText(CustName) + "%'");//查询客户名称信息

            if (Address.Length > 0)
                strSql.Append(" and cust_address like '%" + SqlText(Address) + "%'");//查询地址信息

            // Here rownum <= EndPage includes EndPage itself: EndPage 40 keeps rn 1 to 40, one row
            // more than the list query keeps with the same number.
            if (EndPage != 0)
                strSql.Append(" and rownum <= " + EndPage);
            if (CustomerStyle.Length > 0)
            {
                if (CustomerStyle == "0")
                    strSql.Append(" and d_sign<>0   ) ta "); else strSql.Append("  and d_sign=0   ) ta ");
            }
            else
            {
                strSql.Append("    ) ta ");
            }
            strSql.Append("  where 1=1 ");

            // View conditions are applied exactly as in GetCustomerDataByCondition, and a null
            // condition list again returns null without querying.
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    View_Condition item = (View_Condition)(list[i]);
                    if (item.fields.Length > 0)
                    {
                        if (item.operater.Trim() == "like")
                        {
                            strSql.Append(" and " + item.fields + " like '%" + SqlText(item.value) + "%'");
                        }
                        else if (item.operater.Trim() == "not like")
                        {
                            strSql.Append(" and " + item.fields + " not like '%" + SqlText(item.value) + "%'");
                        }
                        else
                        {
                            strSql.Append(" and to_char(" + item.fields + ") " + item.operater + " '" + SqlText(item.value) + "' ");
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            if (StartPage != 0)
                strSql.Append(" and rn >= " + StartPage);
            strSql.Append(" )");
            System.Data.DataTable dt = orcl.GetDateTable(strSql.ToString());
            return dt;
        }
        /// <summary>
        /// 获取客户交易信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetTradeInfoByCustomerID(string CustomerID,int StartPage,int EndPage)
        {
            // Each result row pairs a confirmed trade having one of the listed business codes with
            // the original trade it references through CONF_ORIGINALSERIALNO. The NAV for each
            // side's transaction date comes from DC_FUNDDAY.
            string sqlstr = "SELECT B.代销机构,B.基金名称,B.交易类型,B.购买日期,B.购买净值,B.赎回日期,B.赎回净值,B.确认份额,B.确认金额,B.分红金额,";
            // Profit is the confirmed amount minus cost plus dividends, where cost is zero when
            // the original trade's business code is '143'. Example: confirmed amount 1100, shares
            // 1000, buy NAV 1.0 and dividends 20 give 1100 - 1000 + 20 = 120.
            sqlstr += " 确认金额 - DECODE(B.BUSI_CODE, '143', 0, 确认份额 * 购买净值) + 分红金额 盈亏金额";
            sqlstr += " FROM (select rownum rn, B1.*";
            sqlstr += " from (SELECT CH.CRM_NAME 代销机构,F.FUND_NAME 基金名称,D.DICT_NAME 交易类型,BUY.BUSI_CODE,BUY.CONF_TRANSACTIONDATE 购买日期,";
            sqlstr += " BUYNAV.FDAY_NAV 购买净值,T.CONF_TRANSACTIONDATE 赎回日期,SELLNAV.FDAY_NAV 赎回净值,T.CONF_CONFIRMSHARES 确认份额,T.CONF_CONFIRMBALANCE 确认金额,";
            // Dividends add shares times dividend per unit for each dividend row registered on or
            // after the buy date and before the redemption date. When the left join finds no
            // dividend row, the else branch makes the sum 0.
            sqlstr += " SUM(T.CONF_CONFIRMSHARES * (CASE WHEN DIV.REGISTRATIONDATE >= BUY.CONF_TRANSACTIONDATE AND DIV.REGISTRATIONDATE < T.CONF_TRANSACTIONDATE THEN DIV.DIVIDENDPERUNIT ELSE 0 END)) 分红金额";
            sqlstr += " FROM DC_TRADECONFIRM_DETAIL T LEFT JOIN DC_DIVENT_DETAIL DIV ON DIV.BUSINESSCODE = '143' AND DIV.DEFDIVIDENDMETHOD = '1'";
            sqlstr += " AND DIV.FUNDCODE = T.FUND_CODE AND DIV.TAACCOUNTID = T.ACCO_ID AND DIV.TRANSACTIONACCOUNTID = T.TRADE_ID, DC_TAACCOUNT A,";
            sqlstr += " CRM_CHANNELEXTENSIONBASE CH, DC_FUNDINFO F, DC_DICTIONARY D,";
            sqlstr += " DC_TRADECONFIRM BUY, DC_FUNDDAY BUYNAV, DC_FUNDDAY SELLNAV";
            // Only trades with return code '0000' whose distributor is at channel level '1' in
            // CRM_CHANNELEXTENSIONBASE are counted. A trade whose distributor, fund, dictionary
            // entry or either NAV row has no match drops out of the inner joins.
            sqlstr += " WHERE T.ACCO_ID = A.ACCO_ID AND A.CUST_ID = '" + SqlText(CustomerID) + "' AND T.CONF_RETURNCODE = '0000' AND T.DISTRIBUTOR_CODE = CH.CRM_AGENCYNO";
            sqlstr += " AND CH.CRM_CHANNEL_LEVEL = '1' AND T.BUSI_CODE IN ('124', '142', '135', '138')";
            sqlstr += " AND T.FUND_CODE = F.FUND_CODE AND T.BUSI_CODE = D.DICT_CODE AND D.DICT_TYPE = 'BUSINESSCODE'";
            sqlstr += " AND T.CONF_ORIGINALSERIALNO = BUY.CONF_TASERIALNO AND BUY.FUND_CODE = BUYNAV.FUND_CODE";
            sqlstr += " AND BUY.ACCO_ID = A.ACCO_ID AND BUYNAV.FDAY_TRADEDATE = BUY.CONF_TRANSACTIONDATE AND T.FUND_CODE = SELLNAV.FUND_CODE";
            sqlstr += " AND SELLNAV.FDAY_TRADEDATE = T.CONF_TRANSACTIONDATE";
            sqlstr += " GROUP BY CH.CRM_NAME,F.FUND_NAME,D.DICT_NAME,BUY.BUSI_CODE,BUY.CONF_TRANSACTIONDATE,BUYNAV.FDAY_NAV,T.CONF_TRANSACTIONDATE,";
            // Rows are ordered by buy date before numbering, so rn follows that order. Together,
            // rownum < EndPage and rn >= StartPage select rows StartPage to EndPage - 1.
            sqlstr += " SELLNAV.FDAY_NAV,T.CONF_CONFIRMSHARES,T.CONF_CONFIRMBALANCE order by buy.CONF_TRANSACTIONDATE) B1";
            sqlstr += " where rownum < " + EndPage + ") B";
            sqlstr += " where rn >= " + StartPage;
            
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            string strTable = "";
            strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
            strTable += "    <tr style=\"height:20px;\">\n";
            strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
            strTable += "        <th scope=\"col\">代销机构</th>\n";
            strTable += "        <th scope=\"col\">基金名称</th>\n";
            strTable += "        <th scope=\"col\">交易类型</th>\n";
            strTable += "        <th scope=\"col\">购买日期</th>\n";
            strTable += "        <th scope=\"col\">购买净值</th>\n";
            strTable += "        <th scope=\"col\">赎回日期</th>\n";
            strTable += "        <th scope=\"col\">赎回净值</th>\n";
            strTable += "        <th scope=\"col\">确认份额</th>\n";
            strTable += "        <th scope=\"col\">确认金额</th>\n";
            strTable += "        <th scope=\"col\">分红金额</th>\n";
            strTable += "        <th scope=\"col\">盈亏金额</th>\n";
            strTable += "    </tr>\n";
            // A null or empty result gets a placeholder row and the table is closed at once, so
            // the total query below is skipped.
            if (dt == null || dt.Rows.Count == 0)
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无交易信息]</td></tr>";
                strTable += "</table>";
                return strTable;
            }
            int boekk = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // boekk numbers the rows from 0 for the tr ids and the setTrcolor calls; the total
                // row reuses the next number.
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                strTable += "    <td>" + dr["代销机构"].ToString() + "</td>";

                strTable += "    <td>" + dr["基金名称"].ToString() + "</td>";

                strTable += "    <td>" + dr["交易类型"].ToString() + "</td>";

                strTable += "    <td>" + dr["购买日期"].ToString() + "</td>";

                strTable += "    <td>" + dr["购买净值"].ToString() + "</td>";

                strTable += "    <td>" + dr["赎回日期"].ToString() + "</td>";

                strTable += "    <td>" + dr["赎回净值"].ToString() + "</td>";

                strTable += "    <td>" + dr["确认份额"].ToString() + "</td>";

                strTable += "    <td>" + dr["确认金额"].ToString() + "</td>";

                strTable += "    <td>" + dr["分红金额"].ToString() + "</td>";

                strTable += "    <td>" + dr["盈亏金额"].ToString() + "</td>";

                strTable += "</tr>\n";
                boekk++;
            }
            // The total wraps the paged query, so it sums 盈亏金额 only over the rows on the current
            // page, not over the customer's whole history.
            sqlstr = "select sum(tt.盈亏金额) as totalAmt from ( "+sqlstr+" ) tt ";
            DataHelp.LogService.Write("**********************************" + dt.Rows.Count);
            dt = orcl.GetDateTable(sqlstr);
            // SUM over the wrapped query returns one row even when nothing matches, so this branch
            // runs whenever the query succeeds. A null sum prints as an empty cell.
            if (dt.Rows.Count > 0)
            {
                // The total row has the checkbox cell, nine empty cells, the label and the amount:
                // twelve cells, lined up with the header.
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td>合计:</td>";

                strTable += "    <td>" + dt.Rows[0]["totalAmt"].ToString() + "</td>";

                strTable += "</tr>\n";
            }
            

            strTable += "</table>\n";

            return strTable;
        }
        /// <summary>
        /// 获取客户基本信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetCustomerInfo(string CustomerID)
        {
            // Returns one customer's full record with codes replaced by display text. Type shows
            // as 个人 or 机构. Gender, education, vocation and certificate type come from
            // dc_dictionary. The minor flag shows as 否 for '0' and 是 otherwise.
            string strSql = "";
            /* 客户名称	客户类型	性别	客户生日	学历学位	职业	证件类型	
             * 证件号码	邮政编码	家庭地址	固定电话	手机号码	
             * 传真	电子邮件	开户日期	最后更改日期	简称	所在区域	年收入	家庭电话	办公电话	
             * 法人证件类型	法人证件号码	法人名称	是否未成年人	未成年人ID	沪市证券账户	深市证券账户	
             * 投资爱好	投资目的	短证件号	客户VIP等级	备注	证件是否有效	客戶經理	经办人证件类型	经办人姓名	
             * 经办人证件类型	经办人姓名	第三方证件类型	第三方证件号	第三方证件类型	第三方姓名*/
            strSql += " select a.CUST_ID,a.CUST_NAME,case a.CUST_TYPE when '1' then '个人' else '机构' end as CUST_TYPE, f.DICT_NAME as CUST_GENDER, ";
            // An eight-character birthday becomes YYYY年MM月DD日; other values are returned
            // unchanged.
            strSql += " case when length(rtrim(a.CUST_BIRTHDAY)) = 8 then (substr(a.CUST_BIRTHDAY, 0, 4) || '年' || substr(a.CUST_BIRTHDAY, 5, 2) || '月' || substr(a.CUST_BIRTHDAY, 7, 2) || '日') else cust_birthday ";
            strSql += "end as CUST_BIRTHDAY,e.DICT_NAME as CUST_EDUCATION, d.DICT_NAME as CUST_VOCATION, c.DICT_NAME as CUST_CERTTYPE,a.CUST_CERTNO, a.CUST_ZIPCODE, a.CUST_ADDRESS, a.CUST_PHONE, ";
            strSql += "a.CUST_MOBILEPHONE, a.CUST_FAXNO,a.CUST_EMAIL, a.CUST_OPENDATE, a.CUST_LASTMODIFY, a.CUST_SHORTNAME, a.CUST_REGIONCODE, a.CUST_ANNUALINCOME, a.CUST_HOMEPHONE,a.CUST_OFFICEPHONE, ";
            strSql += "a.CUST_INSTREPRIDTYPE, a.CUST_INSTREPRIDCODE,a.CUST_INSTREPRNAME,case a.CUST_MINORFLAG when '0' then '否' else  '是' end as CUST_MINORFLAG, a.CUST_MINORID, a.CUST_SHSECURITIESACCOUNT, ";
            strSql += "a.CUST_SZSECURITIESACCOUNT, a.CUST_INVESTHOBBY, a.CUST_INVESTDEST, a.CUST_SHORTCERTNO, a.CUST_VIPLEVEL, a.CUST_MEMO, a.CUST_CERTFLAG,  a.CUST_TRANSACTOR1IDCODE, ";
            strSql += "a.CUST_TRANSACTOR1IDTYPE, a.CUST_TRANSACTOR1NAME, a.CUST_TRANSACTOR2IDCODE, a.CUST_TRANSACTOR2IDTYPE, a.CUST_TRANSACTOR2NAME, a.CUST_TRANSACTOR3IDCODE, a.CUST_TRANSACTOR3IDTYPE, a.CUST_TRANSACTOR3NAME ";
            // The customer table is qualified with the hsdc schema but the dictionary is not, so
            // Oracle resolves dc_dictionary in the connecting user's default schema.
            strSql += "from hsdc.dc_customerinfo a ";
            // Certificate type here always uses DICT_TYPE 'PIDTP', including for cust_type '0',
            // whereas the list queries choose the dictionary type by cust_type. The left joins
            // keep the customer row when a lookup has no match.
            strSql += "left join   dc_dictionary  c on c.dict_code = a.CUST_CERTTYPE  and c.DICT_TYPE='PIDTP' ";
            strSql += "left join   dc_dictionary  d on a.CUST_VOCATION = d.dict_code and d.DICT_TYPE='VOCATIONCODE' ";
            strSql += "left join   dc_dictionary  e on a.CUST_EDUCATION = e.dict_code and e.DICT_TYPE='EDUCATIONLEVEL' ";
            strSql += "left join   dc_dictionary  f on a.cust_gender = f.dict_code and f.DICT_TYPE='SEX' ";
            strSql += " where a.cust_id = '" + SqlText(CustomerID) + "'";
            // MoveCallOnList reads CUST_NAME from row 0 of this table.
            System.Data.DataTable dt = orcl.GetDateTable(strSql);

             return dt;
        }
        /// <summary>
        /// 获取用户基金账号
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerAccoID(string CustomerID)
        {
            // Lists each distinct trade account and fund account of the customer together with the
            // manager name. The left join to zx_custmanager keeps accounts whose manager code has
            // no match, with a null name.
            string sqlstr = "select distinct t.trade_id,z.custmanagername, t.acco_id from hsdc.dc_tradeaccount t\nleft join hsdc.zx_custmanager z on t.cust_managercode = z.custmanagerid\nwhere t.cust_id='" + SqlText(CustomerID) + "'";
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            return dt;
        }

        /// <summary>
        /// 查询客户信息
        /// </summary>
        /// <param name="AccountID"></param>
        /// <param name="CertNo"></param>
        /// <param name="CustName"></param>
        /// <param name="Address"></param>
        /// <param name="CustType"></param>
        /// <returns></returns>
        public System.Data.DataTable GetCustomerInfoByCondition(string AccountID, string CertNo, string CustName, string Address,EnumHelp.CustType CustType)
        {
            // The inner join with dc_taaccount returns one row per fund account. A customer with
            // two accounts appears twice, and a customer without accounts does not appear at all.
            string sqlstr = "select t.*,d.acco_id from dc_customerinfo t,dc_taaccount d where t.cust_id = d.cust_id ";
            // CustType 机构 filters on cust_type '0' and 个人 on '1'; any other enum value adds no
            // type filter.
            if (EnumHelp.CustType.机构 == CustType)//查询机构客户
                sqlstr += " and t.cust_type = '0' ";
            if (EnumHelp.CustType.个人 == CustType)//查询个人客户
                sqlstr += " and t.cust_type = '1' ";
            if (AccountID.Length > 0)
                sqlstr += " and d.acco_id like '%" + SqlText(AccountID) + "%'";//查询客户基金账号信息
            if (CertNo.Length > 0)
                sqlstr += " and t.cust_certno like '%" + SqlText(CertNo) + "%'";//查询客户证件号信息
            if (CustName.Length > 0)
                sqlstr += " and t.cust_name like '%" + SqlText(CustName) + "%'";//查询客户名称信息
            if (Address.Length > 0)
                sqlstr += " and t.cust_address like '%" + SqlText(Address) + "%'";//查询地址信息
            sqlstr = sqlstr + " order by t.cust_name asc";
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            return dt;
            
        }
        /// <summary>
        /// 查询潜在客户
        /// </summary>
        /// <param name="custmana"></param>
        /// <param name="CertNo"></param>
        /// <param name="CustName"></param>
        /// <param name="Address"></param>
        /// <returns></returns>
        public System.Data.DataTable GetPotentialInfoByCondition(string custmana, string CertNo, string CustName,string Address)
        {
            // Searches crm_latent_orgcustomer through dh. Each non-empty argument adds a like
            // filter with wildcards on both sides, and results are sorted by CRM_name.
            string sqlstr = "select * from crm_latent_orgcustomer where 1=1 ";
            if (custmana.Length > 0)
            {
                sqlstr += " and crm_customermanagername like '%" + SqlText(custmana) + "%'";//查询客户经理信息
            }
            if (CertNo.Length > 0)
            {
                sqlstr += " and crm_cust_certno like '%" + SqlText(CertNo) + "%'";//查询客户证件号信息
            }
            if (CustName.Length > 0)
            {
                sqlstr += " and crm_name like '%" + SqlText(CustName) + "%'";//查询客户名称信息 
            }
            if (Address.Length > 0)
            {
                sqlstr += " and crm_address like '%" + SqlText(Address) + "%'";//查询地址信息 
            }
            sqlstr = sqlstr + " order by CRM_name asc";
            System.Data.DataTable dt = dh.GetDataTableBySQL(sqlstr);
            return dt;
        }

        /// <summary>
        /// 获取客户持仓信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetpositionByCondition(string CustomerID)
        {
            // The position value per fund and account is the summed available volume times that
            // fund's NAV on the date that etl.pkg_common.FUNC_GET_LASTWORKDAY returns for today:
            // 1000 shares at NAV 1.25 give 1250. A fund with no NAV row for that date drops out of
            // the join.
            string sqlstr = "select f.fund_name, s.acco_id, sum(s.share_availablevol) as shares,sum(s.share_availablevol)*d.fday_nav  as sumamt";
            sqlstr = sqlstr + " from dc_staticshares s, dc_tradeaccount t, dc_fundinfo f ,dc_fundday d";
            sqlstr = sqlstr + " where s.trade_id = t.trade_id ";
            sqlstr = sqlstr + " and s.acco_id = t.acco_id and t.TRADE_ACCOUNTSTATUS = 'N' ";
            sqlstr = sqlstr + " and s.fund_code = f.fund_code ";
            sqlstr = sqlstr + " and s.fund_code = d.fund_code";
            sqlstr = sqlstr + " and d.fday_tradedate = etl.pkg_common.FUNC_GET_LASTWORKDAY(to_char(sysdate,'yyyymmdd'))";
            sqlstr = sqlstr + " and t.cust_id = '" + SqlText(CustomerID) + "' ";
            // Grouping by fund code, account, name and NAV gives one row per fund and account. The
            // NAV is constant within a group, so the summed volume times NAV equals the sum of
            // each row's value.
            sqlstr = sqlstr + " group by s.fund_code, s.acco_id, f.fund_name,d.fday_nav";
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            string strTable = "";
            strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
            strTable += "    <tr style=\"height:20px;\">\n";
            strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
            strTable += "        <th scope=\"col\">基金账号</th>\n";
            strTable += "        <th scope=\"col\">基金产品</th>\n";
            strTable += "        <th scope=\"col\">保有量</th>\n";
            strTable += "        <th scope=\"col\">持仓金额</th>\n";
            strTable += "    </tr>\n";
            // Only a null table gets the placeholder. An empty table renders the header, no data
            // rows and a total row with a blank amount, because SUM over no rows is null.
            if (dt == null)
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无交易信息]</td></tr>";
                strTable += "</table>";
                return strTable;
            }
            int boekk = 0;
            foreach (DataRow dr in dt.Rows)
            {
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                // Cells follow the header order: account, fund name, volume, amount.
                strTable += "    <td>" + dr["acco_id"].ToString() + "</td>";

                strTable += "    <td>" + dr["fund_name"].ToString() + "</td>";

                strTable += "    <td>" + dr["shares"].ToString() + "</td>";

                strTable += "    <td>" + dr["sumamt"].ToString() + "</td>";

                strTable += "</tr>\n";
                boekk++;
            }
            // This query is not paged, so unlike the trade and profit reports the total covers
            // every position row shown.
            sqlstr = "select sum(tt.sumamt) as totalAmt from ( " + sqlstr + " ) tt ";
            dt = orcl.GetDateTable(sqlstr);
            if (dt.Rows.Count > 0)
            {
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                strTable += "    <td></td>";

                strTable += "    <td></td>";

                strTable += "    <td>合计:</td>";

                strTable += "    <td>" + dt.Rows[0]["totalAmt"].ToString() + "</td>";

                strTable += "</tr>\n";
            }
           

            strTable += "</table>\n";
            return strTable;
        }
        /// <summary>
        /// 根据客户ID获取其拜访历史
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetHistory_Service(string CustomerID)
        {
            /* 拜访摘要		拜访时间		拜访方式		费用金额	地址*/
            string sqlstr = "select 'org' as flag, crm_org_serviceid as id, o.crm_name,o.crm_address,s.value as 'serviceways',o.crm_cost,case when len(convert(varchar(10),o.crm_serviceDate,112)) = 8 then substring(convert(varchar(10),o.crm_serviceDate,112),0,5) + '年' + substring(convert(varchar(10),o.crm_serviceDate,112),5,2) + '月' + substring(convert(varchar(10),o.crm_serviceDate,112),7,2) + '日' else convert(varchar(10),o.crm_serviceDate,112) end as 'servicedate' ";
            // Combines visits to organisations from crm_org_service with visits from
            // crm_lantentservice. Each row carries flag 'org' or 'lan' plus its own id, so
            // viewedit can open the right record. Date style 112 yields YYYYMMDD, and substring
            // from 0 for 5 returns its first four characters, so an eight-character result becomes
            // YYYY年MM月DD日.
            sqlstr += " from crm_org_service o ";
            // The visit method text comes from StringMap, matched by attribute value, object type
            // code and attribute name. The left join keeps visits without a matching entry, with a
            // null method.
            sqlstr += " left join StringMap s on o.crm_serviceways = s.attributevalue and s.objecttypecode = '10130' and s.attributename = 'crm_serviceways' ";
            sqlstr += " where  o.crm_org_id = '" + SqlText(CustomerID) + "' ";
            // Both halves of the union list only rows whose deletionstatecode is '0'.
            sqlstr += "   and deletionstatecode = '0'";
            // UNION rather than UNION ALL, so identical rows are merged; the flag column keeps
            // rows from the two sources distinct. No order by is applied to the combined result.
            sqlstr += " union ";
            sqlstr += " select 'lan' as flag ,crm_lantentserviceid as id, l.crm_name,l.crm_address,s.value as 'serviceways',l.crm_cost, ";
            sqlstr += " case when len(convert(varchar(10),l.crm_crm_serviceDate,112)) = 8  ";
            sqlstr += " then substring(convert(varchar(10),l.crm_crm_serviceDate,112),0,5) + '年' + substring(convert(varchar(10),l.crm_crm_serviceDate,112),5,2) + '月' + substring(convert(varchar(10),l.crm_crm_serviceDate,112),7,2) + '日'  ";
            sqlstr += " else convert(varchar(10),l.crm_crm_serviceDate,112) end as 'servicedate' ";
            sqlstr += " from crm_lantentservice l left join StringMap s ";
            sqlstr += " on l.crm_crm_serviceways = s.attributevalue and s.objecttypecode = '10145' ";
            sqlstr += " and s.attributename = 'crm_crm_serviceways' ";
            sqlstr += " where l.crm_org_id = '" + SqlText(CustomerID) + "' ";
            sqlstr += "   and deletionstatecode = '0'";
            DataTable dt = dh.GetDataTableBySQL(sqlstr);
            string strTable = "";
            strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
            strTable += "    <tr style=\"height:20px;\">\n";
            strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
            strTable += "        <th scope=\"col\">拜访摘要</th>\n";
            strTable += "        <th scope=\"col\">拜访时间</th>\n";
            strTable += "        <th scope=\"col\">拜访方式</th>\n";
            strTable += "        <th scope=\"col\">费用金额</th>\n";
            strTable += "        <th scope=\"col\">地址</th>\n";
            strTable += "    </tr>\n";
            // A null table and an empty one both produce the placeholder row.
            if (dt != null)
            {
                if (dt.Rows.Count == 0)
                {
                    strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无拜访历史信息]</td></tr>";
                    strTable += "</table>";
                    return strTable;
                }
            }
            else
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无拜访历史信息]</td></tr>";
                strTable += "</table>";
                return strTable;
            }
            int boekk = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Double-clicking a row calls viewedit with the row's id and flag, the two columns
                // added to each half of the union.
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\" ondblclick=\"viewedit('"+dr["id"].ToString()+"','"+dr["flag"].ToString()+"');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                strTable += "    <td>" + dr["crm_name"].ToString() + "</td>";
                
                strTable += "    <td>" + dr["servicedate"].ToString() + "</td>";

                strTable += "    <td>" + dr["serviceways"].ToString() + "</td>";

                strTable += "    <td>" + dr["crm_cost"].ToString() + "</td>";

                strTable += "    <td>" + dr["crm_address"].ToString() + "</td>";

                strTable += "</tr>\n";
                boekk++;
            }
            strTable += "</table>\n";
            return strTable;
        }
        /// <summary>
        /// 获取客户盈亏汇总
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetProfit_total(string CustomerID,int StartPage,int EndPage)
        {
            /*历史盈亏	浮动盈亏	盈亏汇总*/
            string sqlstr = "SELECT nvl(D.历史盈亏,0) 历史盈亏, nvl(E.浮动盈亏,0) 浮动盈亏 , nvl(D.历史盈亏,0) + nvl(E.浮动盈亏,0) 盈亏汇总";
            // D sums the profit of every confirmed trade matched to its original trade, using the
            // formula of GetTradeInfoByCustomerID without paging. E sums floating profit on
            // current holdings as in GetProfit_Loss. Both are single-row aggregates joined without
            // a condition, so the outer select returns one row, and nvl turns a null sum into 0:
            // 120 and -30 give 90.
            sqlstr += " FROM (SELECT SUM(盈亏金额) 历史盈亏";
            sqlstr += " FROM (SELECT B.代销机构,B.基金名称,B.交易类型,B.购买日期,B.购买净值,B.赎回日期,B.赎回净值,B.确认份额,B.确认金额,B.分红金额,";
            sqlstr += " 确认金额 -DECODE(B.BUSI_CODE, '143', 0, 确认份额 * 购买净值) + 分红金额 盈亏金额";
            sqlstr += " FROM (SELECT CH.CRM_NAME 代销机构,F.FUND_NAME 基金名称,D.DICT_NAME 交易类型,BUY.BUSI_CODE,BUY.CONF_TRANSACTIONDATE 购买日期,";
            sqlstr += " BUYNAV.FDAY_NAV 购买净值,T.CONF_TRANSACTIONDATE 赎回日期,SELLNAV.FDAY_NAV 赎回净值,T.CONF_CONFIRMSHARES 确认份额,T.CONF_CONFIRMBALANCE 确认金额,";
            sqlstr += " SUM(T.CONF_CONFIRMSHARES * (CASE WHEN DIV.REGISTRATIONDATE >= BUY.CONF_TRANSACTIONDATE AND DIV.REGISTRATIONDATE < T.CONF_TRANSACTIONDATE THEN DIV.DIVIDENDPERUNIT ELSE 0 END)) 分红金额";
            sqlstr += " FROM DC_TRADECONFIRM_DETAIL T LEFT JOIN DC_DIVENT_DETAIL DIV ON DIV.BUSINESSCODE = '143' AND DIV.DEFDIVIDENDMETHOD = '1'";
            sqlstr += " AND DIV.FUNDCODE = T.FUND_CODE AND DIV.TAACCOUNTID = T.ACCO_ID AND DIV.TRANSACTIONACCOUNTID = T.TRADE_ID, DC_TAACCOUNT A, CRM_CHANNELEXTENSIONBASE CH,";
            sqlstr += " DC_FUNDINFO F, DC_DICTIONARY D, DC_TRADECONFIRM BUY, DC_FUNDDAY BUYNAV, DC_FUNDDAY SELLNAV ";
            sqlstr += " WHERE T.ACCO_ID = A.ACCO_ID AND A.CUST_ID = '" + SqlText(CustomerID) + "' AND T.CONF_RETURNCODE = '0000' AND T.DISTRIBUTOR_CODE = CH.CRM_AGENCYNO AND CH.CRM_CHANNEL_LEVEL = '1'";
            sqlstr += " AND T.BUSI_CODE IN ('124', '142', '135', '138') AND T.FUND_CODE = F.FUND_CODE AND T.BUSI_CODE = D.DICT_CODE AND D.DICT_TYPE = 'BUSINESSCODE'";
            sqlstr += " AND T.CONF_ORIGINALSERIALNO = BUY.CONF_TASERIALNO AND BUY.FUND_CODE = BUYNAV.FUND_CODE AND BUY.ACCO_ID = A.ACCO_ID AND BUYNAV.FDAY_TRADEDATE = BUY.CONF_TRANSACTIONDATE";
            sqlstr += " AND T.FUND_CODE = SELLNAV.FUND_CODE AND SELLNAV.FDAY_TRADEDATE = T.CONF_TRANSACTIONDATE ";
            sqlstr += " GROUP BY CH.CRM_NAME,F.FUND_NAME,D.DICT_NAME,BUY.BUSI_CODE,BUY.CONF_TRANSACTIONDATE,BUYNAV.FDAY_NAV,T.CONF_TRANSACTIONDATE,SELLNAV.FDAY_NAV,";
            sqlstr += " T.CONF_CONFIRMSHARES,T.CONF_CONFIRMBALANCE) B) C) D,";
            // Floating profit per holding is the holding value at the latest NAV minus shares
            // times buy NAV, plus dividends registered from the share date up to the last work
            // day. The cost term is zero for business code '143'.
            sqlstr += " (SELECT SUM(盈亏金额) 浮动盈亏 FROM (SELECT B.代销机构,B.基金名称,B.交易类型,B.交易日期,B.购买净值,B.当前日期,B.持有份额,B.持仓金额,B.分红金额,";
            sqlstr += " B.持仓金额 -DECODE(B.BUSI_CODE, '143', 0, B.持有份额 * B.购买净值) +B.分红金额 盈亏金额";
            sqlstr += " FROM (SELECT CH.CRM_NAME 代销机构,F.FUND_NAME 基金名称,D.DICT_NAME 交易类型,S.BUSI_CODE,ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE) 交易日期,";
            sqlstr += " BUYNAV.FDAY_NAV 购买净值,ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd')) 当前日期,";
            sqlstr += " S.SHAREHIS_AVAILABLEVOL 持有份额,S.SHAREHIS_AVAILABLEVOL * NEWNAV.FDAY_NAV 持仓金额,";
            sqlstr += " SUM(S.SHAREHIS_AVAILABLEVOL * (CASE WHEN DIV.REGISTRATIONDATE >= S.SHAREHIS_CDATE AND DIV.REGISTRATIONDATE < ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd')) THEN DIV.DIVIDENDPERUNIT ELSE 0 END)) 分红金额";
            sqlstr += " FROM DC_SHAREHISTORY S LEFT JOIN DC_DIVENT_DETAIL DIV ON DIV.BUSINESSCODE = '143' AND DIV.DEFDIVIDENDMETHOD = '1'";
            sqlstr += " AND DIV.FUNDCODE = S.FUND_CODE AND DIV.TAACCOUNTID = S.ACCO_ID AND DIV.TRANSACTIONACCOUNTID = S.TRADE_ID, DC_TAACCOUNT A, CRM_CHANNELEXTENSIONBASE CH,";
            sqlstr += " DC_FUNDINFO F, DC_DICTIONARY D, DC_FUNDDAY BUYNAV, DC_FUNDDAY NEWNAV";
            sqlstr += " WHERE A.ACCO_ID = S.ACCO_ID AND A.CUST_ID = '" + SqlText(CustomerID) + "' AND S.SHAREHIS_AVAILABLEVOL > 0 AND CH.CRM_AGENCYNO = S.DISTRIBUTOR_CODE";
            sqlstr += " AND CH.CRM_CHANNEL_LEVEL = '1' AND F.FUND_CODE = S.FUND_CODE AND D.DICT_TYPE = 'BUSINESSCODE' AND D.DICT_CODE = S.BUSI_CODE";
            sqlstr += " AND BUYNAV.FUND_CODE = S.FUND_CODE AND BUYNAV.FDAY_TRADEDATE = ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE)";
            sqlstr += " AND NEWNAV.FUND_CODE = S.FUND_CODE AND NEWNAV.FDAY_TRADEDATE = ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE, 'yyyymmdd'))";
            sqlstr += " GROUP BY CH.CRM_NAME, F.FUND_NAME, D.DICT_NAME, S.BUSI_CODE, ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE), BUYNAV.FDAY_NAV,";
            sqlstr += " ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE, 'yyyymmdd')), S.SHAREHIS_AVAILABLEVOL,";
            sqlstr += " S.SHAREHIS_AVAILABLEVOL * NEWNAV.FDAY_NAV) B) C) E";
            System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
            string strTable = "";
            strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
            strTable += "    <tr style=\"height:20px;\">\n";
            strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
            strTable += "        <th scope=\"col\">历史盈亏</th>\n";
            strTable += "        <th scope=\"col\">浮动盈亏</th>\n";
            strTable += "        <th scope=\"col\">盈亏汇总</th>\n";
            strTable += "    </tr>\n";
            // Because the outer query yields one row, the placeholder appears only if GetDateTable
            // returns null or no rows.
            if (dt == null || dt.Rows.Count == 0)
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无交易信息]</td></tr>";
                strTable += "</table>";
                return strTable;
            }
            int boekk = 0;
            foreach (DataRow dr in dt.Rows)
            {
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";
                strTable += "    <td>" + dr["历史盈亏"].ToString() + "</td>";

                strTable += "    <td>" + dr["浮动盈亏"].ToString() + "</td>";

                strTable += "    <td>" + dr["盈亏汇总"].ToString() + "</td>";

                strTable += "</tr>\n";
                boekk++;
            }
            strTable += "</table>\n";
            return strTable;

        }
        /// <summary>
        /// 获取客户盈亏信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetProfit_Loss(string CustomerID,int StartPage,int EndPage)
        {
            /*代销机构	基金名称
             * 交易类型	交易日期
             * 购买净值	当前日期
             * 持有份额	持仓金额	
             * 分红金额	盈亏金额*/
            string sqlstr = "SELECT B.代销机构,B.基金名称,B.交易类型,B.交易日期,B.购买净值,B.当前日期,B.持有份额,B.持仓金额,B.分红金额,";
            // Floating profit for one holding is 持仓金额 minus cost plus dividends, with cost zero
            // for business code '143'. Example: 800 shares now worth 1000 at the latest NAV,
            // bought at NAV 1.1 and with 15 in dividends, give 1000 - 880 + 15 = 135.
            sqlstr += " B.持仓金额 - DECODE(B.BUSI_CODE, '143', 0, B.持有份额 * B.购买净值) + B.分红金额 盈亏金额";
            // Holdings come from DC_SHAREHISTORY rows with positive available volume. Both the buy
            // date and today pass through ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY, and NAV rows must
            // exist for both dates or the holding drops out.
            sqlstr += " FROM ( select rownum rn, B1.* from (SELECT CH.CRM_NAME 代销机构,F.FUND_NAME 基金名称,D.DICT_NAME 交易类型,S.BUSI_CODE,ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE) 交易日期,";
            sqlstr += " BUYNAV.FDAY_NAV 购买净值,ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd')) 当前日期,";
            sqlstr += " S.SHAREHIS_AVAILABLEVOL 持有份额,S.SHAREHIS_AVAILABLEVOL * NEWNAV.FDAY_NAV 持仓金额,";
            // Dividends count records registered on or after the share date and before the current
            // work day, multiplied by the held volume. A left join with no match sums to 0.
            sqlstr += " SUM(S.SHAREHIS_AVAILABLEVOL * (CASE WHEN DIV.REGISTRATIONDATE >= S.SHAREHIS_CDATE AND DIV.REGISTRATIONDATE < ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd')) THEN DIV.DIVIDENDPERUNIT ELSE 0 END)) 分红金额";
            sqlstr += " FROM DC_SHAREHISTORY S LEFT JOIN DC_DIVENT_DETAIL DIV ON DIV.BUSINESSCODE = '143' AND DIV.DEFDIVIDENDMETHOD = '1'";
            sqlstr += " AND DIV.FUNDCODE = S.FUND_CODE AND DIV.TAACCOUNTID = S.ACCO_ID AND DIV.TRANSACTIONACCOUNTID = S.TRADE_ID, DC_TAACCOUNT A,";
            sqlstr += " CRM_CHANNELEXTENSIONBASE CH, DC_FUNDINFO F, DC_DICTIONARY D, DC_FUNDDAY BUYNAV, DC_FUNDDAY NEWNAV ";
            sqlstr += " WHERE A.ACCO_ID = S.ACCO_ID AND A.CUST_ID = '" + SqlText(CustomerID) + "' AND S.SHAREHIS_AVAILABLEVOL > 0 AND CH.CRM_AGENCYNO = S.DISTRIBUTOR_CODE";
            sqlstr += " AND CH.CRM_CHANNEL_LEVEL = '1' AND F.FUND_CODE = S.FUND_CODE AND D.DICT_TYPE = 'BUSINESSCODE' AND D.DICT_CODE = S.BUSI_CODE AND BUYNAV.FUND_CODE = S.FUND_CODE";
            sqlstr += " AND BUYNAV.FDAY_TRADEDATE = ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE) AND NEWNAV.FUND_CODE = S.FUND_CODE";
            sqlstr += " AND NEWNAV.FDAY_TRADEDATE = ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd'))";
            sqlstr += " GROUP BY CH.CRM_NAME, F.FUND_NAME, D.DICT_NAME,S.BUSI_CODE,ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(S.SHAREHIS_CDATE),BUYNAV.FDAY_NAV,";
            // Rows are ordered by 交易日期 before numbering, and the outer filters keep rn from
            // StartPage to EndPage - 1.
            sqlstr += " ETL.PKG_COMMON.FUNC_GET_LASTWORKDAY(TO_CHAR(SYSDATE,'yyyymmdd')),S.SHAREHIS_AVAILABLEVOL,S.SHAREHIS_AVAILABLEVOL * NEWNAV.FDAY_NAV order by 交易日期 )B1";
            sqlstr += " where rownum < " + EndPage + ") B ";
            sqlstr += " where rn >= " + StartPage;
                
             System.Data.DataTable dt = orcl.GetDateTable(sqlstr);
             DataHelp.LogService.Write("11111111111" + dt.Rows.Count);
             string strTable = "";
             strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
             strTable += "    <tr style=\"height:20px;\">\n";
             strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
             strTable += "        <th scope=\"col\" >代销机构</th>\n";
             strTable += "        <th scope=\"col\" >基金名称</th>\n";
             strTable += "        <th scope=\"col\" >交易类型</th>\n";
             strTable += "        <th scope=\"col\" >交易日期</th>\n";
             strTable += "        <th scope=\"col\" >购买净值</th>\n";
             strTable += "        <th scope=\"col\" >当前日期</th>\n";
             strTable += "        <th scope=\"col\" >持有份额</th>\n";
             strTable += "        <th scope=\"col\" >持仓金额</th>\n";
             strTable += "        <th scope=\"col\" >分红金额</th>\n";
             strTable += "        <th scope=\"col\" >盈亏金额</th>\n";
             strTable += "    </tr>\n";
             // The placeholder spans twelve columns here, matching the header.
             if (dt == null || dt.Rows.Count == 0)
             {
                 strTable += "<tr><td colspan=\"12\" style=\"height:100px; text-align:center\">[无交易信息]</td></tr>";
                 strTable += "</table>";
                 return strTable;
             }
             int boekk = 0;
             foreach (DataRow dr in dt.Rows)
             {
                 strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                 strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                 strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                 strTable += "    </td>\n";

                 strTable += "    <td>" + dr["代销机构"].ToString() + "</td>";

                 strTable += "    <td>" + dr["基金名称"].ToString() + "</td>";

                 strTable += "    <td>" + dr["交易类型"].ToString() + "</td>";

                 strTable += "    <td>" + dr["交易日期"].ToString() + "</td>";

                 strTable += "    <td>" + dr["购买净值"].ToString() + "</td>";

                 strTable += "    <td>" + dr["当前日期"].ToString() + "</td>";

                 strTable += "    <td>" + dr["持有份额"].ToString() + "</td>";

                 strTable += "    <td>" + dr["持仓金额"].ToString() + "</td>";

                 strTable += "    <td>" + dr["分红金额"].ToString() + "</td>";

                 strTable += "    <td>" + dr["盈亏金额"].ToString() + "</td>";

                 strTable += "</tr>\n";
                 boekk++;
             }
             // As in GetTradeInfoByCustomerID, the total wraps the paged query and covers only the
             // current page.
             sqlstr = "select sum(tt.盈亏金额) as totalAmt from ( " + sqlstr + " ) tt ";
             dt = orcl.GetDateTable(sqlstr);
             if (dt.Rows.Count > 0)
             {
                 strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                 strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                 strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                 strTable += "    </td>\n";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td></td>";

                 strTable += "    <td>合计:</td>";

                 strTable += "    <td>" + dt.Rows[0]["totalAmt"].ToString() + "</td>";

                 strTable += "</tr>\n";
             }
            strTable += "</table>\n";
             return strTable;
        }
        #endregion
        /// <summary>
        /// 转移机构客户中的联系人和服务记录
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool MoveCallOnList(string Guid, string ID)
        {
            // Attaches a prospect's contacts and visits to an existing customer. Each linkman row
            // of prospect Guid is inserted into Company_Contact under custid ID, and then each
            // visit row is repointed to ID. The method returns true whatever the individual
            // statements report.
            string strSql = "select * from crm_latent_linkmanExtensionBase where crm_belong_to = '" + SqlText(Guid) + "'";
            /*潜在转正机构客户
             * 1.相应的机构联系人
             * 2.对应的机构服务人的姓名 */
            DataTable dt = dh.GetDataTableBySQL(strSql);

            // The current user's id is stored as createuser on every inserted contact.
            string owinguser = AreSoft.CrmSdk.UserHelper.getCurrentUserID();
            string sex = "";
            string Manager = "";
            string MemType = "";
            if (!System.DBNull.Value.Equals(dt))
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        #region 转移潜在联系人到机构客户的联系人中
                        // Sex code "2" is stored as "0"; every other code is copied as it is.
                        sex = dr["crm_sex"].ToString() == "2" ? "0" : dr["crm_sex"].ToString();
                        try
                        {
                           // The contact level is the linkman level minus one, so "3" becomes "2".
                           // A blank or non-numeric level makes Convert.ToInt32 throw, and the
                           // level is stored as an empty string.
                           Manager = (Convert.ToInt32(dr["crm_linkmanlevel"].ToString())-1).ToString();
                        }
                        catch
                        {
                            Manager = "";
                        }
                        // Linkman type "2" maps to "0", "3" maps to "2", and every other value,
                        // including empty, maps to "1".
                        MemType = dr["crm_linkmantype"].ToString() == "2" ? "0" : dr["crm_linkmantype"].ToString() == "3" ? "2" : "1";
                        strSql = "insert into Company_Contact(id,custid,createdate,createuser,contactname,sex,contactcompany,role,companytype,";
                        strSql += "contactlevel,contacttype,mobile,workphone,familyphone,fax,birthday,email,address,hobby,memo)";
                        // The database evaluates newid() and getdate() per insert, giving each
                        // contact a new key and a createdate in style 120 text, YYYY-MM-DD
                        // hh:mi:ss.
                        strSql += " values(newid(),'" + SqlText(ID) + "',convert(varchar(20),getdate(),120),'" + SqlText(owinguser) + "','" + SqlText(dr["crm_name"].ToString()) +
                            "'," + "'" + SqlText(sex) + "','" + SqlText(dr["crm_linkman_company"].ToString()) + "','" + SqlText(dr["crm_rule"].ToString()) + "'," +
                            "'" + SqlText(dr["crm_companytype"].ToString()) + "','" + SqlText(Manager) + "','" + SqlText(MemType) + "'";
                        strSql += ",'" + SqlText(dr["crm_mobile"].ToString()) + "','" + SqlText(dr["crm_workphone"].ToString()) + "','" + SqlText(dr["crm_familyphone"].ToString()) + "'";
                        strSql += ",'" + SqlText(dr["crm_fax"].ToString()) + "','" + SqlText(dr["crm_birthday"].ToString()) + "','" + SqlText(dr["crm_email"].ToString()) + "',";
                        strSql += "'" + SqlText(dr["crm_contactaddress"].ToString()) + "','" + SqlText(dr["crm_hobby"].ToString()) + "','" + SqlText(dr["crm_memo"].ToString()) + "')";
                        dh.ExecuteSql(strSql);
                        #endregion
                    }
                }
            }
            #region 转移潜在机构客户的服务人到服务记录中
            // Visits are looked up by crm_service_org rather than crm_belong_to, and each matching
            // visit is updated in place rather than copied.
            strSql = "select * from crm_lantentserviceExtensionBase where crm_service_org = '" + SqlText(Guid) + "'";
            string Custname ="";
            try
            {
                // The customer name comes from GetCustomerInfo through orcl. If ID matches no
                // customer, Rows[0] throws and the target name is stored as empty.
                Custname = GetCustomerInfo(ID).Rows[0]["CUST_NAME"].ToString();
            }
            catch
            {
                Custname = "";
            }
            dt = dh.GetDataTableBySQL(strSql);
            if (!System.DBNull.Value.Equals(dt))
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each visit gets the customer name as crm_servicetarget and ID as
                        // crm_org_id. GetHistory_Service filters crm_lantentservice on a column of
                        // the same name.
                        strSql = "update crm_lantentserviceExtensionBase set crm_servicetarget = '" + SqlText(Custname) + "',crm_org_id = '" + SqlText(ID) + "'";
                        strSql += " where crm_lantentserviceid = '" + SqlText(dr["crm_lantentserviceid"].ToString()) + "'";
                        dh.ExecuteSql(strSql);
                    }
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 转换潜在客户为普通客户
        /// </summary>
        /// <param name="Guid"></param>
        public string ChangeCallOnList(string Guid)
        {
            #region 执行转换只能转换一次的数据
            // Ensures a prospect is converted only once. An undeleted crm_customerunion row whose
            // crm_org_source is Guid means a conversion already happened, and the method returns a
            // message without writing anything.
            string sql = "select * from crm_customerunion where crm_org_source ='" + SqlText(Guid) + "' and deletionstatecode =0";
            DataTable dr = dh.GetDataTableBySQL(sql);
            if (!System.DBNull.Value.Equals(dr))
            {
                if (dr.Rows.Count >= 1)
                    return "该机构信息已经发生过转换";
            }
            else
                return "机构客户信息转换失败！";
            #endregion
            #region 转换潜在客户中的机构信息  注意不能仅仅进行转移
            // Reads the prospect organisation row. The new customer id is generated once just
            // below and reused as the link of every contact and visit copied later in this method.
            sql = "select * from crm_latent_orgcustomer where crm_latent_orgcustomerid  ='" + SqlText(Guid) + "'";
            DataTable dt = dh.GetDataTableBySQL(sql);
            // The current user and business unit fill createdby, owninguser and owningbusinessunit
            // of every base row this method writes.
            string owinguser = AreSoft.CrmSdk.UserHelper.getCurrentUserID();
            string owning = AreSoft.CrmSdk.UserHelper.getCurrentUserBusinessUnit();
            string new_customerunionid = System.Guid.NewGuid().ToString();
            if (!System.DBNull.Value.Equals(dt))
            {
                if (dt.Rows.Count >= 1)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        #region 插入base表信息
                        // Each record is written as a base row carrying ownership, state 0 and
                        // deletion state 0, followed by an extension row with the same id that
                        // carries the data. Both inserts must therefore use new_customerunionid.
                        sql = "insert into crm_customerunionbase (crm_customerUnionid,createdby,owninguser,owningbusinessunit,createdon,statecode,deletionstatecode)";
                        sql += " values('" + new_customerunionid + "','" + SqlText(owinguser) + "','" + SqlText(owinguser) + "','" + SqlText(owning) + "',convert(varchar(20),getdate(),120),0,0)";
                        dh.ExecuteSql(sql);
                        #endregion

                        #region 添加ExtensionBase表信息
                        sql = "insert into crm_customerunionextensionbase (crm_customerUnionid,crm_name,crm_importantphone,crm_faxno,crm_otherphone,crm_email,crm_short_contact_address,crm_zipcode,crm_org_source)";
                        // crm_org_source records Guid, which is the value the guard at the top of
                        // this method searches for on the next call.
                        sql += " values('" + new_customerunionid + "','" + SqlText(item["CRM_name"]) + "','" + SqlText(item["crm_phone"]) + "','" + SqlText(item["crm_fax"].ToString()) + "','" + SqlText(item["crm_mobilephone"].ToString()) + "','" + SqlText(item["crm_email"]) + "','" + SqlText(item["crm_address"].ToString()) + "','" + SqlText(item["crm_zipcode"].ToString()) + "','" + SqlText(Guid) + "')";
                        dh.ExecuteSql(sql);
                        // The manager is written in a separate update only when non-empty, so a
                        // missing value leaves the column unset instead of storing an empty
                        // string.
                        if (item["crm_customermanager"].ToString() != "")
                        {
                            sql = "update crm_customerunionextensionbase set crm_customermanager ='" + SqlText(item["crm_customermanager"].ToString()) + "' where crm_customerUnionid='" + new_customerunionid + "'";
                            dh.ExecuteSql(sql);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            #region 转换潜在客户的机构联系人 仅转移潜在客户机构的联系人
            // Contacts are copied, not moved. The prospect rows stay, and each copy links to the
            // new customer through crm_linkman and back to Guid through crm_link_source.
            sql = "select * from crm_latent_linkman where crm_belong_to = '" + SqlText(Guid) + "'";
            DataTable dt1 = dh.GetDataTableBySQL(sql);
            if (!System.DBNull.Value.Equals(dt1))
            {
                if (dt1.Rows.Count >= 1)
                {
                    foreach (DataRow item in dt1.Rows)
                    {
                        #region 插入base表信息
                        // Every contact gets its own GUID, shared by its base row and its
                        // extension row.
                        string new_orgconlinkmanid = System.Guid.NewGuid().ToString();
                        sql = "insert into crm_orgconlinkmanbase (crm_orgconlinkmanid,createdby,owninguser,owningbusinessunit,createdon,statecode,deletionstatecode)";
                        sql += "values('" + new_orgconlinkmanid + "','" + SqlText(owinguser) + "','" + SqlText(owinguser) + "','" + SqlText(owning) + "',convert(varchar(20),getdate(),120),0,0)";
                        dh.ExecuteSql(sql);
                        #endregion

                        #region 将信息插入ExtensionBase表
                        sql = "insert into crm_orgconlinkmanextensionbase (crm_orgconlinkmanid,crm_name,crm_sex,crm_workunit,crm_post,crm_unittype,crm_level,crm_type,crm_mobile,crm_officephone,crm_homephone,crm_fax,crm_email,crm_address,crm_interest,crm_memo,crm_linkman,crm_link_source)";
                        sql += " values('" + new_orgconlinkmanid + "','" + SqlText(item["crm_name"]) + "','" + SqlText(item["crm_sex"]) + "','" + SqlText(item["crm_linkman_company"]) + "'";
                        sql += ",'" + SqlText(item["crm_rule"]) + "','" + SqlText(item["crm_companytype"]) + "','" + SqlText(item["crm_linkmanlevel"]) + "','" + SqlText(item["crm_linkmantype"]) + "'";
                        sql += ",'" + SqlText(item["crm_mobile"]) + "','" + SqlText(item["crm_workphone"]) + "','" + SqlText(item["crm_familyphone"]) + "','" + SqlText(item["crm_fax"]) + "'";
                        sql += ",'" + SqlText(item["crm_email"]) + "','" + SqlText(item["crm_contactaddress"]) + "','" + SqlText(item["crm_hobby"]) + "','" + SqlText(item["crm_memo"]) + "'";
                        sql += ",'" + new_customerunionid + "','" + SqlText(Guid) + "')";
                        dh.ExecuteSql(sql);
                        // The birthday is set afterwards only when present, leaving the column
                        // unset rather than empty for contacts without one.
                        if (item["crm_birthday"].ToString() != "")
                        {
                            sql = "update crm_orgconlinkmanextensionbase set birthday = '" + SqlText(item["crm_birthday"]) + "' where crm_orgconlinkmanid ='" + new_orgconlinkmanid + "'";
                            dh.ExecuteSql(sql);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            #region 转换潜在客户中服务人信息到机构客户的服务人中
            // Visit records are copied the same way, linked to the new customer through
            // crm_serviceorg and to the prospect through crm_service_source.
            sql = "select * from crm_lantentservice where crm_service_org = '" + SqlText(Guid) + "'";
            DataTable dt2 = dh.GetDataTableBySQL(sql);
            if (!System.DBNull.Value.Equals(dt2))
            {
                if (dt2.Rows.Count >= 1)
                {
                    foreach (DataRow item in dt2.Rows)
                    {
                        #region 插入base表信息
                        string new_org_serviceid = System.Guid.NewGuid().ToString();
                        sql = "insert into crm_org_servicebase (crm_org_serviceid,createdby,owninguser,owningbusinessunit,createdon,statecode,deletionstatecode)";
                        sql += "values('" + new_org_serviceid + "','" + SqlText(owinguser) + "','" + SqlText(owinguser) + "','" + SqlText(owning) + "',convert(varchar(20),getdate(),120),0,0)";
                        dh.ExecuteSql(sql);
                        #endregion

                        #region 保存信息到对应的ExtensionBase表中
                        double cost = 0;
                        if (item["crm_cost"].ToString() != "")
                        {
                            cost = Convert.ToDouble(item["crm_cost"]);
                        }
                        sql = "insert into crm_org_serviceextensionbase (crm_org_serviceid,crm_name,crm_serviceDate,crm_serviceways,crm_address,crm_cost,crm_content,crm_feeuse,crm_staff,crm_manager_replay,crm_importance,crm_serviceorg,crm_service_source)";
                        sql += " values('" + new_org_serviceid + "','" + SqlText(item["crm_name"]) + "','" + SqlText(item["crm_crm_servicedate"]) + "','" + SqlText(item["crm_crm_serviceways"]) + "','" + SqlText(item["crm_address"]) + "',";
                        sql += "" + cost + ",'" + SqlText(item["crm_content"]) + "','" + SqlText(item["crm_feeuse"]) + "','" + SqlText(item["crm_staff"]) + "','" + SqlText(item["crm_manager_replay"]) + "','" + SqlText(item["crm_importance"]) + "','" + new_customerunionid + "','" + SqlText(Guid) + "')";
                        dh.ExecuteSql(sql);
                        #endregion
                    }
                }
            }
            #endregion
            // Success is reported whenever execution reaches this point, whether or not any
            // prospect, contact or visit rows were found.
            return "机构客户信息转换成功！";
        }

        /// <summary>
        /// 保存客户标准收益率
        /// </summary>
        /// <param name="StanderdValue"></param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public bool SaveStanderdLevel(string StanderdValue,string CustomerID)
        {
            // Keeps one value per customerid. IsExistsStanderLevel decides between updating the
            // value and inserting a new row. A new row gets a GUID key, a createdate in style 112
            // (YYYYMMDD) and the current user as creator. Returns true only when ExecuteSql
            // returns 1.
            StringBuilder strSql = new StringBuilder();
            if (IsExistsStanderLevel(CustomerID))
            {
                strSql.Append("Update Development_StanderdLevel set standerdvalue = '" + SqlText(StanderdValue) + "'");
                strSql.Append(" where customerid = '" + SqlText(CustomerID) + "'");
            }
            else
            {
                strSql.Append("insert into Development_StanderdLevel(standerdid,customerid,standerdvalue,createdate,createuser)");
                strSql.Append(" values('" + Guid.NewGuid().ToString() + "','" + SqlText(CustomerID) + "','" + SqlText(StanderdValue) + "',convert(varchar(10),getdate(),112),'" + SqlText(AreSoft.CrmSdk.UserHelper.getCurrentUserID()) + "')");
            }
            if (1 == dh.ExecuteSql(strSql.ToString()))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 是否存在标准收益率
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public bool IsExistsStanderLevel(string CustomerID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from Development_StanderdLevel where customerid = '" + SqlText(CustomerID) + "'");
            int count = 0;
            try
            {
                count = Convert.ToInt32(dh.ExecuteSale(strSql.ToString()).ToString());
            }
            catch
            {
                // A failed count query or a failed conversion is treated as no row existing.
                return false;
            }
            // Existence means exactly one row. A count of 0 and a count of two or more both return
            // false, and a false result sends SaveStanderdLevel to its insert branch.
            if (count == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 根据客户id查询其对应的标准收益率
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string GetStanderdValueByCustomerID(string CustomerID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select standerdvalue from Development_StanderdLevel where customerid = '" + SqlText(CustomerID) + "'");
            string str1 = "";
            try
            {
                 // The stored value is returned as text. An exception from ExecuteSale, or from
                 // calling ToString on a null result, yields an empty string.
                 str1 = dh.ExecuteSale(strSql.ToString()).ToString();
            }
            catch
            {
                str1 = "";
            }
            return str1;
        }
        /// <summary>
        /// 获取用户组合盈亏信息
        /// </summary>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public string GetGroupProfit_Loss(string AccountID)
        {
            // Returns HTML and a total in one string, separated by {||}. The table markup comes
            // first and the summed floating profit, to two decimals, follows. Every early exit
            // appends 0 as the total, so callers can always split on the marker.
            StringBuilder strSql = new StringBuilder();
            string strTable = "";
            strTable += "<table class=\"tablegv\" cellspacing=\"0\" border=\"0\" id=\"gvNetvalues\" style=\"width:100%; border-collapse:collapse;\">\n";
            strTable += "    <tr style=\"height:20px;\">\n";
            strTable += "        <th scope=\"col\"><input type=\"checkbox\" id=\"selectall\" style=\"width:14px; height:14px;\"  /></th>\n";
            strTable += "        <th scope=\"col\">客户编号</th>\n";
            strTable += "        <th scope=\"col\">客户名称</th>\n";
            strTable += "        <th scope=\"col\">浮动盈亏</th>\n";
            strTable += "    </tr>\n";

            // Reads the fundcode values that SaveUnionCustomer stored for AccountID.
            strSql.Append("select fundcode from crm_Account_FundCode where accountid = '" + SqlText(AccountID) + "'");
            System.Data.DataTable dt = dh.GetDataTableBySQL(strSql.ToString());
            string fundid = "";
            /*1.判断是否有这个组合 如果存在基金编号的话则显示这个组合的产品*/

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (fundid.Length > 0)
                            fundid = fundid + ",";
                        // Builds a quoted, comma-separated list such as 'A','B' for the in clause
                        // below, escaping each value on its own.
                        fundid = fundid + "'" + SqlText(dt.Rows[i][0].ToString()) + "'";
                    }
                }
                else
                {
                    strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无盈亏历史信息]</td></tr>";
                    strTable += "</table>{||}" + 0.ToString();
                    return strTable;
                }
            }
            else
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无盈亏历史信息]</td></tr>";
                strTable += "</table>{||}"+0.ToString();
                return strTable;
            }
            /*2.查询这些产品所对应的客户的盈亏情况*/
            decimal TotleLoss = new decimal(0);
            decimal minloss = new decimal(0);
            strSql.Remove(0, strSql.Length);

            // For each customer in the list, sums TOTAL_BALANCE minus INIT_BALANCE over active
            // trade accounts in hsdw.FACT_PROFIT_AND_LOST, with nvl turning a null difference into
            // 0. The list built from fundcode is matched against t.cust_id.
            strSql.Append("select t.cust_id, c.cust_name, sum(nvl((TOTAL_BALANCE - INIT_BALANCE),0)) as loss ");
            strSql.Append(" from hsdw.FACT_PROFIT_AND_LOST p, ");
            strSql.Append(" hsdc.dc_tradeaccount t, ");
            strSql.Append(" hsdc.dc_customerinfo c  ");
            strSql.Append(" where p.trade_id = t.trade_id  and t.TRADE_ACCOUNTSTATUS = 'N' ");
            strSql.Append(" and p.acco_id = t.acco_id ");
            strSql.Append(" and c.cust_id = t.cust_id ");
            strSql.Append(" and t.cust_id in ("+fundid+") ");
            strSql.Append(" group by t.cust_id,c.cust_name ");
            strSql.Append(" order by cust_id ");
            dt = orcl.GetDateTable(strSql.ToString());
            if (dt != null)
            {
                if (dt.Rows.Count == 0)
                {
                    strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无盈亏历史信息]</td></tr>";
                    strTable += "</table>{||}" + 0.ToString();
                    return strTable;
                }
            }
            else
            {
                strTable += "<tr><td colspan=\"10\" style=\"height:100px; text-align:center\">[无盈亏历史信息]</td></tr>";
                strTable += "</table>{||}" + 0.ToString();
                return strTable;
            }
            int boekk = 0;
            foreach (DataRow dr in dt.Rows)
            {
                strTable += "<tr align=\"center\"  style=\"height:15px;\" id=\"tr_" + boekk + "\" onclick=\"setTrcolor('" + boekk + "');\">\n";
                strTable += "    <td style=\"width:1%; white-space:nowrap; \">\n";
                strTable += "            <img src=\"../_images/r.gif\" style=\"cursor:hand;\" alt=\"\"/>\n";
                strTable += "    </td>\n";

                strTable += "    <td>" + dr["cust_id"].ToString() + "</td>";

                strTable += "    <td>" + dr["cust_name"].ToString() + "</td>";

                strTable += "    <td>" + dr["loss"].ToString() + "</td>";

                strTable += "</tr>\n";
                try
                {
                    // Each loss is parsed from its text. A value that fails to parse counts as 0
                    // in the total but is still shown in its cell.
                    minloss = Convert.ToDecimal(dr["loss"].ToString().Trim());
                }
                catch
                {
                    minloss = new decimal(0);
                }
                TotleLoss += minloss;
                boekk++;
            }

            strTable += "</table>\n";
            // F2 fixes two decimals using the current culture's separator: losses of 10.5 and -3
            // give 7.50.
            strTable += "{||}" + TotleLoss.ToString("F2");
            return strTable;
        }
    }
}
