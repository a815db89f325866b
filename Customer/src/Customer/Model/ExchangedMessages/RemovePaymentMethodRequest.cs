/*
 * Asks to remove a stored card for a given device.
 */
namespace Customer.Model.ExchangedMessages
{
    public class RemovePaymentMethodRequest
    {
        public string DeviceIdentifier { get; set; }
        public string CardIdentifier { get; set; }
    }
}
