/*
 * Generic envelope pairing a topic string with an untyped payload object.
 */
namespace Customer.Model.ExchangedMessages
{
    public class DataExchangedMessage
    {
        public string Topic { get; set; }
        public object Payload { get; set; }
    }
}
