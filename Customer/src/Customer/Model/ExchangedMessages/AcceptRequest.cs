/*
 * Message naming the device, the order and the car the customer selected.
 */
namespace Customer.Model.ExchangedMessages
{
    public class AcceptRequest
    {
        public string DeviceId { get; set; }
        public string OrderIdentifier { get; set; }
        public string SelectedCarIdentifier { get; set; }
    }
}
