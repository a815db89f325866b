/*
 * Starts the customer site for end-to-end tests and drives its WebForms pages like a browser.
 * `Site` loads the database schema, starts the process on the proxy port, then starts the web host
 * with `http_proxy` set to it. It waits for each port to answer before the next step and keeps
 * every child process so `Dispose` can kill them. `Browser` keeps the last page it received and
 * builds each postback from that page's hidden, text and checked radio inputs plus the caller's
 * fields, so every `Post` depends on the one before it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomerWeb.Tests
{
    /// <summary>
    /// The site as its README starts it: its databases made anew from the schema, the outside
    /// services' stand-in, and the host serving the site folder with http_proxy pointing at it.
    /// MariaDB itself is started by .ci/run.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Five levels up from the test binaries' folder, e.g. from
        /// tests/CustomerWeb.Tests/bin/Debug/&lt;framework&gt;/ to the repository root; the schema
        /// path, the started programs and their working directory are all relative to it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// Every child started through `Start`, in start order; `Dispose` walks this list.
        /// </summary>
        readonly List<Process> _processes = new List<Process>();

        public string Url { get; }

        /// <summary>
        /// Binding to port 0 makes the system pick an unused loopback port; the listener is stopped
        /// at once so the child process can bind that number itself.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts a child in `Root`. When `proxy` is given, `http_proxy` is set in that child's
        /// environment only, not in the test process.
        /// </summary>
        Process Start(string file, string arguments, string proxy = null)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root };
            if (proxy != null)
                start.EnvironmentVariables["http_proxy"] = proxy;
            var process = Process.Start(start);
            // Both streams are redirected and read asynchronously into empty handlers, so the
            // output is drained and discarded and a chatty child cannot fill a pipe and stall.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            _processes.Add(process);
            return process;
        }

        /// <summary>
        /// Polls every 200 ms for up to 30 s. The first accepted TCP connection counts as ready,
        /// and the client is disposed on return.
        /// </summary>
        static void WaitForPort(int port)
        {
            for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { }
            }
            throw new TimeoutException("nothing answers on port " + port);
        }

        /// <summary>
        /// The order matters: the schema must load before anything queries it, and the proxy must
        /// answer before the host is given its address. `Url` is set last, so a constructed `Site`
        /// is already serving.
        /// </summary>
        public Site()
        {
            var schema = Process.Start(new ProcessStartInfo("bash", $"-c \"mariadb < '{Root}/Customer/db/web.sql'\"") { UseShellExecute = false });
            schema.WaitForExit();
            // A non-zero exit from the schema load fails the fixture, so no test runs against a
            // half-built database.
            Assert.Equal(0, schema.ExitCode);

            int proxy = FreePort(), web = FreePort();
            Start("dotnet", $"stubs/WebServices/bin/Debug/net10.0/WebServices.dll --port {proxy}");
            WaitForPort(proxy);
            Start("mono", $"examples/WebHost/bin/Debug/net48/WebHost.exe Customer/web {web}", $"http://127.0.0.1:{proxy}");
            WaitForPort(web);
            Url = $"http://127.0.0.1:{web}/";
        }

        public void Dispose()
        {
            foreach (var process in _processes)
            {
                // `Kill` throws `InvalidOperationException` for a process that has already exited;
                // that case is ignored so the remaining children are still killed.
                try { process.Kill(); } catch (InvalidOperationException) { }
            }
        }
    }

    /// <summary>
    /// A browser on one WebForms page: it posts the page's own hidden fields back with the
    /// fields the user changed.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// One client serves the first GET and every later POST of this page.
        /// </summary>
        readonly HttpClient _http = new HttpClient();
        readonly string _url;

        /// <summary>
        /// The last response body; `Post` and `Options` read from it, so they see the state after
        /// the most recent request.
        /// </summary>
        public string Page { get; private set; }

        public Browser(string url)
        {
            _url = url;
            Page = _http.GetStringAsync(url).Result;
        }

        /// <summary>
        /// A one-off GET with a fresh client and no page state, blocking on `.Result`.
        /// </summary>
        public static string Get(string url) => new HttpClient().GetStringAsync(url).Result;

        /// <summary>
        /// The regexes expect the attribute order the pages render: hidden as type, name, id,
        /// value, and text as name, type, value. Checkboxes and selects are not carried over, so
        /// callers pass them each time, as the tests do with `cmbCustHead`. Caller fields are
        /// applied last and win. Example: passing `__EVENTTARGET`="cmbCustHead" imitates that
        /// drop-down's auto-postback.
        /// </summary>
        public string Post(Dictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match hidden in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[hidden.Groups[1].Value] = HttpUtility.HtmlDecode(hidden.Groups[2].Value);
            foreach (Match text in Regex.Matches(Page, "<input name=\"([^\"]+)\" type=\"text\" value=\"([^\"]*)\""))
                form[text.Groups[1].Value] = HttpUtility.HtmlDecode(text.Groups[2].Value);
            foreach (Match radio in Regex.Matches(Page, "<input[^>]*type=\"radio\"[^>]*checked[^>]*>"))
                form[Regex.Match(radio.Value, "name=\"([^\"]+)\"").Groups[1].Value] = Regex.Match(radio.Value, "value=\"([^\"]+)\"").Groups[1].Value;
            foreach (var field in fields)
                form[field.Key] = field.Value;
            Page = _http.PostAsync(_url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
            return Page;
        }

        /// <summary>
        /// The options of a list box or drop-down, as (text, value).
        /// </summary>
        public List<Tuple<string, string>> Options(string id)
        {
            // `id` is placed into the pattern unescaped. The lazy `.*?` with `Singleline` stops at
            // the first `</select>` after that tag, even across lines. If no such select exists,
            // the group is empty and the result is an empty list.
            var list = Regex.Match(Page, "<select[^>]*id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            var options = new List<Tuple<string, string>>();
            // Only options that carry a value attribute are read; text and value are HTML-decoded
            // and returned text first.
            foreach (Match option in Regex.Matches(list, "<option[^>]*value=\"([^\"]*)\"[^>]*>([^<]*)</option>"))
                options.Add(Tuple.Create(HttpUtility.HtmlDecode(option.Groups[2].Value), HttpUtility.HtmlDecode(option.Groups[1].Value)));
            return options;
        }
    }
}
