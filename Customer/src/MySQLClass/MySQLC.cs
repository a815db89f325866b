/*
 * Wraps one MySQL connection per object for the pages. MySQLC opens it once and keeps it in m_db.
 * On failure it records the message and the exception and returns false instead of throwing, and
 * Close disposes the connection and sets m_db back to null. ELMEVEXMySQLBase reads the server,
 * user and password from application settings and throws the stored exception when asked to
 * connect at construction. CustomertDB and ELMEVEXMySQL each fix their database name.
 */
using System;
using MySql.Data.MySqlClient;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MySQLClass
{
    public class MySQLC
    {
        public MySqlConnection m_db;
        public string errortext;
        public MySqlException m_e;

        /// <summary>
        /// The finalizer calls Close, so a connection left open is disposed at collection if the
        /// caller never closes it.
        /// </summary>
        ~MySQLC()
        {
            Close();
        }

        public bool Connect(string server, string database, string user, string password)
        {
            // Connecting again while m_db is set reuses the existing connection and ignores the
            // new arguments.
            if (m_db != null)
            {
                return true;
            }

            m_db = new MySqlConnection("Database=" + database + ";" + "Data Source=" + server + "; User Id=" + user + ";" + "Password=" + password + ";");
            try
            {
                m_db.Open();
            }
            catch (MySqlException e)
            {
                errortext = e.Message;
                m_e = e;
                // m_db is reset to null on failure so a later Connect call builds a new
                // connection.
                m_db.Dispose();
                m_db = null;
                return false;
            }
            return true;
        }

        public void Close()
        {
            if (m_db != null)
            {
                m_db.Close();
                m_db.Dispose();
                m_db = null;
            }
        }

        /// <summary>
        /// LAST_INSERT_ID is tracked per connection in MySQL, so this must run on the same
        /// connection that did the insert.
        /// </summary>
        public string GetLastID()
        {
            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = m_db;
            cmd.CommandText = "SELECT LAST_INSERT_ID()";
            return cmd.ExecuteScalar().ToString();
        }

        string GetErrorText()
        {
            return errortext;
        }

		/// <summary>
		/// Backslashes are doubled and quotes doubled, then the value is wrapped in quotes: O'Brien
		/// becomes 'O''Brien'.
		/// </summary>
		public static string MakeSQLString(string str)
		{
			return "'" + str.Replace(@"\", @"\\").Replace("'",@"''") + "'";
		}

    }

    public class ELMEVEXMySQLBase : MySQLC
    {
        public ELMEVEXMySQLBase()
        {
        }

        public ELMEVEXMySQLBase(string dbname, bool bCon)
        {
            if (bCon == true)
            {
                bool res;
                res = Connect(dbname);
                if (res == false)
                {
                    // Throws the MySqlException that Connect stored, so callers see the original
                    // error.
                    throw m_e;
                }
            }
        }

        public virtual bool Connect(string dbname)
        {
            return Connect(Customer.Properties.Settings.Default.mysqlsrv, dbname, Customer.Properties.Settings.Default.mysqluser, Customer.Properties.Settings.Default.mysqlpass);


        }

    }

    public class CustomertDB : ELMEVEXMySQLBase
    {
        protected const string dbname = "customer";

        public static void FillListBox(ListBox list)
        {

        }

        /// <summary>
        /// Runs sqlstr and fills the list with column 1 as the text and column 0 as the value. It
        /// closes the passed connection once the data is read.
        /// </summary>
        public static void FillListBox(ListBox list, ref MySql.Data.MySqlClient.MySqlConnection db, string sqlstr)
        {
            MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand();
            cmd.Connection = db;
            cmd.CommandText = sqlstr;
            MySql.Data.MySqlClient.MySqlDataAdapter adp;
            adp = new MySql.Data.MySqlClient.MySqlDataAdapter(cmd);
            DataSet tbl = new DataSet();
            adp.Fill(tbl);
            cmd.Connection.Close();

            list.Items.Clear();

            foreach (DataRow row in tbl.Tables[0].Rows)
            {
                list.Items.Add(new ListItem(row[1].ToString(), row[0].ToString()));

            }

        }

        public CustomertDB(bool bCon)
            : base("customer", bCon)
        {
        }

        public virtual bool Connect()
        {
            return Connect(dbname);
        }
    }

    public class ELMEVEXMySQL : ELMEVEXMySQLBase
    {
        protected const string dbname = "websql";

        public ELMEVEXMySQL(bool bCon)
            : base("websql", bCon)
        {
        }

        public virtual bool Connect()
        {
            return Connect(dbname);
        }
    }



}
