/*
 * Callback contract that receives a message for the customer together with the conversation list.
 */
using Customer.Model;
using System.Collections.Generic;

namespace Customer.Interfaces
{
    public interface IDataCommunicationChatProtocol
    {
        void MessageForCustomerReceived(string receivedMessage, List<ConversationModel> conversationModels);
    }
}
