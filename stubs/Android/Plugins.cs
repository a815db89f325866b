// Stand-in for the Android parts of Forms9Patch, Xamarin.Forms.GoogleMaps, Plugin.CurrentActivity
// and FormsGestures: each only records the activity it is initialised with.
using Android.App;
using Android.OS;

namespace Forms9Patch.Droid
{
    public static class Settings
    {
        public static Activity Activity { get; private set; }

        public static void Initialize(Activity activity) => Activity = activity;
    }
}

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => IsInitialized = true;
    }
}

namespace Plugin.CurrentActivity
{
    public class CurrentActivityImplementation
    {
        public Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }
}

namespace FormsGestures.Droid
{
    public static class Settings
    {
    }
}
