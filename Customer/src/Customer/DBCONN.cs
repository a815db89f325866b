/*
 * Runs SQL text against the database named by the QUICKN connection string through one shared
 * SqlConnection. Callers call Open first, then ExecuteSQL, ExecuteReader or GetDataSet, which each
 * build a command on that connection, and Close last.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace CUSTOMER
{
    class DBCONN
    {
        string source = System.Configuration.ConfigurationManager.ConnectionStrings["QUICKN"].ConnectionString;

        SqlConnection conn;


        //데이터베이스 연결
        public void Open()
        {
            try
            {
                conn = new SqlConnection(source);
                conn.Open();
            }
            catch (Exception)
            {
            }
        }

        //데이터베이스 연결 종료
        public void Close()
        {
            conn.Close();
        }

        // sql실행 
        public void ExecuteSQL(string sql)
        {
            SqlCommand com = new SqlCommand(sql, conn);
            com.ExecuteNonQuery();
        }

        //데이터리더
        public SqlDataReader ExecuteReader(string sql)
        {
            SqlCommand com = new SqlCommand(sql, conn);
            // The open reader keeps the shared connection busy, so other commands on it fail until
            // the reader closes, unless the connection string enables MARS.
            return com.ExecuteReader();
        }

        //DB를 데이터세트에 저장

        public System.Data.DataSet GetDataSet(string sql)
        {
            SqlDataAdapter dataadapter = new SqlDataAdapter();
            dataadapter.SelectCommand = new SqlCommand(sql, conn);
            System.Data.DataSet dataset = new System.Data.DataSet();
            // Fill opens a closed connection itself and closes it again afterward, but leaves an
            // already open one open.
            dataadapter.Fill(dataset);
            return dataset;
        }

    }
}
