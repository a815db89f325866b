/*
 * Chat text received for an order. IsValid accepts any message that is neither null nor empty.
 */
namespace Customer.Model.ExchangedMessages
{
    /// <summary>
    /// server=>app
    /// </summary>
    public class ChatMessageToCustomer
    {
        public string OrderIdentifier { get; set; }
        public string Message { get; set; }


        internal bool IsValid()
        {
            return !string.IsNullOrEmpty(Message);
        }
    }
}
