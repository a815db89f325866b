/*
 * Serves a site folder through ASP.NET from a console process. Main copies its own assembly into
 * the site's bin folder, has ApplicationHost build a SiteHost inside the site's application
 * domain, and calls Start across that domain boundary. SiteHost's background thread accepts each
 * HttpListener context and queues it on the thread pool. There a ListenerWorkerRequest wraps the
 * context for HttpRuntime.ProcessRequest. The worker request buffers the whole request body first,
 * then writes status, headers and body straight to the listener's response and closes it when the
 * request ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    /// <summary>
    /// Serves a site folder with ASP.NET: an HttpListener on 127.0.0.1 hands each request to the
    /// ASP.NET runtime of the site's application domain.
    /// Usage: mono WebHost.exe SITE_FOLDER [PORT]
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string site = Path.GetFullPath(args[0]);
            // The port defaults to 8080; a second argument that is not a number throws before
            // anything starts.
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            // ASP.NET loads the host's type into the site's domain from the site's bin folder.
            string self = typeof(Program).Assembly.Location;
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            // Overwriting lets a rerun replace the copy left in bin by an earlier run instead of
            // failing on the existing file.
            File.Copy(self, Path.Combine(site, "bin", Path.GetFileName(self)), true);

            // The returned object is a proxy into the site's domain, which the cast accepts
            // because SiteHost derives from MarshalByRefObject; Start and every request run in
            // that domain.
            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
            host.Start($"http://127.0.0.1:{port}/");
            Console.WriteLine($"Serving {site} on http://127.0.0.1:{port}/");
            // The accept thread is a background thread, so Main must block forever to keep the
            // process and the listener alive.
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class SiteHost : MarshalByRefObject
    {
        HttpListener _listener;

        /// <summary>
        /// A null lease never expires, so the proxy in Main and the running listener stay valid
        /// however long the host sits idle.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        public void Start(string prefix)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    // GetContext blocks until a request arrives; queuing the work lets the loop go
                    // straight back to accepting while a slow page is still being served.
                    var context = _listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext context)
        {
            try
            {
                HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // A request that throws before ASP.NET answers ends as an empty 500 response.
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
        }
    }

    /// <summary>
    /// One listener request as ASP.NET reads it, and its answer written back to the listener.
    /// </summary>
    class ListenerWorkerRequest : SimpleWorkerRequest
    {
        readonly HttpListenerContext _context;
        readonly byte[] _body;
        readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        bool _ended;

        /// <summary>
        /// The base class gets the path without its leading slash and the query without '?'; its
        /// TextWriter is unused because every output method below writes to the listener instead.
        /// </summary>
        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            _context = context;
            using (var body = new MemoryStream())
            {
                // The body is read in full here, which is why the preloaded-body methods report
                // the whole body with matching lengths.
                context.Request.InputStream.CopyTo(body);
                _body = body.ToArray();
            }
        }

        public override string GetHttpVerbName() => _context.Request.HttpMethod;
        public override string GetHttpVersion() => "HTTP/" + _context.Request.ProtocolVersion;
        public override string GetUriPath() => _context.Request.Url.AbsolutePath;
        // The file is the path up to its first name with an extension (Library/WebListPage.aspx);
        // what follows is path info (WebService1.asmx/HelloWorld).
        Match FileAndPathInfo => Regex.Match(_context.Request.Url.AbsolutePath, @"^(.*?/[^/]*\.\w+)(/.*)?$");
        /// <summary>
        /// For /WebService1.asmx/HelloWorld the file is /WebService1.asmx and the path info is
        /// /HelloWorld; a path with no extension, such as /images, is all file path with empty path
        /// info.
        /// </summary>
        public override string GetFilePath() => FileAndPathInfo.Success ? FileAndPathInfo.Groups[1].Value : _context.Request.Url.AbsolutePath;
        public override string GetPathInfo() => FileAndPathInfo.Success ? FileAndPathInfo.Groups[2].Value : "";
        public override string GetQueryString() => _context.Request.Url.Query.TrimStart('?');
        public override string GetRawUrl() => _context.Request.RawUrl;
        public override string GetRemoteAddress() => _context.Request.RemoteEndPoint.Address.ToString();
        public override int GetRemotePort() => _context.Request.RemoteEndPoint.Port;
        public override string GetLocalAddress() => _context.Request.LocalEndPoint.Address.ToString();
        public override int GetLocalPort() => _context.Request.LocalEndPoint.Port;
        public override string GetServerName() => _context.Request.Url.Host;
        public override byte[] GetPreloadedEntityBody() => _body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int GetTotalEntityBodyLength() => _body.Length;
        public override int GetPreloadedEntityBodyLength() => _body.Length;

        /// <summary>
        /// The index is turned into the header's name and looked up among the listener's headers,
        /// giving null when the header is absent.
        /// </summary>
        public override string GetKnownRequestHeader(int index) => _context.Request.Headers[GetKnownRequestHeaderName(index)];

        public override string GetUnknownRequestHeader(string name) => _context.Request.Headers[name];

        public override string[][] GetUnknownRequestHeaders()
        {
            var unknown = new List<string[]>();
            foreach (string name in _context.Request.Headers.AllKeys)
                if (GetKnownRequestHeaderIndex(name) < 0)
                    unknown.Add(new[] { name, _context.Request.Headers[name] });
            return unknown.ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _context.Response.StatusCode = statusCode;
            _context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value) => SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // HttpListener manages these two itself: the length goes through ContentLength64, and
            // Transfer-Encoding is left to the listener, which chunks when no length is set.
            if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase))
                _context.Response.ContentLength64 = long.Parse(value);
            else if (string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                return;
            else
                _context.Response.AppendHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) => _context.Response.OutputStream.Write(data, 0, length);

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length];
                int read = file.Read(buffer, 0, buffer.Length);
                _context.Response.OutputStream.Write(buffer, 0, read);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length) => throw new NotSupportedException();

        public override void FlushResponse(bool finalFlush) => _context.Response.OutputStream.Flush();

        public override void EndOfRequest()
        {
            // The flag makes the response close once, even when EndOfRequest is called again.
            if (_ended)
                return;
            _ended = true;
            _context.Response.Close();
        }
    }
}
