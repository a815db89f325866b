/*
 * Contract for chatting with a driver: it sends a message for an order, keeps the conversation
 * list, offers predefined messages and holds a protocol that receives incoming text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IChatManager
    {
        IChatProtocol ChatProtocol { get; set; }
        bool IsChatPageOnTop { get; set; }
        List<string> PredefinedMessages { get; }

        Task<bool> SendMessage(string orderIdentifier, string messageToSend);

        void EndConversation();
        void AddMessageToConversation(ConversationModel message);
        List<ConversationModel> GetConversation();
    }
}
