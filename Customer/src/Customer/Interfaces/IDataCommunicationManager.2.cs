/*
 * Contract for the web socket link: it starts with a host and an order identifier, stops
 * explicitly, and has three listener properties for trip status, car location and chat.
 */
namespace Customer.Interfaces
{
    public interface IDataCommunicationManager
    {
        IDataCommunicationTripStatusProtocol DataCommunicationTripStatusProtocol { get; set; }
        IDataCommunicationCarLocationProtocol DataCommunicationCarLocationProtocol { get; set; }
        IDataCommunicationChatProtocol DataCommunicationChatProtocol { get; set; }

        void StartWebSocketCommunication(string host, string orderIdentifier);
        void StopWebSocketCommunication();
    }
}
