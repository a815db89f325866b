/*
 * Stores and reads saved list views of a customer table: a header row in View_BaseInformation,
 * filter rows in View_condition and one chosen-columns row in ViewColumns. SQL text is built by
 * concatenation, with SqlText doubling single quotes in literals and SqlName wrapping identifiers
 * in double quotes. Write methods return true only when the execute call yields exactly 1, or, for
 * condition deletes, anything but 9999. Read methods map DataTable rows onto View_BaseInformation,
 * View_Condition and ViewColumns objects, and return null when the table is null or an exception
 * is caught and logged. Column lists are stored as '|'-separated label^column entries:
 * ProduceDefaultView writes them, and GetSelectFieldsByViewID and GetFieldsForExportToExcel split
 * them back into select lists.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Configuration;
using DataHelp;

namespace Customer
{
    /// <summary>
    /// 视图管理类
    /// </summary>
    public class ViewMgr
    {
        /// <summary>
        /// Created with each ViewMgr instance. Every ExecuteSql, GetDataTableBySQL and ExecuteSale
        /// call in this class goes through it.
        /// </summary>
        DataHelp.DataHelper dh = new DataHelp.DataHelper();
        /// <summary>
        /// Used for column listings (getColumns) and the dictionary query (GetDateTable), not for
        /// the view tables themselves.
        /// </summary>
        DataHelp.OrclDB orcl = new DataHelp.OrclDB();
        /// <summary>
        /// 初始化
        /// </summary>
        public ViewMgr()
        {
            
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private static string SqlText(string Value)
        {
            // Doubles each single quote so the value stays inside one quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. Null stays null, and concatenating null into the SQL string
            // gives an empty literal ''.
            return Value == null ? null : Value.Replace("'", "''");
        }

        /// <summary>
        /// 生成带双引号的SQL标识符
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private static string SqlName(string Value)
        {
            // Double quotes inside the name are removed rather than doubled, then the name is
            // wrapped, so CUST_NAME becomes "CUST_NAME". Null yields an empty quoted identifier.
            return "\"" + (Value == null ? "" : Value.Replace("\"", "")) + "\"";
        }

        /// <summary>
        /// 保存视图头
        /// </summary>
        /// <param name="vb"></param>
        /// <returns></returns>
        public bool SaveView_BaseInfo(View_BaseInformation vb)
        {
            // CreateDate and Status are not passed through SqlText; they are concatenated with
            // their default ToString, so the date text follows the current culture's format.
            string SQL = "insert into View_BaseInformation(ViewID,ViewName,CustomerTableName,CustomerType,CreateDate,CreateUser,CreateUserName,status) ";
            SQL = SQL + " values('" + SqlText(vb.ViewID) + "','" + SqlText(vb.ViewName) + "','" + SqlText(vb.CustomerTableName) + "','" + SqlText(vb.CustomerType);
            SQL = SQL + "','" + vb.CreateDate + "','" + SqlText(vb.CreateUser) + "','" + SqlText(vb.CreateUserName) + "','" + vb.Status + "')";
            // Only a result of exactly 1 counts as saved; any other value, including 0, returns
            // false.
            if (1 == dh.ExecuteSql(SQL))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 更新视图头
        /// </summary>
        /// <param name="vb"></param>
        /// <returns></returns>
        public bool UpdateView_BaseInfo(View_BaseInformation vb)
        {
            // Only ViewName and status are rewritten; table name, customer type and creator
            // columns keep their stored values. The row is matched on ViewID.
            string SQL = "update View_BaseInformation set ViewName = '" + SqlText(vb.ViewName) + "'" + ", status = '" + vb.Status + "'";
            SQL = SQL + " where ViewID = '" + SqlText(vb.ViewID) + "'";
            if (1 == dh.ExecuteSql(SQL))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 保存查询条件
        /// </summary>
        /// <returns></returns>
        public bool SaveView_Condition(View_Condition vc)
        {
            // condition_id is not in the insert list, yet EditView_Condition and
            // GetViewConditionByConditionID later match rows on it.
            string SQL = "insert into View_condition(ViewID,fields,operater,value,condition_fields) ";
            SQL = SQL + " values('" + SqlText(vc.ViewID) + "','" + SqlText(vc.fields) + "','" + SqlText(vc.operater) + "','" + SqlText(vc.value) + "','" + SqlText(vc.Condition_fields) + "')";
            if (1 == dh.ExecuteSql(SQL))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 修改查询条件
        /// </summary>
        /// <returns></returns>
        public bool EditView_Condition(View_Condition vc)
        {
            // condition_fields is not updated here, so it keeps whatever SaveView_Condition
            // stored. Condition_ID is concatenated without quotes and is compared as a number.
            string SQL = "update View_condition set viewid = '" + SqlText(vc.ViewID) + "', fields =  '" + SqlText(vc.fields) + "', operater = '" + SqlText(vc.operater) + "', value = '" + SqlText(vc.value) + "'";
            SQL = SQL + " where condition_id = " + vc.Condition_ID;
            if (1 == dh.ExecuteSql(SQL))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 根据表名取得该模块下的所有视图
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public ArrayList GetViewBaseListByTableName(string TableName,string CustomerType)
        {
            // Returns every view for the table name and customer type, oldest first, regardless of
            // creator or status.
            string SQL = "select ViewID,ViewName,CustomerTableName,CustomerType,CreateDate,CreateUser,createUserName,status from View_BaseInformation where customertablename = '" + SqlText(TableName) + "' and customertype = '" + SqlText(CustomerType) + "' order by createdate asc";
            // The query runs before the try block, so an exception raised by GetDataTableBySQL
            // itself is not caught by this method.
            DataTable Dt = dh.GetDataTableBySQL(SQL);
            ArrayList ViewList = new ArrayList();
            View_BaseInformation vb = null;
            try
            {
                if (Dt != null)
                {
                    // Each row becomes a new View_BaseInformation. A DBNull column is skipped, so
                    // that property keeps its default.
                    foreach (DataRow Row in Dt.Rows)
                    {
                        vb = new View_BaseInformation();
                        if (Row["ViewID"] != null)
                        {
                            // ViewID goes through Convert.ToString, so a numeric ViewID column
                            // also works. The other columns use direct casts, and a type mismatch
                            // throws InvalidCastException; the catch below then discards the whole
                            // list and returns null.
                            if (!object.Equals(DBNull.Value, Row["ViewID"]))
                                vb.ViewID = System.Convert.ToString(Row["ViewID"]);
                        }
                        if (Row["ViewName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["ViewName"]))
                                vb.ViewName = (string)Row["ViewName"];
                        }
                        if (Row["CustomerTableName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CustomerTableName"]))
                                vb.CustomerTableName = (string)Row["CustomerTableName"];
                        }
                        if (Row["CustomerType"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CustomerType"]))
                                vb.CustomerType = (string)Row["CustomerType"];
                        }
                        if (Row["CreateDate"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CreateDate"]))
                                vb.CreateDate = (DateTime)Row["CreateDate"];
                        }
                        if (Row["CreateUser"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CreateUser"]))
                                vb.CreateUser = (string)Row["CreateUser"];
                        }
                        if (Row["createUserName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["createUserName"]))
                                vb.CreateUserName = (string)Row["createUserName"];
                        }
                        if (Row["status"] != null)
                        {
                            // The unboxing cast requires status to come back as a 32-bit integer;
                            // a decimal or string column value would throw here.
                            if (!object.Equals(DBNull.Value, Row["status"]))
                                vb.Status = (int)Row["status"];
                        }
                        ViewList.Add(vb);
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // The log tag is GetViewListByTableName, not the method name, and it is the same
                // in both overloads. Search the log for that text.
                LogService.Write("GetViewListByTableName:" + ex.Message);
                return null;
            }

            return ViewList;
        }


        /// <summary>
        /// 根据表名取得该模块下的所有视图
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public ArrayList GetViewBaseListByTableName(string TableName, string CustomerType,string UserID)
        {
            // Unions two sets for the same table and type: views with status 3, and views created
            // by UserID. UNION removes duplicate rows, so the user's own status-3 view appears
            // once. The ORDER BY applies to the combined result: higher status first, then oldest
            // first.
            string SQL = "select ViewID,ViewName,CustomerTableName,CustomerType,CreateDate,CreateUser,CreateUserName,status from View_BaseInformation where customertablename = '" + SqlText(TableName) + "' and customertype = '" + SqlText(CustomerType) + "' and status = '3' union ";
            SQL = SQL + "select ViewID,ViewName,CustomerTableName,CustomerType,CreateDate,CreateUser,CreateUserName,status from View_BaseInformation where customertablename = '" + SqlText(TableName) + "' and customertype = '" + SqlText(CustomerType) + "' and createUser ='" + SqlText(UserID) + "' order by status desc,createdate asc";
            // Row mapping below matches the other overload, including the null-on-failure rule.
            DataTable Dt = dh.GetDataTableBySQL(SQL);
            ArrayList ViewList = new ArrayList();
            View_BaseInformation vb = null;
            try
            {
                if (Dt != null)
                {
                    foreach (DataRow Row in Dt.Rows)
                    {
                        vb = new View_BaseInformation();
                        if (Row["ViewID"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["ViewID"]))
                                vb.ViewID = System.Convert.ToString(Row["ViewID"]);
                        }
                        if (Row["ViewName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["ViewName"]))
                                vb.ViewName = (string)Row["ViewName"];
                        }
                        if (Row["CustomerTableName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CustomerTableName"]))
                                vb.CustomerTableName = (string)Row["CustomerTableName"];
                        }
                        if (Row["CustomerType"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CustomerType"]))
                                vb.CustomerType = (string)Row["CustomerType"];
                        }
                        if (Row["CreateDate"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CreateDate"]))
                                vb.CreateDate = (DateTime)Row["CreateDate"];
                        }
                        if (Row["CreateUser"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CreateUser"]))
                                vb.CreateUser = (string)Row["CreateUser"];
                        }
                        // This overload reads CreateUserName where the other reads createUserName.
                        // DataTable column lookup by name falls back to a case-insensitive match,
                        // so both spellings resolve to the same column.
                        if (Row["CreateUserName"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["CreateUserName"]))
                                vb.CreateUserName = (string)Row["CreateUserName"];
                        }
                        if (Row["status"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["status"]))
                                vb.Status = (int)Row["status"];
                        }
                        ViewList.Add(vb);
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LogService.Write("GetViewListByTableName:" + ex.Message);
                return null;
            }
            return ViewList;
        }

        /// <summary>
        /// 将视图列表生成为CS所需的HTML
        /// </summary>
        /// <param name="Array_ViewList"></param>
        /// <returns></returns>
        public string Produce_ViewHTML(ArrayList Array_ViewList)
        {
            View_BaseInformation Temp_View_BaseInformation = null;
            StringBuilder Html = new StringBuilder();
            // A null list yields an empty string, not null.
            if (Array_ViewList != null)
            {
                for (int i = 0; i < Array_ViewList.Count; i++)
                {
                    Temp_View_BaseInformation = (View_BaseInformation)Array_ViewList[i];
                    // Status 1 and 3 views become options; any other status is left out of the
                    // markup.
                    if (Temp_View_BaseInformation.Status == 1 || Temp_View_BaseInformation.Status == 3) //添加个对视图的限制：当视图状态为1或者为3时，才显示在视图列表当中
                    {
                        // The selected flag depends on position in the full list, not among
                        // emitted options. If element 0 has status 2, it is skipped and no option
                        // is marked selected.
                        if (i == 0)
                            Html.Append("<option value=\"" + System.Net.WebUtility.HtmlEncode(Temp_View_BaseInformation.ViewID) + "\" selected=\"true\">" + System.Net.WebUtility.HtmlEncode(Temp_View_BaseInformation.ViewName) + "</option>\n");
                        else
                            Html.Append("<option value=\"" + System.Net.WebUtility.HtmlEncode(Temp_View_BaseInformation.ViewID) + "\">" + System.Net.WebUtility.HtmlEncode(Temp_View_BaseInformation.ViewName) + "</option>\n");

                    }
                }
            }
            return Html.ToString();
        }

        /// <summary>
        /// 根据视图ID获取相应的视图查询条件
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public ArrayList GetViewConditionByViewID(string ViewID)
        {
            // No ORDER BY, so conditions come back in whatever order the database returns.
            string SQL = "select condition_id,ViewID,fields,operater,value,condition_fields from View_condition where viewid = '" + SqlText(ViewID) + "'";
            DataTable Dt = dh.GetDataTableBySQL(SQL);
            ArrayList Con = new ArrayList();
            View_Condition vc = null; ;
            try
            {
                if (Dt != null)
                {
                    foreach (DataRow Row in Dt.Rows)
                    {
                        vc = new View_Condition();
                        if (Row["condition_id"] != null)
                        {
                            // condition_id must come back as a 32-bit integer for this unboxing
                            // cast. Otherwise the catch returns null for the whole list.
                            if (!object.Equals(DBNull.Value, Row["condition_id"]))
                                vc.Condition_ID = (int)Row["condition_id"];
                        }
                        if (Row["ViewID"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["ViewID"]))
                                vc.ViewID = System.Convert.ToString(Row["ViewID"]);
                        }
                        if (Row["fields"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["fields"]))
                                vc.fields = (string)Row["fields"];
                        }
                        if (Row["operater"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["operater"]))
                                vc.operater = (string)Row["operater"];
                        }
                        if (Row["value"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["value"]))
                                vc.value = (string)Row["value"];
                        }
                        if (Row["condition_fields"] != null)
                        {
                            if (!object.Equals(DBNull.Value, Row["condition_fields"]))
                                vc.Condition_fields = (string)Row["condition_fields"];
                        }
                        Con.Add(vc);
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LogService.Write("GetViewConditionByViewID:" + ex.Message);
                return null;
            }
            
            return Con;
        }

        /// <summary>
        /// 按照视图ID获得视图对象
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public View_BaseInformation GetView_BaseInfoByViewID(string ViewID)
        {
            // CreateUserName is not selected, so the returned object's CreateUserName keeps its
            // default.
            string SQL = "select ViewID,ViewName,CustomerTableName,CustomerType,CreateDate,CreateUser,status from View_BaseInformation where viewid = '" + SqlText(ViewID) + "'";
            DataTable Dt = dh.GetDataTableBySQL(SQL);
            View_BaseInformation vb = new View_BaseInformation();
            try
            {
                // An unknown ViewID gives an empty table, so Rows[0] throws. The catch logs it and
                // returns null; that is the null GetViewDataByViewID checks for.
                if (Dt != null)
                {
                    // ViewID is copied from the argument rather than read from the row.
                    vb.ViewID = ViewID;
                    vb.ViewName = Dt.Rows[0]["ViewName"].ToString();
                    vb.CustomerTableName = Dt.Rows[0]["CustomerTableName"].ToString();
                    vb.CustomerType = Dt.Rows[0]["CustomerType"].ToString();
                    vb.CreateDate = System.Convert.ToDateTime(Dt.Rows[0]["CreateDate"]);
                    vb.CreateUser = Dt.Rows[0]["CreateUser"].ToString();
                    // status is read through its string form and int.Parse, so any numeric column
                    // type works as long as the text is an integer.
                    vb.Status = int.Parse(Dt.Rows[0]["status"].ToString());
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LogService.Write("GetView_BaseInfoByViewID:" + ex.Message);
                return null;
            }
            return vb;
        }

        /// <summary>
        /// 按照条件ID取得查询条件
        /// </summary>
        /// <param name="Condition_ID"></param>
        /// <returns></returns>
        public View_Condition GetViewConditionByConditionID(string Condition_ID)
        {
            // condition_id is compared against a quoted string here, unlike EditView_Condition,
            // which compares it unquoted.
            string SQL = "select condition_id,ViewID,fields,operater,value,condition_fields from View_condition where condition_id = '" + SqlText(Condition_ID) + "'";
            DataTable Dt = dh.GetDataTableBySQL(SQL);
            View_Condition vc = new View_Condition();
            try
            {
                if (Dt != null)
                {
                    vc.Condition_ID = int.Parse(Dt.Rows[0]["condition_id"].ToString());
                    vc.ViewID = Dt.Rows[0]["ViewID"].ToString();
                    vc.fields = Dt.Rows[0]["fields"].ToString();
                    vc.operater = Dt.Rows[0]["operater"].ToString();
                    vc.value = Dt.Rows[0]["value"].ToString();
                    vc.Condition_fields = Dt.Rows[0]["condition_fields"].ToString();
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // The log tag reuses GetViewConditionByViewID, so failures from both lookups
                // appear under the same text.
                LogService.Write("GetViewConditionByViewID:" + ex.Message);
                return null;
            }
            return vc;

        }

        /// <summary>
        /// 根据视图ID取得视图数据
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public DataTable GetViewDataByViewID(string ViewID)
        {
            // The header and conditions are read before the query is built. A missing view makes
            // vb null, and null is returned.
            View_BaseInformation vb = GetView_BaseInfoByViewID(ViewID);
            if (vb == null)
                return null;
            ArrayList Con = GetViewConditionByViewID(ViewID);
            View_Condition vc = null;
            DataTable ViewData = new DataTable();
            // The table name comes from the stored header and is concatenated unescaped. "where 1
            // = 1" gives a WHERE clause that holds for every row.
            string SQL = "select * from "+vb.CustomerTableName +" where 1 = 1";
            for (int i = 0; i < Con.Count; i++)
            {
                vc = new View_Condition();
                SQL = (SQL == null) ? "" : SQL;

            }
            try
            {
                // Only the data query itself is inside the try; failures are logged and returned
                // as null.
                ViewData = dh.GetDataTableBySQL(SQL);
            }
            catch (Exception ex)
            {
                LogService.Write("GetViewDataByViewID" + ex.Message);
                return null;
            }
            return ViewData;
        }

        /// <summary>
        /// 删除视图
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public bool DeleteViewByViewID(string ViewID)
        {
            StringBuilder Sb = new StringBuilder();
            // Deletion order is header, then conditions, then columns. Each step runs only if the
            // one before succeeded. The header delete must report exactly 1.
            Sb.Append("delete from dbo.View_BaseInformation where viewid = '");
            Sb.Append(SqlText(ViewID));
            Sb.Append("'");
            if (1 == dh.ExecuteSql(Sb.ToString()))
            {
                // The three deletes are separate statements, so a false result can come after the
                // header row, and possibly the conditions, are already deleted.
                Sb = new StringBuilder();
                Sb.Append("delete from dbo.View_condition where viewid = '" + SqlText(ViewID) + "'");
                // Any result other than 9999 counts as success, so a view with no conditions
                // still goes on to have its columns row deleted.
                if (9999 != dh.ExecuteSql(Sb.ToString()))
                {
                    Sb = new StringBuilder();
                    Sb.Append("delete from dbo.ViewColumns where viewid = '" + SqlText(ViewID) + "'");
                    // The final result depends only on the ViewColumns delete reporting exactly 1.
                    if (1 == dh.ExecuteSql(Sb.ToString()))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 保存视图中列表的列
        /// </summary>
        /// <param name="vcs"></param>
        /// <returns></returns>
        public bool SaveView_Fields(ViewColumns vcs)
        {
            StringBuilder SB = new StringBuilder();
            // Update if IsExistsViewID reports exactly one ViewColumns row for this view,
            // otherwise insert. A view therefore keeps a single columns row through repeated
            // saves.
            if (IsExistsViewID("ViewColumns", vcs.ViewID))
            {
                // The update also overwrites ViewColumnsID with the value passed in, so the stored
                // id follows the latest save.
                SB.Append("update ViewColumns set ViewColumnsID = '"+SqlText(vcs.ViewColumnsID)+"',ViewID = '"+SqlText(vcs.ViewID)+"', ListSource = '" + SqlText(vcs.ListSource) + "', ListTarget = '" + SqlText(vcs.ListTarget) + "'");
                SB.Append(" where viewid = '" + SqlText(vcs.ViewID) + "'");
            }
            else
            {
                SB.Append("insert into ViewColumns(ViewColumnsID,ViewID,ListSource,ListTarget)");
                SB.Append(" values('" + SqlText(vcs.ViewColumnsID) + "','" + SqlText(vcs.ViewID) + "','" + SqlText(vcs.ListSource) + "','" + SqlText(vcs.ListTarget) + "')");
            }
            if (1 == dh.ExecuteSql(SB.ToString()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 按照视图ID取得视图查询结果返回的字段
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public ViewColumns GetViewFieldsByViewID(string ViewID)
        {
            ViewColumns vcs=null;
            StringBuilder Sb = new StringBuilder();
            // Only the first matching row is read, even if there are several.
            Sb.Append("select * from ViewColumns where viewid = '" + SqlText(ViewID) + "'");
            DataTable Dt = dh.GetDataTableBySQL(Sb.ToString());
            // A null table or an empty result throws inside the try. The bare catch returns null
            // without logging, and callers treat that null as "no saved columns".
            try
            {
                vcs = new ViewColumns();
                vcs.ViewColumnsID = Dt.Rows[0]["ViewColumnsID"].ToString();
                vcs.ViewID = Dt.Rows[0]["ViewID"].ToString();
                vcs.ListSource = Dt.Rows[0]["ListSource"].ToString();
                vcs.ListTarget = Dt.Rows[0]["ListTarget"].ToString();
                return vcs;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 判断指定视图字段信息是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        protected bool IsExistsViewID(string TableName, string ViewID)
        {
            StringBuilder Sb = new StringBuilder();
            // TableName is concatenated as an unquoted identifier. Callers in this class pass the
            // literal "ViewColumns".
            Sb.Append("select count(1) from " + TableName + " where viewid = '" + SqlText(ViewID) + "'");
            // The scalar comes back as a string and is parsed with int.Parse. Exactly one row
            // counts as existing: a count of 0 or 2 both give false.
            if (int.Parse(dh.ExecuteSale(Sb.ToString())) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 按照视图ID获得视图字段列表
        /// </summary>
        /// <param name="ViewID"></param>
        /// <param name="Flag">和查询表相对应 1为一表，2为二表</param>
        /// <param name="translate">表示是否需要翻译,true表示需要翻译，flase表示不需要翻译</param>
        /// <returns></returns>
        public string GetSelectFieldsByViewID(string ViewID, int Flag,bool translate)
        {
            StringBuilder Sb = new StringBuilder();
            ViewColumns vcs = GetViewFieldsByViewID(ViewID);
            // With no saved columns, Flag 1 yields an empty list and Flag 2 falls back to every
            // column of the table named by the TableName app setting.
            if (vcs == null)
            {
                if (Flag == 1)
                    return "";
                else if (Flag == 2)
                {
                    string TableName = System.Configuration.ConfigurationSettings.AppSettings["TableName"].ToString();
                    DataTable Dt = orcl.getColumns(TableName, "");
                    // Fallback column names are joined with commas, unquoted, in the order
                    // getColumns returns them.
                    for (int i = 0; i < Dt.Rows.Count; i++)
                    {
                        if (Sb.Length == 0)
                            Sb.Append(Dt.Rows[i]["COLUMN_NAME"].ToString());
                        else
                            Sb.Append("," + Dt.Rows[i]["COLUMN_NAME"].ToString());
                    }
                    return Sb.ToString();
                }
                else
                    LogService.Write("GetSelectFieldsByViewID方法传入错误的值，值为" + Flag);
            }
            // ListTarget holds entries like "Name^CUST_NAME|Type^CUST_TYPE". Each entry must
            // contain '^', because index 1, the column name, is read without a length check.
            string[] temp = vcs.ListTarget.Split('|');
            string[] temp1;
            foreach (string Ret in temp)
            {
                temp1 = Ret.Split('^');
                // Flag 1 gives string literals, e.g. 'CUST_NAME','CUST_TYPE'. Flag 2 gives quoted
                // identifiers, e.g. "CUST_NAME","CUST_TYPE". The Sb.Length test keeps a comma from
                // leading the list.
                if (Flag == 1)
                {
                    if (Sb.Length == 0)
                        Sb.Append("'" + SqlText(temp1[1]) + "'");
                    else
                        Sb.Append(",'" + SqlText(temp1[1]) + "'");
                }
                else if (Flag == 2)
                {
                    if (Sb.Length == 0)
                        Sb.Append(SqlName(temp1[1]));
                    else
                        Sb.Append("," + SqlName(temp1[1]));
                }
                else
                    LogService.Write("GetSelectFieldsByViewID:方法接收的传值错误，此次传值为" + Flag);
            }
            return Sb.ToString();
        }
        
        /// <summary>
        /// 得到导出的字段值
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public string GetFieldsForExportToExcel(string ViewID, int Flag, bool translate)
        {
            StringBuilder Sb = new StringBuilder();
            ViewColumns vcs = GetViewFieldsByViewID(ViewID);
            // Same lookup and fallback as GetSelectFieldsByViewID. In the Flag 2 paths, each
            // column is aliased with its display label, so exported headers show labels instead of
            // column names.
            if (vcs == null)
            {
                if (Flag == 1)
                    return "";
                else if (Flag == 2)
                {
                    string TableName = System.Configuration.ConfigurationSettings.AppSettings["TableName"].ToString();
                    DataTable Dt = orcl.getColumns(TableName, "");
                    for (int i = 0; i < Dt.Rows.Count; i++)
                    {
                        if (Sb.Length == 0)
                            Sb.Append(Dt.Rows[i]["COLUMN_NAME"].ToString() + " as \"" + Dt.Rows[i]["NAMES"].ToString() + "\"");
                        else
                            Sb.Append("," + Dt.Rows[i]["COLUMN_NAME"].ToString() + " as \"" + Dt.Rows[i]["NAMES"].ToString() + "\"");
                    }
                    return Sb.ToString();
                }
                else
                    LogService.Write("GetSelectFieldsByViewID方法传入错误的值，值为" + Flag);
            }
            string[] temp = vcs.ListTarget.Split('|');
            string[] temp1;
            foreach (string Ret in temp)
            {
                temp1 = Ret.Split('^');
                if (Flag == 1)
                {
                    if (Sb.Length == 0)
                        Sb.Append("'" + SqlText(temp1[1]) + "'");
                    else
                        Sb.Append(",'" + SqlText(temp1[1]) + "'");
                }
                else if (Flag == 2)
                {
                    // For "Name^CUST_NAME", Flag 2 produces "CUST_NAME" as "Name": index 1 is the
                    // column, index 0 the label.
                    if (Sb.Length == 0)
                        Sb.Append(SqlName(temp1[1]) + " as " + SqlName(temp1[0]));
                    else
                        Sb.Append("," + SqlName(temp1[1]) + " as " + SqlName(temp1[0]));
                }
                else
                    LogService.Write("GetSelectFieldsByViewID:方法接收的传值错误，此次传值为" + Flag);
            }
            return Sb.ToString();
        }

        /// <summary>
        /// 翻译字段
        /// </summary>
        /// <param name="Field"></param>
        /// <returns></returns>
        public string translateValue(string Field, Boolean translate)
        {
            // Field must not be null, since ToUpper is called on it. Matching is case-insensitive,
            // so cust_type and CUST_TYPE take the same branch.
            if (Field.ToUpper() == "CUST_TYPE")
            {
                // The CASE expression is aliased back to the original column name, so the result
                // column keeps its name whether or not it is translated. CUST_TYPE '0' maps to one
                // label and every other value to the second.
                if (translate)
                    return "(case CUST_TYPE when '0' then '机构' else '个人' end) as CUST_TYPE";
                else
                    return Field;
            }
            else if (Field.ToUpper() == "CUST_GENDER")
            {
                // Unlike CUST_TYPE, unknown codes here fall to '-' instead of a label.
                if (translate)
                    return "(case CUST_GENDER when '0' then '女' when '1' then '男' else '-' end) as CUST_GENDER";
                else
                    return Field;
            }
            else if (Field.ToUpper() == "CUST_EDUCATION")
            {
                if (translate)
                    return "(case CUST_EDUCATION when '01' then '初中及以下' when '02' then '高中/中专' when '03' then '大专/本科' when '04' then '硕士及以上' else '-' end) as CUST_EDUCATION";
                else
                    return Field;
            }
            else if (Field.ToUpper() == "CUST_VOCATION")
            {
                if (translate)
                    return "(case CUST_VOCATION when '01' then '政府部门' when '02' then '教科文' when '03' then '金融' when '04' then '商贸' when '05' then '房地产' when '06' then '制造业' when '07' then '自由职业' when '08' then '其它' else '-' end) as CUST_VOCATION";
                else
                    return Field;
            }
            else if (Field.ToUpper() == "CUST_MINORID")
            {
                if (translate)
                    return "(case CUST_MINORID when '0' then '否' when '1' then '是' else '-' end) as CUST_MINORID";
                else
                    return Field;
            }
            else
                return Field;
        }
        /// <summary>
        /// 获得查询条件表
        /// </summary>
        /// <returns></returns>
        public DataTable GetCondition()
        {
            // Builds an eight-row table: "values" holds the SQL operator text and DisplayName its
            // label. Rows are added in display order, from "=" through "like".
            DataTable dt=new DataTable();
            dt.Columns.Add("values");
            dt.Columns.Add("DisplayName");
            DataRow dr;
            dr = dt.NewRow();dr[0] = "=";dr[1] = "等于";dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = "<>"; dr[1] = "不等于"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = ">"; dr[1] = "大于"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = "<"; dr[1] = "小于"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = ">="; dr[1] = "大于等于"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = "<="; dr[1] = "小于等于"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = "not like"; dr[1] = "不包含"; dt.Rows.Add(dr);
            dr = dt.NewRow(); dr[0] = "like"; dr[1] = "包含"; dt.Rows.Add(dr);
            return dt;
        }
   
        /// <summary>
        /// 根据视图ID删除视图条件
        /// </summary>
        /// <param name="ViewID"></param>
        /// <returns></returns>
        public bool DeleteView_ConditionByViewID(string ViewID)
        {
            StringBuilder Sb = new StringBuilder();
            Sb.Append("delete from dbo.View_condition where viewid = '" + SqlText(ViewID) + "'");
            // As in DeleteViewByViewID, any result other than 9999 is success, so a view with no
            // conditions still returns true.
            if (9999 != dh.ExecuteSql(Sb.ToString()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 按照字段获得相应的字典信息
        /// </summary>
        /// <param name="Fields"></param>
        /// <returns></returns>
        public DataTable GetDictionaryInfo(string Fields)
        {
            StringBuilder Sb = new StringBuilder();
            string DicNumber = "";
            // Four field names map to dictionary types; any other field leaves DicNumber at its
            // initial value.
            switch (Fields.ToUpper())
            {
                case "CUST_CERTTYPE":
                    DicNumber = "PIDTP";
                    break;
                case "CUST_VOCATION":
                    DicNumber = "VOCATIONCODE";
                    break;
                case "CUST_EDUCATION":
                    DicNumber = "EDUCATIONLEVEL";
                    break;
                case "CUST_GENDER":
                    DicNumber = "SEX";
                    break;
            }
            // The instr(...) = 0 condition keeps only dictionary codes that contain no '*'
            // character.
            Sb.Append("select DICT_NAME,DICT_CODE From dc_dictionary where DICT_TYPE = '" + DicNumber + "' and instr(DICT_CODE,'*',1,1) = 0");
            return orcl.GetDateTable(Sb.ToString());
        }

        /// <summary>
        /// 生成默认视图(我的客户)
        /// </summary>
        /// <param name="vb"></param>
        /// <returns></returns>
        public bool ProduceDefaultView(View_BaseInformation vb)
        {
            // Requires getColumns to return at least seven rows, since Rows[0] through Rows[6] are
            // read unconditionally.
            DataTable Dt = orcl.getColumns(vb.CustomerTableName, "");
            ViewColumns vcs = new ViewColumns();
            ViewMgr vm = new ViewMgr();
            // The first seven columns become ListTarget, the shown columns. Each entry is
            // "Names^COLUMN_NAME" with both parts trimmed, and '|' goes between entries but not
            // after the last. String concatenation treats a null starting value as empty.
            for (int i = 0; i < 7; i++)
            {
                if (i == 6)
                    vcs.ListTarget = vcs.ListTarget + Dt.Rows[i]["Names"].ToString().Trim() + "^" + Dt.Rows[i]["COLUMN_NAME"].ToString().Trim();
                else
                    vcs.ListTarget = vcs.ListTarget + Dt.Rows[i]["Names"].ToString().Trim() + "^" + Dt.Rows[i]["COLUMN_NAME"].ToString().Trim() + "|"; //此处往字段列表中添加数据，程序和数据库里面的设置都要改！
            }

            // Columns from index 7 on go to ListSource, the available columns. With nine columns,
            // ListSource gets two entries, for rows 7 and 8, separated by one '|'.
            for (int i = 7; i < Dt.Rows.Count; i++)
            {
                if (i == Dt.Rows.Count - 1)
                    vcs.ListSource = vcs.ListSource + Dt.Rows[i]["Names"].ToString().Trim() + "^" + Dt.Rows[i]["COLUMN_NAME"].ToString().Trim();
                else
                    vcs.ListSource = vcs.ListSource + Dt.Rows[i]["Names"].ToString().Trim() + "^" + Dt.Rows[i]["COLUMN_NAME"].ToString().Trim() + "|";
            }

            // A fresh GUID is used as ViewColumnsID. If the view already has exactly one columns
            // row, SaveView_Fields updates it and that row takes this new id.
            vcs.ViewColumnsID = Guid.NewGuid().ToString();
            vcs.ViewID = vb.ViewID;
            // Saving goes through a second ViewMgr instance, vm, which has its own helper fields,
            // rather than through this one.
            return vm.SaveView_Fields(vcs);
        }
    }
}
