/*
 * Starts the site end to end for the tests and gives them HTTP and SQL access to it. The
 * constructor picks two free loopback ports and starts SqlServer.dll with the REPAIR schema. It
 * then copies the site folder into a temp work folder, rewrites the port in web.config, and starts
 * WebHost under mono, waiting until each port accepts connections. Tests make page calls through
 * one HttpClient per session and open a new SqlConnection for every query. Dispose kills both
 * processes and removes the work folder, and parallel test runs are switched off assembly-wide
 * because every test shares this one site and database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elderel.Tests
{
    /// <summary>
    /// The repair-service site as its README starts it: the REPAIR database made anew on the SQL
    /// Server stand-in, and the host serving a copy of the site folder whose web.config points at
    /// that stand-in's port.
    /// </summary>
    public sealed class Repair : IDisposable
    {
        /// <summary>
        /// Five levels up from the test binary's folder; the stubs/, examples/ and Customer/ paths
        /// are resolved against it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        readonly List<Process> _processes = new List<Process>();
        /// <summary>
        /// Unique for each fixture, so the data folder and the site copy never collide with those
        /// of another run.
        /// </summary>
        readonly string _work = Path.Combine(Path.GetTempPath(), "elderel-" + Guid.NewGuid().ToString("N"));
        readonly string _connection;
        HttpClient _client;
        string _url;

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which is released again so that a
        /// child process can bind it.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        void Start(string file, string arguments, int port)
        {
            // Output and error are redirected and drained by empty handlers so that a full pipe
            // cannot block the child.
            var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            _processes.Add(process);
            // Tries to connect every 200 ms for up to 30 s; the first connection that succeeds
            // means the server is listening.
            for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { }
            }
            throw new TimeoutException("nothing answers on port " + port);
        }

        public Repair()
        {
            int sql = FreePort(), web = FreePort();
            Start("dotnet", $"stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port {sql} --data {_work}/data --schema REPAIR=Customer/db/elderel.sql", sql);
            string site = Path.Combine(_work, "site");
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "Customer/elderel"), "*", SearchOption.AllDirectories))
            {
                // The file's path relative to the site folder; the +1 skips the separator after
                // the folder name.
                string copy = Path.Combine(site, file.Substring(Path.Combine(Root, "Customer/elderel").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string config = Path.Combine(site, "web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,1433;", $"127.0.0.1,{sql};"));
            // Points at the same port, so Scalar and Sql see exactly the rows the site reads and
            // writes.
            _connection = $"Data Source=127.0.0.1,{sql};Initial Catalog=REPAIR;User ID=elderel;Password=elderel";
            Start("mono", $"examples/WebHost/bin/Debug/net48/WebHost.exe {site} {web}", web);
            _url = $"http://127.0.0.1:{web}/Library/";
            SignOut();
        }

        /// <summary>A new session: the site's open user (user 1 of the call centre).</summary>
        public void SignOut()
        {
            // With redirects off, Redirect can read the 302 Location itself, and the new cookie
            // container drops any signed-in session.
            _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromSeconds(60) };
        }

        /// <summary>
        /// The login page must answer with exactly "OK".
        /// </summary>
        public void SignIn(string userId) => Assert.Equal("OK", Get("Login.aspx?UserID=" + userId));

        public HttpResponseMessage Send(string page, string postedXml = null)
        {
            // A null body means GET; anything else is POSTed as UTF-8 text/xml.
            var request = new HttpRequestMessage(postedXml == null ? HttpMethod.Get : HttpMethod.Post, _url + page);
            if (postedXml != null)
                request.Content = new StringContent(postedXml, Encoding.UTF8, "text/xml");
            return _client.SendAsync(request).Result;
        }

        /// <summary>The page's answer; it must be a 200.</summary>
        public string Get(string page, string postedXml = null)
        {
            var response = Send(page, postedXml);
            string body = response.Content.ReadAsStringAsync().Result;
            // The body is put in the failure message so that an error page shows up in the test
            // output.
            Assert.True(response.StatusCode == HttpStatusCode.OK, page + ": " + body);
            return body;
        }

        /// <summary>Where the page sends the browser on.</summary>
        public string Redirect(string page, string postedXml = null)
        {
            var response = Send(page, postedXml);
            Assert.True(response.StatusCode == HttpStatusCode.Found, page + ": " + response.Content.ReadAsStringAsync().Result);
            // OriginalString keeps the Location exactly as sent, such as
            // "/Library/WebDetailPage.aspx?Source=RepairService&ID=311".
            return response.Headers.Location.OriginalString;
        }

        public object Scalar(string sql)
        {
            using (var connection = new SqlConnection(_connection))
            {
                connection.Open();
                // Returns the first column of the first row, or null for statements that return no
                // rows, such as an INSERT.
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Sql(string sql) => Scalar(sql);

        /// <summary>A finished repair bill of customer 1's air conditioner in the history.</summary>
        public void Bill(string id, string type, string status, DateTime finished, string center = "0301")
        {
            // The bill kind is fixed at 02, and the owner id equals the centre; id "322" gives the
            // code KTWX00000322.
            Sql($"INSERT INTO EB_REPAIR_HISTORY (RP_ID, RP_CODE, RP_CUS_ID, RP_CP_ID, RP_CUSTOMER_TYPE, RP_BILL_KIND, RP_BILL_TYPE, RP_BILL_STATUS, RP_CATEGORY, RP_CENTER_ID, RP_SHOP_ID, RP_OWNER_ID, RP_FINISH_DATE) " +
                $"VALUES ('{id}', 'KTWX{id.PadLeft(8, '0')}', '1', '1', '01', '02', '{type}', '{status}', '01', '{center}', '0501', '{center}', '{finished:yyyy-MM-dd}')");
        }

        public void Dispose()
        {
            foreach (var process in _processes)
            {
                // Kill throws InvalidOperationException when the process has already exited, and
                // that case is ignored.
                try { process.Kill(); } catch (InvalidOperationException) { }
                process.WaitForExit(5000);
            }
            // An IOException is ignored, so files still held open do not fail the test run.
            try { Directory.Delete(_work, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Ties the collection name that test classes use to this fixture, so one Repair is built for
    /// all of them and disposed after the last one.
    /// </summary>
    [CollectionDefinition("Repair")]
    public class RepairCollection : ICollectionFixture<Repair> { }
}
