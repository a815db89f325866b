/*
 * Shows a notification as a modal NotificationModalPage on the navigation held in GUINavigation,
 * which the caller must set beforehand. The push is queued onto the main thread, and the method
 * returns before it runs. Any exception there, including one from a null GUINavigation, is only
 * written to the console.
 */
using System;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.DataBase;
using Customer.Pages;
using Essentials = Xamarin.Essentials;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using Xamarin.Forms;
namespace Customer.Managers
{
	public class NotificationManager : INotificationManager
	{
        private IPersistenceManager _persistenceManager { get; set; }

        public INavigation GUINavigation { get; set; }

        /// <summary>
        /// Starts as an empty string; this class only stores the value.
        /// </summary>
        public string PushNotificationId { get; set; } = "";

        public NotificationManager()
        {
		    _persistenceManager = Xamarin.Forms.DependencyService.Get<IPersistenceManager>();
        }

        public void ShowNotification(Customer.Model.Notification notificationToShow)
        {
            Essentials.MainThread.BeginInvokeOnMainThread(async () => {
                try
                {
                    await GUINavigation.PushModalAsync(new NotificationModalPage(notificationToShow, false));
                }
                catch(Exception e2)
                {
                    System.Console.WriteLine(e2.Message);
                }
            });

        }
    }
}
