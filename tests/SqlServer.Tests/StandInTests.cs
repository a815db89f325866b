/*
 * Starts a separate SqlServer.dll process under dotnet on a free loopback port, with a new
 * temporary data directory and a QUICKN catalog built from schema.sql. It waits until the port
 * accepts TCP connections and then exposes a connection string. xUnit shares one StandIn across
 * every test in StandInTests, so rows inserted or committed by one test stay visible to tests that
 * run after it. Each test opens its own connection and checks batches, functions, procedures,
 * parameter and column types, transactions and rewritten T-SQL forms.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SqlServer.Tests
{
    /// <summary>
    /// The stand-in on a free port with a new QUICKN database made from schema.sql.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can end the server process.
        /// </summary>
        readonly Process _server;
        public string ConnectionString { get; }

        public StandIn()
        {
            // Climbs five directory levels from the test output directory to reach the folder that
            // contains stubs/SqlServer.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so the server process can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The Guid in "N" format gives 32 hex digits with no hyphens, so every fixture gets
            // its own data directory.
            string data = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql");
            // RedirectStandardOutput needs UseShellExecute set to false.
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{root}/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll\" --port {port} --data \"{data}\" --schema QUICKN=\"{schema}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // This loop has no exit condition of its own. It polls every 200 ms and leaves through
            // break once a connection succeeds. After 30 seconds the last SocketException is
            // rethrown, which fails the fixture constructor.
            for (var until = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { if (DateTime.Now > until) throw; }
            }
            // Uses SqlClient's "host,port" form for the Data Source. The catalog name matches the
            // --schema argument passed to the server.
            ConnectionString = $"Data Source=127.0.0.1,{port};Initial Catalog=QUICKN;USER ID=sqlsa;PASSWORD=any";
        }

        public void Dispose() => _server.Kill();
    }

    /// <summary>
    /// xUnit builds one StandIn for this class, hands it to each test instance, and disposes it
    /// after the last test.
    /// </summary>
    public class StandInTests : IClassFixture<StandIn>
    {
        readonly StandIn _server;

        public StandInTests(StandIn server) { _server = server; }

        /// <summary>
        /// The caller owns the opened connection and must dispose it.
        /// </summary>
        SqlConnection Open()
        {
            var connection = new SqlConnection(_server.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Each result set in the batch becomes its own table in the DataSet, in order. The
        /// connection is disposed when the fill completes.
        /// </summary>
        DataSet Fill(string sql)
        {
            using (var connection = Open())
            {
                var data = new DataSet();
                new SqlDataAdapter(new SqlCommand(sql, connection)).Fill(data);
                return data;
            }
        }

        [Fact]
        public void LoginOpensTheCatalogAndAnUnknownTableIsASqlException()
        {
            using (var connection = Open())
            {
                Assert.Equal("QUICKN", connection.Database);
                // The with(nolock) hint is used here too. The error message is expected to name
                // the missing table.
                var error = Assert.Throws<SqlException>(() => new SqlCommand("select * from N_NOSUCH with(nolock)", connection).ExecuteReader());
                Assert.Contains("N_NOSUCH", error.Message);
            }
        }

        [Fact]
        public void BatchWithoutSemicolonsGivesEachResultSet()
        {
            // The two selects are separated only by a newline, yet they must come back as two
            // tables.
            var data = Fill("select f_bankcd, f_banknm from N_BANK with(nolock) order by 1 \n select f_code, f_codenm from N_CODE with(nolock) where f_gb = '008' and f_delyn = 'N' order by 1");
            Assert.Equal(2, data.Tables.Count);
            Assert.Equal("신한은행", data.Tables[0].Rows[1]["f_banknm"]);
            Assert.Equal("카드", data.Tables[1].Rows[1]["f_codenm"]);
        }

        [Fact]
        public void ScalarFunctionsAndDateConvertsRun()
        {
            // Style 112 gives yyyyMMdd, so substring(...,5,2) is the month. Money style 1 adds
            // thousands separators and two decimals: 1234567 becomes "1,234,567.00". len returns
            // an int, here 3.
            var row = Fill("select [dbo].[FN_BANKNM]('001') as nm, substring(CONVERT(varchar,getdate(),112),5,2) as f_mm, convert(VARCHAR, convert(MONEY, f_cust_amt), 1) as amt, len(F_CUST_PRS) as n from N_CUSTOMER with(nolock) where F_SEQ = 2").Tables[0].Rows[0];
            Assert.Equal("국민은행", row["nm"]);
            Assert.Equal(DateTime.Now.ToString("MM"), row["f_mm"]);
            Assert.Equal("1,234,567.00", row["amt"]);
            Assert.Equal(3, row["n"]);
        }

        [Fact]
        public void ProcedureRunsByExecAndAsAStoredProcedure()
        {
            using (var connection = Open())
            {
                // The second call must return one more than this one, so each run of pr_bun for
                // the same @bran must increase its result by one.
                int first = Convert.ToInt32(new SqlCommand("exec [dbo].[pr_bun] '00001'", connection).ExecuteScalar());
                var call = new SqlCommand("pr_bun", connection) { CommandType = CommandType.StoredProcedure };
                call.Parameters.AddWithValue("@bran", "00001");
                Assert.Equal(first + 1, Convert.ToInt32(call.ExecuteScalar()));
                Assert.Throws<SqlException>(() => new SqlCommand("exec pr_nosuch '1'", connection).ExecuteNonQuery());
            }
        }

        [Fact]
        public void ParametersAndColumnTypesRoundTrip()
        {
            using (var connection = Open())
            {
                var insert = new SqlCommand("insert into N_CUSTOMER (F_CUST_COMPNM, F_CUST_PRS, f_cust_amt, F_REGDTE, F_DELYN) values (@nm, @prs, @amt, @dte, @del)", connection);
                insert.Parameters.AddWithValue("@nm", "새회사");
                // DBNull.Value stores SQL NULL, which IsDBNull later confirms.
                insert.Parameters.AddWithValue("@prs", DBNull.Value);
                insert.Parameters.AddWithValue("@amt", 2500m);
                insert.Parameters.AddWithValue("@dte", new DateTime(2026, 3, 4, 5, 6, 7));
                insert.Parameters.AddWithValue("@del", true);
                Assert.Equal(1, insert.ExecuteNonQuery());

                var read = new SqlCommand("select F_SEQ, F_CUST_COMPNM, F_CUST_PRS, f_cust_amt, F_REGDTE, F_DELYN from N_CUSTOMER where F_CUST_COMPNM = @nm", connection);
                read.Parameters.AddWithValue("@nm", "새회사");
                using (var reader = read.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // F_SEQ is left out of the insert, so the server assigns it, and it must read
                    // back as int.
                    Assert.IsType<int>(reader[0]);
                    Assert.Equal("새회사", reader.GetString(1));
                    Assert.True(reader.IsDBNull(2));
                    Assert.Equal(2500m, reader.GetDecimal(3));
                    Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), reader.GetDateTime(4));
                    Assert.True(reader.GetBoolean(5));
                }

                // An empty result types its columns as one with rows does.
                var empty = Fill("select F_SEQ, F_REGDTE, f_cust_amt from N_CUSTOMER where 1=0").Tables[0];
                // The column types must match the schema even when the result has zero rows.
                Assert.Equal(new[] { typeof(int), typeof(DateTime), typeof(decimal) }, empty.Columns.Cast<DataColumn>().Select(c => c.DataType));
            }
        }

        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            using (var connection = Open())
            {
                var rolledBack = connection.BeginTransaction();
                // The rollback must undo this update, so '002' keeps its earlier name.
                new SqlCommand("UPDATE N_BANK SET f_banknm = N'바뀜' WHERE f_bankcd = '002'", connection, rolledBack).ExecuteNonQuery();
                rolledBack.Rollback();
                Assert.Equal("신한은행", new SqlCommand("select f_banknm from N_BANK where f_bankcd = '002'", connection).ExecuteScalar());

                var committed = connection.BeginTransaction();
                // With no column list, the values map to N_BANK's columns in order. The committed
                // row stays in place for later tests in the fixture.
                new SqlCommand("insert into N_BANK values ('003', N'우리은행')", connection, committed).ExecuteNonQuery();
                committed.Commit();
                // FN_BANKNM must read N_BANK, since it finds the row committed just above.
                Assert.Equal("우리은행", new SqlCommand("select [dbo].[FN_BANKNM]('003')", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void TSqlFormsAreRewritten()
        {
            // The pattern is built with string concatenation using +. Assert.Single requires
            // exactly one matching row.
            var like = Fill("select a.F_CUST_COMPNM from N_CUSTOMER a with(nolock) where a.F_CUST_COMPNM like '%'+'빛' + '%'").Tables[0];
            Assert.Equal("한빛상사", Assert.Single(like.Rows.Cast<DataRow>())[0]);

            // The alias = column form names the result columns CODE_VALUE and CODE_NAME.
            var named = Fill("select CODE_VALUE = PC_ID,CODE_NAME = PC_NAME from SYS_PRODUCT_CATEGORY WHERE PC_ID = 'P2'").Tables[0];
            Assert.Equal("냉장고", named.Rows[0]["CODE_NAME"]);

            Assert.Equal("P1", Fill("select top 1 PC_ID from SYS_PRODUCT_CATEGORY order by PC_ID").Tables[0].Rows[0][0]);
            // isnull turns NULL into 0, and '1000' is converted implicitly, so row 1 must hold
            // 5000 to give 4000. Convert.ToDecimal accepts whatever numeric type comes back.
            Assert.Equal(4000m, Convert.ToDecimal(Fill("select isnull(f_cust_amt,0) - '1000' from N_CUSTOMER where F_SEQ = 1").Tables[0].Rows[0][0]));

            using (var connection = Open())
            {
                new SqlCommand("insert into SYS_PRODUCT_CATEGORY values ('P9', N'임시')", connection).ExecuteNonQuery();
                // DELETE is used without FROM and must report one affected row. It also removes
                // P9, leaving the table as it was.
                Assert.Equal(1, new SqlCommand("DELETE SYS_PRODUCT_CATEGORY WHERE PC_ID = 'P9'", connection).ExecuteNonQuery());
            }
        }
    }
}
