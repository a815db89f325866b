/*
 * Asks for a payment's status by its identifier.
 */
namespace Customer.Model.ExchangedMessages
{
    public class PaymentStatusRequest
    {
        public string PaymentIdentifier { get; set; }
    }
}
