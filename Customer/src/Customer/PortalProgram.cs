/*
 * Builds and runs the ASP.NET Core portal: it registers MVC, cookie sign-in, DNTCaptcha and an
 * SQLite AppDbContext, and sets the static Encryption passphrase. Before serving requests, it
 * creates and seeds the database on the first start and makes sure the media upload folder exists.
 */
using Data_Access.DB_Context;
using Data_Access.Helper;
using Data_Access.Models.Admin;
using DNTCaptcha.Core;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.EntityFrameworkCore;

namespace Customer
{
    /// <summary>
    /// Starts the web portal: MVC with views, cookie sign-in, the captcha, and the SQLite database,
    /// created with its first rows when it does not exist yet.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            builder.Services.AddControllersWithViews();
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddDbContext<AppDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Portal")));
            // Requests that need a signed-in user but carry no valid cookie are redirected to
            // /Home/Index.
            builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
                .AddCookie(options => options.LoginPath = "/Home/Index");
            builder.Services.AddDNTCaptcha();
            // A missing key gives an empty string, so the static property never holds null.
            Encryption.Passphrase = builder.Configuration["Encryption:Passphrase"] ?? "";

            var app = builder.Build();

            using (var scope = app.Services.CreateScope())
            {
                // AppDbContext is registered as scoped, so outside a request it has to be taken
                // from a scope made here.
                var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                // EnsureCreated is true only when it has just created the database, so Seed runs
                // once; an existing database is neither changed nor seeded again.
                if (db.Database.EnsureCreated())
                    Seed(db);
            }
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Path.Combine(app.Environment.ContentRootPath, "wwwroot", "uploads", "media"));

            app.UseStaticFiles();
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllerRoute(name: "default", pattern: "{controller=Home}/{action=Index}/{id?}");
            app.Run();
        }

        /// <summary>
        /// One account of each kind the login tells apart, and the media of one membership.
        /// </summary>
        static void Seed(AppDbContext db)
        {
            // The accounts cover the active, deleted, inactive (IsActive left false, no
            // membership) and two-factor cases; only Demo and TwoFactor belong to membership 1,
            // whose two media rows are added next.
            db.Customers.AddRange(
                new Customers { CustomerName = "Demo", CustomerEmail = "demo@example.com", CustomerPassword = "demo", IsActive = true, MembershipId = 1 },
                new Customers { CustomerName = "Deleted", CustomerEmail = "deleted@example.com", CustomerPassword = "demo", IsActive = true, IsDeleted = true },
                new Customers { CustomerName = "Inactive", CustomerEmail = "inactive@example.com", CustomerPassword = "demo" },
                new Customers { CustomerName = "TwoFactor", CustomerEmail = "twofactor@example.com", CustomerPassword = "demo", IsActive = true, Enable2Fa = true, MembershipId = 1 });
            db.MediaManager.AddRange(
                new MediaManager { MembershipId = 1, CategoryId = 1, MediaTitle = "Ghid de utilizare", MediaFile = "ghid.pdf" },
                new MediaManager { MembershipId = 1, CategoryId = 2, MediaTitle = "Prezentare", MediaFile = "prezentare.mp4" },
                new MediaManager { MembershipId = 2, CategoryId = 1, MediaTitle = "Alt abonament", MediaFile = "alt.pdf" });
            db.SaveChanges();
        }
    }
}
