/*
 * Requests a card payment in cents for a car, attaching the device identifier, IP address, screen
 * size and time zone.
 */
namespace Customer.Model.ExchangedMessages
{
    public class PaymentRequest
    {
        public string CardIdentifier { get; set; }
        public string CarIdentifier { get; set; }
        public int AmountToPayInCents { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
    }

    public class DeviceInfo
    {
        public string DeviceIdentifier { get; set; }
        public string DeviceIpAddress { get; set; }
        public int DeviceScreenHeight { get; set; }
        public int DeviceScreenWidth { get; set; }
        /// <summary>
        /// An int, unlike the string browser time zone in the authorization body.
        /// </summary>
        public int DeviceTimeZone { get; set; }
    }
}
