/*
 * Rejects an order, naming the device and the order identifier.
 */
namespace Customer.Model.ExchangedMessages
{
    public class RejectRequest
    {
        public string DeviceId { get; set; }

        public string OrderIdentifier { get; set; }
    }
}
