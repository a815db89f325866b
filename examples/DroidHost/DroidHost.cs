using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Gms.Location;
using Android.OS;
using Customer.Droid;

namespace DroidHost
{
    /// <summary>
    /// Does what Android does for the app and no more: launches MainActivity on the main thread
    /// (created, then started), has the device's GPS report a position, and answers the
    /// permission dialog as the user would.
    /// </summary>
    public static class DroidHost
    {
        /// <summary>
        /// The app's private folder is its home: a new one is a fresh install, the same one a
        /// restart.
        /// </summary>
        public static MainActivity Start(bool grantLocation, string server = "http://127.0.0.1:5080/", double latitude = 44.4271287, double longitude = 26.1002554, string appFolder = null)
        {
            appFolder = appFolder ?? Directory.CreateTempSubdirectory("app-").FullName;
            Environment.SetEnvironmentVariable("HOME", appFolder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", null);
            // Where the app's personal folder lies under its home here.
            Directory.CreateDirectory(Path.Combine(appFolder, "Documents"));

            // A fresh install: nothing granted until the user answers the dialog.
            Application.SetPermission(Android.Manifest.Permission.AccessCoarseLocation, false);
            Application.SetPermission(Android.Manifest.Permission.AccessFineLocation, false);
            LocationServices.DeviceLocation = new Android.Locations.Location(latitude, longitude);

            _grantLocation = grantLocation;
            Activity.PermissionsRequested -= AnswerPermissionDialog;
            Activity.PermissionsRequested += AnswerPermissionDialog;

            MainActivity mainActivity = null;
            Looper.MainLooper.Send(() =>
            {
                mainActivity = new MainActivity();
                mainActivity.Intent.PutExtra("server", server).PutExtra("resources", new Uri(server).Authority);
                mainActivity.PerformCreate(new Bundle());
                mainActivity.PerformStart();
            });
            return mainActivity;
        }

        static bool _grantLocation;

        static void AnswerPermissionDialog(Activity activity, string[] permissions, int requestCode) => Looper.MainLooper.Post(() =>
        {
            foreach (var permission in permissions)
                Application.SetPermission(permission, _grantLocation);
            var results = permissions.Select(p => _grantLocation ? Permission.Granted : Permission.Denied).ToArray();
            activity.OnRequestPermissionsResult(requestCode, permissions, results);
        });

        /// <summary>
        /// The user grants location later, from the system's settings.
        /// </summary>
        public static void GrantLocationInSettings()
        {
            Application.SetPermission(Android.Manifest.Permission.AccessCoarseLocation, true);
            Application.SetPermission(Android.Manifest.Permission.AccessFineLocation, true);
        }

        /// <summary>
        /// Usage: DroidHost [--deny-location] [--server URL] [--location LAT,LON]
        /// The app keeps its data in ~/.droidhost between runs.
        /// </summary>
        public static void Main(string[] args)
        {
            bool grant = !args.Contains("--deny-location");
            double latitude = 44.4271287, longitude = 26.1002554;
            int at = Array.IndexOf(args, "--location");
            if (at >= 0 && at + 1 < args.Length)
            {
                var parts = args[at + 1].Split(',');
                latitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
                longitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
            }

            int serverAt = Array.IndexOf(args, "--server");
            string server = serverAt >= 0 && serverAt + 1 < args.Length ? args[serverAt + 1] : "http://127.0.0.1:5080/";

            var activity = Start(grant, server, latitude, longitude, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".droidhost"));

            string shown = null, alert = null;
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                while (!stop.Wait(500))
                {
                    string page = null, dialog = null;
                    Looper.MainLooper.Send(() =>
                    {
                        var main = Xamarin.Forms.Application.Current?.MainPage;
                        var modal = main?.Navigation.ModalStack.LastOrDefault();
                        page = Describe(main) + (modal != null ? ", modal " + Describe(modal) : "");
                        dialog = activity.ShownDialog?.ToString();
                    });
                    if (page != shown)
                        Console.WriteLine("Main page: " + (shown = page));
                    if (dialog != alert && (alert = dialog) != null)
                        Console.WriteLine("Alert: " + dialog);
                }
            }
            // Ctrl-C leaves the app as the back button does.
            Looper.MainLooper.Send(activity.PerformDestroy);
        }

        static string Describe(Xamarin.Forms.Page page)
        {
            if (page is Xamarin.Forms.MasterDetailPage masterDetail)
                return $"{page.GetType().Name} (master {masterDetail.Master?.GetType().Name}, detail {Describe(masterDetail.Detail)})";
            if (page is Xamarin.Forms.NavigationPage navigation)
                return $"{page.GetType().Name} ({navigation.CurrentPage?.GetType().Name})";
            return page?.GetType().Name;
        }
    }
}
