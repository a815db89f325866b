/*
 * Contract for showing notifications, holding the navigation it uses and the push notification id.
 */
using Customer.Model;
using Xamarin.Forms;

namespace Customer.Interfaces
{
    public interface INotificationManager
    {
        INavigation GUINavigation { get; set; }
        string PushNotificationId { get; set; }

        void ShowNotification(Notification notification);
    }
}
