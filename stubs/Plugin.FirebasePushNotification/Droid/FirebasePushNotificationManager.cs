// Stand-in for Plugin.FirebasePushNotification's Android part: an intent opened from a push
// message hands its data to the message event.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            if (intent == null || !intent.Extras.ContainsKey("google.message_id"))
                return;
            CrossFirebasePushNotification.Current.ReceiveNotification(intent.Extras.ToDictionary(extra => extra.Key, extra => (object)extra.Value));
        }
    }
}
