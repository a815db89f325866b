/*
 * Answers the INativeCommunicator permission check on Android. The assembly attribute registers it
 * with the Xamarin.Forms DependencyService.
 */
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Customer.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Customer.Droid.NativeAndroidCommunicator))]

namespace Customer.Droid
{
    public class NativeAndroidCommunicator : INativeCommunicator
    {
        public NativeAndroidCommunicator() { }

        public bool CheckPermissions()
        {
            bool accessLocationPermission = false;

            // Either coarse or fine location permission is enough here, unlike MainActivity, which
            // waits for both before requesting updates.
            if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted ||
                  ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
            {
                accessLocationPermission = true;
            }

            return accessLocationPermission;
        }
    }
}
