/*
 * Chat text sent for an order. IsValid rejects a null or empty message, but a whitespace-only
 * message still passes.
 */
namespace Customer.Model.ExchangedMessages
{
    /// <summary>
    /// app=>server=>car
    /// </summary>
    public class ChatMessageToCar
    {
        public string OrderIdentifier { get; set; }
        public string Message { get; set; }


        internal bool IsValid()
        {
            return !string.IsNullOrEmpty(Message);
        }
    }
}
