/*
 * Wraps a single notification sent to the app.
 */
namespace Customer.Model.ExchangedMessages
{
    public class NotificationResponse
    {
        //session-going-to-customer => app
        public Notification Notification { get; set; }
    }

}
