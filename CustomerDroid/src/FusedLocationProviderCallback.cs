/*
 * Receives fused location results and passes the first fix of each batch, as latitude and
 * longitude, into the ICurrentLocationProvider obtained from the Xamarin.Forms DependencyService.
 * MainActivity creates this callback and registers it for updates.
 */
using System.Linq;

using Android.Gms.Location;
using Customer.Interfaces;
using Customer.Model;
using Plugin.CurrentActivity;
using Xamarin.Forms;

namespace Customer.Droid
{
    public class FusedLocationProviderCallback : LocationCallback
    {
        private readonly MainActivity activity;
        private ICurrentLocationProvider _currentLocationProvider { get; set; }

        public FusedLocationProviderCallback(MainActivity activity)
        {
            // Resolved once, at construction. If no implementation is registered it stays null and
            // every result is ignored.
            _currentLocationProvider = DependencyService.Get<ICurrentLocationProvider>();
            this.activity = activity;
        }

        public override void OnLocationAvailability(LocationAvailability locationAvailability)
        {

        }

        public override void OnLocationResult(LocationResult result)
        {
            // Empty batches are skipped, so First below never throws.
            if (_currentLocationProvider != null && result.Locations.Any())
            {
                var firstLocation = result.Locations.First();
                var currentCoordsFromNative = new GpsCoordinates
                {
                    GpsLat = firstLocation.Latitude,
                    GpsLong = firstLocation.Longitude
                };
     
                _currentLocationProvider.SetCoordsFromNative(currentCoordsFromNative);
            }
        }
    }
}
