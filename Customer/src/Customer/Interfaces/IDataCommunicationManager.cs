/*
 * Starts and stops a per-order WebSocket link; TripManager starts it after accepting or resuming
 * an order and stops it on boarding or on either kind of cancellation.
 */
using System;
namespace Customer.Interfaces
{
    using Interfaces;
    using Customer.Model.ExchangedMessages;
    using Customer.Model.Protocols;

    public interface IDataCommunicationManager
    {
        void Init(String host, int port, String secKeyHex);

        void StartWebSocketCommunication(String hostWithPrefix, String orderIdentifier);

        void StopWebSocketCommunication();
    }
}
