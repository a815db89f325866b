/*
 * Wraps a list of notifications that are delivered together in one message.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class BulkNotifications
    {
        public List<Notification> Notifications { get; set; }
    }
}
