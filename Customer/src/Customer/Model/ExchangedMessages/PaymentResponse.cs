/*
 * Status reply with a redirect URL and the payment's identifier.
 */
namespace Customer.Model.ExchangedMessages
{
    public class PaymentResponse : StatusResponse
    {
        public string RedirectURL { get; set; }
        public string PaymentIdentifier { get; set; }
    }
}
