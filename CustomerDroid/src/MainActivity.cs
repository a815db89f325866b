/*
 * Hosts the Xamarin.Forms app on Android. It sets up themes, plugins, a notification channel and
 * the SQLite database path, then loads App. Location tracking runs alongside. OnStart asks for
 * coarse and fine location permission, while a polling loop started in OnCreate checks once a
 * second until both are granted. It then subscribes FusedLocationProviderCallback to high-accuracy
 * updates every 2000 ms, which OnDestroy removes. Launch intents and new intents are both handed
 * to the push and local notification plugins.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Gms.Location;
using Android.Gms.Common;
using Plugin.CurrentActivity;
using FormsGestures.Droid;

namespace Customer.Droid
{
    [Activity(Label = "Speed Taxi", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, ResumeWhilePausing = true, ResizeableActivity = false)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Request code sent with the permission request. The result callback forwards every code
        /// to Xamarin.Essentials without checking it.
        /// </summary>
        const int REQUEST_LOCATION = 0;
        private App currentApp;

        /// <summary>
        /// Set once both location permissions are seen. It ends the polling loop in
        /// StartRequestLocationUpdates and is never reset.
        /// </summary>
        private bool _wasLocationGranted { get; set; }

        /// <summary>
        /// These three fields stay null when Google Play services are unavailable.
        /// </summary>
        FusedLocationProviderClient fusedLocationProviderClient;
        LocationCallback locationCallback;
        LocationRequest locationRequest;

        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            string databaseName = "persistence_db.sqlite";
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The database file sits in the app's personal folder, and its full path is handed to
            // the App constructor.
            string path = Path.Combine(folderPath, databaseName);

            // Swaps the splash theme named in the Activity attribute for the base theme before
            // base.OnCreate builds the views.
            SetTheme(Resource.Style.MyTheme_Base);
            base.OnCreate(bundle);

            Xamarin.Essentials.Platform.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            global::Forms9Patch.Droid.Settings.Initialize(this);
            global::Xamarin.FormsGoogleMaps.Init(this, bundle);
            // Registers this activity with the current-activity plugin so other components can
            // reach it.
            CrossCurrentActivity.Current.Activity = this;

            this.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            this.Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
            Plugin.LocalNotification.NotificationCenter.CreateNotificationChannel(new Plugin.LocalNotification.Platform.Droid.NotificationChannelRequest { Importance =  Android.App.NotificationImportance.Max});

            // The servers come with the launch intent, as `am start -e server URL -e resources HOST` gives them.
            Customer.Helpers.ServerSettings.DispatchServerUrl = Intent.GetStringExtra("server") ?? Customer.Helpers.ServerSettings.DispatchServerUrl;
            Customer.Helpers.ServerSettings.ResourcesHost = Intent.GetStringExtra("resources") ?? Customer.Helpers.ServerSettings.ResourcesHost;
            currentApp = new App(path);
            LoadApplication(currentApp);

            if (IsGooglePlayServicesInstalled())
            {
                // High accuracy with a 2000 ms interval and a 2000 ms fastest interval, so fixes
                // arrive at most every two seconds.
                locationRequest = new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy).SetInterval(2000).SetFastestInterval(2000);
                locationCallback = new FusedLocationProviderCallback(this);
                fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(this);
            }

            // Called without await, so the loop runs on its own and OnCreate continues at once.
            StartRequestLocationUpdates();

            Plugin.FirebasePushNotification.FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
            Plugin.LocalNotification.NotificationCenter.NotifyNotificationTapped(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runs on every start but only prompts when either permission is missing.
            RequestLocationPermission();
        }

        protected override void OnDestroy()
        {
            if (fusedLocationProviderClient != null && locationCallback != null)
            {
                // Detaches the callback so no results arrive after the activity is gone.
                fusedLocationProviderClient.RemoveLocationUpdatesAsync(locationCallback);
            }
            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            Plugin.LocalNotification.NotificationCenter.NotifyNotificationTapped(intent);
            // Intents delivered to an already running activity get the same notification handling
            // as the launch intent in OnCreate, in the opposite order.
            Plugin.FirebasePushNotification.FirebasePushNotificationManager.ProcessIntent(this, intent, true);
        }

        void RequestLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted
            || (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation)) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation }, REQUEST_LOCATION);
            }

            this.Window.SetBackgroundDrawable(null);
        }

        async void StartRequestLocationUpdates()
        {
            // Example: if the user grants permission three seconds after launch, about three
            // checks fail and the fourth succeeds and subscribes. One more 1000 ms delay then runs
            // before the loop exits.
            while(!_wasLocationGranted)
            {
              if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessCoarseLocation) == Permission.Granted &&
                 ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
                {
                    _wasLocationGranted = true;
                    // Without Play services the flag is still set, so the loop ends without
                    // subscribing.
                    if (fusedLocationProviderClient != null)
                    {
                        await fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, locationCallback);
                    }
                }

                await Task.Delay(1000);
            }
        }

        bool IsGooglePlayServicesInstalled()
        {
            int queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            // Any result other than Success, resolvable or not, makes this return false.
            if (queryResult == ConnectionResult.Success)
            {
                return true;
            }

            if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
            {
                GoogleApiAvailability.Instance.GetErrorString(queryResult);
            }

            return false;
        }
    }
}
