// Stand-in for Plugin.LocalNotification (not served by NuGet here): shows a notification by
// keeping it in the device's list of shown notifications, the way a status bar would list it.
using System.Collections.Generic;

namespace Plugin.LocalNotification
{
    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public partial class NotificationCenter
    {
        public static NotificationCenter Current { get; } = new NotificationCenter();

        /// <summary>
        /// What is on the status bar: a request with an id already shown replaces it.
        /// </summary>
        public List<NotificationRequest> Shown { get; } = new List<NotificationRequest>();

        public bool Show(NotificationRequest request)
        {
            lock (Shown)
            {
                Shown.RemoveAll(shown => shown.NotificationId == request.NotificationId);
                Shown.Add(request);
            }
            return true;
        }
    }
}
