/*
 * Asks for the initial status of a payment by its identifier.
 */
namespace Customer.Model.ExchangedMessages
{
    public class InitialPaymentStatusRequest
    {
        public string PaymentIdentifier { get; set; }
    }
}
