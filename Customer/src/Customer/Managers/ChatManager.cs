/*
 * Holds the chat history for the current order and routes incoming driver messages. The
 * constructor registers this instance as the chat protocol of the data communication manager,
 * which delivers incoming data to MessageForCustomerReceived. Outgoing text goes through the
 * communication manager. ChatProtocol and IsChatPageOnTop decide whether an incoming line is
 * pushed to the chat page or shown as a notification.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Interfaces;
using Customer.Model;
using Plugin.LocalNotification;

namespace Customer.Managers
{
	/// <summary>
	/// Keeps the conversation of the current order with its driver. It is the websocket's chat
	/// protocol: driver lines go to ChatPage while it is on top, and to a local notification
	/// otherwise.
	/// </summary>
	public class ChatManager : IChatManager, IDataCommunicationChatProtocol
	{
        private ICommunicationManager _communicationManager { get; set; }
        private ITripManager _tripManager { get; set; }
        /// <summary>
        /// Adds, clears and replacements all lock on this list object itself.
        /// </summary>
        private readonly List<ConversationModel> _conversation = new List<ConversationModel>();

        public IChatProtocol ChatProtocol { get; set; }
        public bool IsChatPageOnTop { get; set; }
        public List<string> PredefinedMessages { get; } = new List<string>
        {
            "Am ajuns la locul de preluare.",
            "Va rog sa ma asteptati.",
            "Intarzii cateva minute."
        };

        public ChatManager()
        {
            _communicationManager = Xamarin.Forms.DependencyService.Get<ICommunicationManager>();
            _tripManager = Xamarin.Forms.DependencyService.Get<ITripManager>();
            // Because registration happens here, incoming chat data reaches this instance as soon
            // as it is created.
            Xamarin.Forms.DependencyService.Get<IDataCommunicationManager>().DataCommunicationChatProtocol = this;
        }

        public async Task<bool> SendMessage(string orderIdentifier, string messageToSend)
        {
            // Blank identifiers or messages return false without sending; otherwise true is
            // returned once the awaited send finishes.
            if (string.IsNullOrWhiteSpace(orderIdentifier) || string.IsNullOrWhiteSpace(messageToSend))
                return false;

            await _communicationManager.SendChatMessageToDriverForOrder(orderIdentifier, messageToSend);
            return true;
        }

        public void EndConversation()
        {
            lock (_conversation)
            {
                _conversation.Clear();
            }
        }

        public void AddMessageToConversation(ConversationModel message)
        {
            lock (_conversation)
            {
                _conversation.Add(message);
            }
        }

        public List<ConversationModel> GetConversation()
        {
            // Returns the live list, not a copy, so callers see later additions and clears.
            return _conversation;
        }

        /// <summary>
        /// A list is the whole history of a resumed order and replaces the conversation; a single
        /// line comes from the driver.
        /// </summary>
        public void MessageForCustomerReceived(string receivedMessage, List<ConversationModel> conversationModels)
        {
            // A non-null list takes precedence over the text: even an empty list clears the
            // conversation, and receivedMessage is then ignored.
            if (conversationModels != null)
            {
                lock (_conversation)
                {
                    _conversation.Clear();
                    _conversation.AddRange(conversationModels);
                }
                return;
            }

            if (string.IsNullOrEmpty(receivedMessage))
                return;

            var driver = _tripManager.CurrentTrip?.AssignedCar?.Driver;
            AddMessageToConversation(new ConversationModel
            {
                Type = ConversationModel.DriverType,
                Time = DateTime.Now,
                Message = receivedMessage,
                Name = driver?.DriverName != null ? driver.ShortDriverName : ""
            });

            var chatPage = ChatProtocol;
            // Reading ChatProtocol once into a local keeps the null check and the call on the same
            // object.
            if (IsChatPageOnTop && chatPage != null)
            {
                chatPage.MessageReceived(receivedMessage);
            }
            else
            {
                NotificationCenter.Current.Show(new NotificationRequest
                {
                    NotificationId = 202,
                    Title = "Mesaj de la sofer",
                    Description = receivedMessage
                });
            }
        }
	}
}
