/*
 * Reports the current Xamarin.Forms runtime platform; PlatformName returns "android" for every
 * platform other than iOS.
 */
using Xamarin.Forms;

namespace Customer.Helpers
{ 
    public static class DeviceUtils
    {
        public static bool DeviceIsAndroid => Device.RuntimePlatform == Device.Android;
        public static bool DeviceIsIOS => Device.RuntimePlatform == Device.iOS;
        public static string PlatformName => Device.RuntimePlatform == Device.iOS ? "ios" : "android";
    }
}
