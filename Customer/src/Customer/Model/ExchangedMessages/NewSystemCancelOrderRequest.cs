/*
 * Asks for the order with this identifier to be cancelled.
 */
namespace Customer.Model.ExchangedMessages
{
    public class NewSystemCancelOrderRequest
    {
        public string OrderIdentifier { get; set; }
    }
}
