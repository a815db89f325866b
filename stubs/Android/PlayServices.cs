// Stand-in for Google Play Services (base and location) on the device: the fused location
// client hands the device's GPS position to its callback at the requested interval.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Locations
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Android.Gms.Common
{
    using Android.Content;

    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// In this stub every device reports Success; Google Play Services checks the device and
        /// can report codes such as SERVICE_MISSING.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Location
{
    using Android.App;
    using Android.Locations;
    using Android.OS;

    public class LocationRequest
    {
        public const int PriorityHighAccuracy = 100;

        public int Priority { get; private set; }
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; }

        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
    }

    public class LocationAvailability
    {
        public bool IsLocationAvailable { get; internal set; }
    }

    public class LocationResult
    {
        internal LocationResult(IList<Location> locations) { Locations = locations; }
        public IList<Location> Locations { get; }
    }

    public abstract class LocationCallback
    {
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public class FusedLocationProviderClient
    {
        readonly Dictionary<LocationCallback, Timer> _updates = new Dictionary<LocationCallback, Timer>();

        /// <summary>
        /// Delivers the device's position on the main thread at the request's interval, while the
        /// device has a fix.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback)
        {
            var interval = TimeSpan.FromMilliseconds(Math.Max(request.Interval, 1));
            // This stub ignores Priority and FastestInterval, and registering a callback twice
            // makes Dictionary.Add throw, whereas the fused location client replaces the earlier
            // request for that callback.
            _updates.Add(callback, new Timer(_ =>
            {
                var fix = LocationServices.DeviceLocation;
                Looper.MainLooper.Post(() =>
                {
                    callback.OnLocationAvailability(new LocationAvailability { IsLocationAvailable = fix != null });
                    if (fix != null)
                        callback.OnLocationResult(new LocationResult(new List<Location> { fix }));
                });
            }, null, TimeSpan.Zero, interval));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops the updates that the callback was given.
        /// </summary>
        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            if (_updates.Remove(callback, out var timer))
                timer.Dispose();
            return Task.CompletedTask;
        }
    }

    public static class LocationServices
    {
        /// <summary>
        /// Where the device's GPS puts it; null while it has no fix.
        /// </summary>
        public static Location DeviceLocation { get; set; }

        public static FusedLocationProviderClient GetFusedLocationProviderClient(Activity activity) => new FusedLocationProviderClient();
    }
}
