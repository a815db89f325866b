/*
 * Integration tests that run the customer portal in memory against a fresh database and content
 * folder, then drive it over HTTP the way a browser would. Portal hosts the app and lets a test
 * edit data directly. PortalTests creates a new Portal for each test, so no test sees another's
 * changes. The helpers fetch the home page, solve its arithmetic captcha, and post the login form.
 * Each test then asserts on status codes, Location headers or response bodies.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Data_Access.DB_Context;
using Data_Access.Helper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CustomerPortal.Tests
{
    /// <summary>
    /// The portal on its own database and content folder, through the real pipeline.
    /// </summary>
    public sealed class Portal : WebApplicationFactory<Customer.Program>
    {
        /// <summary>
        /// A new temporary folder is created for every Portal instance and used as the content
        /// root. The database file lives inside it, so each test starts with its own data.
        /// </summary>
        public string Root { get; } = Directory.CreateTempSubdirectory("portal-").FullName;

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(Root);
            // The setting points the connection string at portal.db inside Root, so the host never
            // opens a shared database file.
            builder.UseSetting("ConnectionStrings:Portal", $"Data Source={Path.Combine(Root, "portal.db")}");
            builder.UseSetting("Encryption:Passphrase", "test-passphrase");
            // The test server has no socket: its requests come from this machine, as on Kestrel.
            builder.ConfigureServices(services => services.AddSingleton<IStartupFilter, FromLoopback>());
        }

        /// <summary>
        /// It is registered as an IStartupFilter, so its middleware is added before the
        /// application's own middleware and runs ahead of it on every request.
        /// </summary>
        sealed class FromLoopback : IStartupFilter
        {
            public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
            {
                app.Use((context, nextMiddleware) =>
                {
                    // The ??= only fills in the loopback address when the test server left the
                    // remote address null. A real address is kept.
                    context.Connection.RemoteIpAddress ??= IPAddress.Loopback;
                    return nextMiddleware(context);
                });
                next(app);
            };
        }

        /// <summary>
        /// Redirects are not followed, so tests can assert on the 302 status and the Location
        /// header. The client keeps cookies between calls, which carries the login session from one
        /// request to the next.
        /// </summary>
        public HttpClient Browser() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

        /// <summary>
        /// It resolves the context from a new scope, runs the caller's edit, and saves it. This
        /// changes data behind the back of a logged-in browser without going through HTTP.
        /// </summary>
        public void Change(Action<AppDbContext> change)
        {
            using var scope = Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            change(db);
            db.SaveChanges();
        }
    }

    public class PortalTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new PortalTests for each test, so each test gets its own Portal and
        /// temporary folder.
        /// </summary>
        readonly Portal _portal = new Portal();

        public void Dispose() => _portal.Dispose();

        /// <summary>
        /// It reads the captcha question and its hidden token from the home page. The token is
        /// HTML-decoded because it was taken from the page's markup. For "3 + 4 = ?" the answer is
        /// 7, and rightCaptcha false sends 8 instead.
        /// </summary>
        static async Task<Dictionary<string, string>> LoginForm(HttpClient browser, string email, string password, bool rightCaptcha = true)
        {
            var page = await browser.GetStringAsync("/");
            // The pattern matches one digit on each side of the plus sign only.
            var question = Regex.Match(page, @"(\d) \+ (\d) = \?");
            var token = Regex.Match(page, "name=\"DNTCaptchaText\" value=\"([^\"]+)\"").Groups[1].Value;
            int answer = int.Parse(question.Groups[1].Value) + int.Parse(question.Groups[2].Value);
            return new Dictionary<string, string>
            {
                ["CustomerEmail"] = email,
                ["CustomerPassword"] = password,
                ["DNTCaptchaText"] = WebUtility.HtmlDecode(token),
                ["DNTCaptchaInputText"] = (rightCaptcha ? answer : answer + 1).ToString()
            };
        }

        static async Task<string> Post(HttpClient browser, string url, Dictionary<string, string> fields) =>
            await (await browser.PostAsync(url, new FormUrlEncodedContent(fields))).Content.ReadAsStringAsync();

        /// <summary>
        /// The same form is posted twice: the captcha must be accepted before the login post. The
        /// login reply, a numeric code as text, is returned.
        /// </summary>
        static async Task<string> LogIn(HttpClient browser, string email, string password)
        {
            var form = await LoginForm(browser, email, password);
            Assert.Equal("\"success\"", await Post(browser, "/Home/CaptchaVerification", form));
            return await Post(browser, "/Home/VerifyClientLogin", form);
        }

        [Fact]
        public async Task LoginAnswersEachKindOfAccountAndLogsOut()
        {
            var browser = _portal.Browser();
            // A wrong captcha answer is expected to give "error" before any account check happens.
            Assert.Equal("\"error\"", await Post(browser, "/Home/CaptchaVerification", await LoginForm(browser, "demo@example.com", "demo", rightCaptcha: false)));
            Assert.Equal("2", await LogIn(browser, "nobody@example.com", "demo"));
            Assert.Equal("3", await LogIn(browser, "deleted@example.com", "demo"));
            Assert.Equal("4", await LogIn(browser, "inactive@example.com", "demo"));
            Assert.Equal("5", await LogIn(browser, "demo@example.com", "wrong"));
            Assert.Equal("6", await LogIn(browser, "twofactor@example.com", "demo"));
            // The two-factor case (code 6) must not open a session: the welcome page still
            // redirects.
            Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("/Welcome/Index")).StatusCode);

            Assert.Equal("1", await LogIn(browser, "demo@example.com", "demo"));
            Assert.Contains("Bun venit, Demo", await browser.GetStringAsync("/Welcome/Index"));
            // Once logged in, the root address is expected to redirect to /MediaManager.
            Assert.Equal("/MediaManager", (await browser.GetAsync("/")).Headers.Location!.OriginalString);

            await browser.GetAsync("/Home/Logout");
            Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("/Welcome/Index")).StatusCode);
        }

        [Fact]
        public async Task MediaListIsTheMembershipsInThePagesCategory()
        {
            var browser = _portal.Browser();
            await LogIn(browser, "demo@example.com", "demo");
            var request = new HttpRequestMessage(HttpMethod.Post, "/MediaManager/GetList") { Content = new FormUrlEncodedContent(new Dictionary<string, string>()) };
            // The category is passed only through the Referer header, so the list is expected to
            // be filtered by the category in the referring page's query string.
            request.Headers.Referrer = new Uri("http://localhost/MediaManager/Index?categoryId=2");

            var list = await (await browser.SendAsync(request)).Content.ReadAsStringAsync();

            Assert.Contains("Prezentare", list);
            Assert.DoesNotContain("Ghid", list);
            Assert.DoesNotContain("Alt abonament", list);
        }

        [Fact]
        public async Task AccountTurnedInactiveIsSentToLogout()
        {
            var browser = _portal.Browser();
            await LogIn(browser, "demo@example.com", "demo");
            Assert.Equal(HttpStatusCode.OK, (await browser.GetAsync("/MediaManager/Index")).StatusCode);

            // The edit goes straight to the database while the session cookie is still valid.
            _portal.Change(db => db.Customers.Single(c => c.CustomerEmail == "demo@example.com").IsActive = false);

            // The next page request is expected to redirect to logout, so the active flag is
            // checked on each request and not only at login.
            Assert.Equal("/Home/Logout", (await browser.GetAsync("/MediaManager/Index")).Headers.Location!.OriginalString);
        }

        [Fact]
        public async Task ForgottenPasswordIsResetWithTheLinksKey()
        {
            var browser = _portal.Browser();
            // Each refused email gets its own text reply. Only the valid address gets "OK" and a
            // GAData cookie.
            Assert.Equal("Invalid Email Address", await Post(browser, "/ForgotPassword/SendForgotPasswordLink", new() { ["email"] = "nobody@example.com" }));
            Assert.Equal("Deleted Account", await Post(browser, "/ForgotPassword/SendForgotPasswordLink", new() { ["email"] = "deleted@example.com" }));
            Assert.Equal("Inactive User", await Post(browser, "/ForgotPassword/SendForgotPasswordLink", new() { ["email"] = "inactive@example.com" }));
            var asked = await browser.PostAsync("/ForgotPassword/SendForgotPasswordLink", new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = "demo@example.com" }));
            Assert.Equal("OK", await asked.Content.ReadAsStringAsync());
            Assert.Contains(asked.Headers.GetValues("Set-Cookie"), cookie => cookie.StartsWith("GAData="));

            Assert.Equal("/BadRequest", (await browser.GetAsync("/ResetPassword/Index?key=bad")).Headers.Location!.OriginalString);
            // The key is built the same way the app encrypts query strings. It is escaped for the
            // URL, and its trailing '=' padding is trimmed when posted back.
            string key = Encryption.EncryptQueryString("1");
            Assert.Contains("Parola noua", await browser.GetStringAsync("/ResetPassword/Index?key=" + Uri.EscapeDataString(key)));
            // Resetting with the key for "1" is expected to succeed, while the key for "2" is
            // expected to be answered "Invalid".
            Assert.Equal("OK", await Post(browser, "/ResetPassword/UpdateNewPassword", new() { ["NewPassword"] = "nou", ["key"] = key.TrimEnd('=') }));
            Assert.Equal("Invalid", await Post(browser, "/ResetPassword/UpdateNewPassword", new() { ["NewPassword"] = "nou", ["key"] = Encryption.EncryptQueryString("2").TrimEnd('=') }));

            // After the reset, the old password is expected to give code 5 and the new one code 1.
            Assert.Equal("5", await LogIn(browser, "demo@example.com", "demo"));
            Assert.Equal("1", await LogIn(browser, "demo@example.com", "nou"));
        }

        [Fact]
        public async Task FileIsUploadedAndPagesAreServed()
        {
            var browser = _portal.Browser();
            // It builds a multipart upload of three bytes typed as PDF under the name "a.pdf". The
            // separate fileName field carries the name being tested.
            MultipartFormDataContent Form(string fileName) => new MultipartFormDataContent
            {
                { new ByteArrayContent(new byte[] { 1, 2, 3 }) { Headers = { ContentType = new MediaTypeHeaderValue("application/pdf") } }, "file", "a.pdf" },
                { new StringContent(fileName), "fileName" }
            };
            string media = Path.Combine(_portal.Root, "wwwroot", "uploads", "media");
            // Without a session the upload is refused, and no file is written.
            Assert.Equal(HttpStatusCode.Unauthorized, (await browser.PostAsync("/api/File/upload", Form("../carte.pdf"))).StatusCode);
            Assert.False(File.Exists(Path.Combine(media, "carte.pdf")));
            await LogIn(browser, "demo@example.com", "demo");
            Assert.Equal(HttpStatusCode.BadRequest, (await browser.PostAsync("/api/File/upload", Form("pagina.html"))).StatusCode);
            Assert.False(File.Exists(Path.Combine(media, "pagina.html")));
            // After login, "../carte.pdf" is accepted and the file lands as carte.pdf directly in
            // the media folder. The expected path has no parent step, so the name's directory part
            // is not kept.
            Assert.Equal(HttpStatusCode.OK, (await browser.PostAsync("/api/File/upload", Form("../carte.pdf"))).StatusCode);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(media, "carte.pdf")));

            Assert.Contains("Politica de confidentialitate", await browser.GetStringAsync("/Home/Privacy"));
            Assert.Contains("Cerere gresita", await browser.GetStringAsync("/BadRequest/Index"));
            Assert.Contains("Parola uitata", await browser.GetStringAsync("/ForgotPassword/Index"));
        }
    }
}
