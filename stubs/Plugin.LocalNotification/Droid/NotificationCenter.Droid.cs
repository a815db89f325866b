// Stand-in for Plugin.LocalNotification's Android part: the notification channel and the tap on
// a shown notification.
using Android.App;
using Android.Content;

namespace Plugin.LocalNotification.Platform.Droid
{
    public class NotificationChannelRequest
    {
        public string Id { get; set; } = "Plugin.LocalNotification.GENERAL";
        public NotificationImportance Importance { get; set; } = NotificationImportance.Default;
    }
}

namespace Plugin.LocalNotification
{
    public partial class NotificationCenter
    {
        public const string ReturnRequest = "Plugin.LocalNotification.RETURN_REQUEST";

        public static Platform.Droid.NotificationChannelRequest Channel { get; private set; }

        public static bool CreateNotificationChannel(Platform.Droid.NotificationChannelRequest request)
        {
            Channel = request;
            return true;
        }

        /// <summary>
        /// An intent from a tapped notification carries its id; the notification leaves the bar.
        /// </summary>
        public static bool NotifyNotificationTapped(Intent intent)
        {
            if (intent == null || !intent.Extras.TryGetValue(ReturnRequest, out var id) || !int.TryParse(id, out var notificationId))
                return false;
            lock (Current.Shown)
            {
                Current.Shown.RemoveAll(shown => shown.NotificationId == notificationId);
            }
            return true;
        }
    }
}
