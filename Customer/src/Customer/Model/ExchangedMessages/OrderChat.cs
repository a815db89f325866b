/*
 * Holds an order's chat as a list of entries, each with an identifier, a source and a text. The
 * list starts empty.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class OrderChat
    {
        public List<ChatEntry> Messages { get; set; }


        public OrderChat()
        {
            Messages = new List<ChatEntry>();
        }
    }

    public class ChatEntry
    {
        public string EntryIdentifier { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
    }
}
