/*
 * Keeps a WebSocket open to an endpoint for one order and turns the server's topic messages into
 * calls on three optional listener properties, plus local notifications.
 * StartWebSocketCommunication stores the URI and connects, and StopWebSocketCommunication clears
 * it and closes the client. A disconnect or a failed start leads, after 3 s, to a new attempt with
 * the stored URI; clearing the URI ends that cycle. Each incoming frame is a JSON envelope whose
 * Topic decides how its Payload is parsed and which listener receives it.
 */
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.ExchangedMessages;
using Customer.Views;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using System;
using System.Text;
using System.Threading.Tasks;
using WatsonWebsocket;
using Xamarin.Essentials;

namespace Customer.Managers
{
    public class DataCommunicationManager : IDataCommunicationManager
    {
        /// <summary>
        /// These names are compared exactly with DataExchangedMessage.Topic; a frame whose topic
        /// matches none of them is ignored.
        /// </summary>
        private const string TOPIC_RECEIVE_CARLOCATION = "carlocation";
        private const string TOPIC_RECEIVE_CARAPPROACHING = "approaching";
        private const string TOPIC_RECEIVE_CARCANCELED = "canceled";
        private const string TOPIC_RECEIVE_CARARRIVED = "arrived";
        private const string TOPIC_RECEIVE_ORDERSESSION = "ordersession";
        private const string TOPIC_RECEIVE_UNKNOWNSESSION = "unknownsession";
        private const string TOPIC_RECEIVE_MESSAGETOCUSTOMER = "messagetocustomer";

        private WatsonWsClient _wsClient;
        private Uri _uri;

        public IDataCommunicationCarLocationProtocol DataCommunicationCarLocationProtocol { get; set; }
        public IDataCommunicationChatProtocol DataCommunicationChatProtocol { get; set; }
        public IDataCommunicationTripStatusProtocol DataCommunicationTripStatusProtocol { get; set; }

        public DataCommunicationManager()
        {
        }

        public void StartWebSocketCommunication(string host, string orderIdentifier)
        {
            // The host is joined with no separator. A host ending in "/" and order A1 give a path
            // ending in connect/A1; without that slash, "connect" is glued to the host's last
            // segment.
            _uri = new Uri(host + "connect/" + orderIdentifier);
            InitWebSocketConnection();
        }

        public void StopWebSocketCommunication()
        {
            // The stored URI goes too, so no reconnect follows the close.
            _uri = null;
            _wsClient?.Stop();
            _wsClient = null;
        }

        private void InitWebSocketConnection()
        {
            try
            {
                // Nothing starts without internet access, or after StopWebSocketCommunication has
                // cleared the URI.
                if (Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    if (_uri != null)
                    {
                        // Each attempt builds a fresh client and replaces the previous reference,
                        // then wires the three handlers before calling Start.
                        _wsClient = new WatsonWsClient(_uri);
                        _wsClient.ServerConnected = ServerConnected;
                        _wsClient.ServerDisconnected = ServerDisconnected;
                        _wsClient.MessageReceived = MessageReceived;
                        _wsClient.Start();
                    }
                }
            }
            catch
            {
                // A client that fails to start is tried again, as after a disconnect.
                _ = ReconnectToServer();
            }
        }

        /// <summary>
        /// Decodes the frame as UTF-8 JSON and branches on Topic. The Payload is turned back into
        /// JSON text with ToString and parsed again into that topic's own type; a listener that is
        /// null is skipped.
        /// </summary>
        async Task MessageReceived(byte[] data)
        {
            string dataString = Encoding.UTF8.GetString(data);
            Console.WriteLine("Client: message from server: " + dataString);

            var message = JsonConvert.DeserializeObject<DataExchangedMessage>(dataString);
            if (message.Topic == TOPIC_RECEIVE_CARLOCATION)
            {
                var carLocationForCustomer = JsonConvert.DeserializeObject<CarLocationForCustomer>(message.Payload.ToString());
                if (carLocationForCustomer != null && carLocationForCustomer.IsValid())
                {
                    if (DataCommunicationCarLocationProtocol != null)
                    {
                        DataCommunicationCarLocationProtocol.CarLocationUpdateReceived(carLocationForCustomer.CarCoords);
                    }
                }
            }
            else if (message.Topic == TOPIC_RECEIVE_MESSAGETOCUSTOMER)
            {
                var chatMessageToCustomer = JsonConvert.DeserializeObject<ChatMessageToCustomer>(message.Payload.ToString());
                if (chatMessageToCustomer != null && chatMessageToCustomer.IsValid())
                {
                    if (DataCommunicationChatProtocol != null)
                    {
                        DataCommunicationChatProtocol.MessageForCustomerReceived(chatMessageToCustomer.Message, null);
                    }
                }
            }
            else if (message.Topic == TOPIC_RECEIVE_ORDERSESSION)
            {
                var resumedOrderSession = JsonConvert.DeserializeObject<ResumedOrderSession>(message.Payload.ToString());
                if (resumedOrderSession != null)
                {
                    // The car position is passed on only if both coordinates exceed 1, so an empty
                    // (0, 0) position is dropped.
                    if (resumedOrderSession.CarCoords != null && resumedOrderSession.CarCoords.GpsLat > 1 && resumedOrderSession.CarCoords.GpsLong > 1)
                    {
                        if (DataCommunicationCarLocationProtocol != null)
                        {
                            DataCommunicationCarLocationProtocol.CarLocationUpdateReceived(resumedOrderSession.CarCoords);
                        }
                    }
                    // The stored history goes to the chat listener as one list, with an empty
                    // string in place of a single message.
                    if (resumedOrderSession.ChatHistory.Count > 0)
                    {
                        if (DataCommunicationChatProtocol != null)
                        {
                            DataCommunicationChatProtocol.MessageForCustomerReceived("", resumedOrderSession.ChatHistory);
                        }
                    }
                    // Arrival takes precedence: a session marked both arrived and approaching
                    // reports only arrival.
                    if (resumedOrderSession.HasArrived)
                    {
                        if (DataCommunicationTripStatusProtocol != null)
                        {
                            DataCommunicationTripStatusProtocol.InOrderTripStatusChanged(EnumTripStatus.CarArrived);
                        }
                        CarArrived();
                    }
                    else if (resumedOrderSession.IsApproaching)
                    {
                        CarApproaching();
                    }
                }
            }
            else if (message.Topic == TOPIC_RECEIVE_CARAPPROACHING)
            {
                CarApproaching();
            }
            else if (message.Topic == TOPIC_RECEIVE_CARCANCELED)
            {
                if (DataCommunicationTripStatusProtocol != null)
                {
                    DataCommunicationTripStatusProtocol.InOrderTripStatusChanged(EnumTripStatus.DriverCanceled);
                }
            }
            else if (message.Topic == TOPIC_RECEIVE_CARARRIVED)
            {
                if (DataCommunicationTripStatusProtocol != null)
                {
                    DataCommunicationTripStatusProtocol.InOrderTripStatusChanged(EnumTripStatus.CarArrived);
                }
                CarArrived();
            }
            else if (message.Topic == TOPIC_RECEIVE_UNKNOWNSESSION)
            {

            }
        }

        async Task ServerConnected()
        {
            Console.WriteLine("Client: connected to server");
        }

        /// <summary>
        /// Every disconnect schedules a reconnect; the attempt stops only when the stored URI has
        /// been cleared.
        /// </summary>
        async Task ServerDisconnected()
        {
            Console.WriteLine("Client: disconnected from server");
            await ReconnectToServer();
        }

        /// <summary>
        /// Waits 3 s and then tries a fresh connection. Because InitWebSocketConnection catches its
        /// own start errors and schedules another attempt, retries repeat every 3 s while starts
        /// keep failing.
        /// </summary>
        async Task ReconnectToServer()
        {
            await Task.Delay(3000);
            try
            {
                InitWebSocketConnection();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Reconnect attempt.");
            }
        }

        private async void CarApproaching()
        {
            // The fixed IDs 201 and 200 keep the approaching and arrived notices apart from each
            // other.
            var notification = new NotificationRequest
            {
                NotificationId = 201,
                Title = "Sofer in apropiere",
                Description = "Soferul este in apropiere. Va rugam sa va pregatiti."
            };
            NotificationCenter.Current.Show(notification);
        }

        private async void CarArrived()
        {
            var notification = new NotificationRequest
            {
                NotificationId = 200,
                Title = "Soferul a ajuns",
                Description = "Soferul a ajuns la dumneavoastra. Va rugam sa va indreptati catre masina."
            };
            NotificationCenter.Current.Show(notification);
        }

        private async void CarCanceled()
        {
            var notification = new NotificationRequest
            {
                NotificationId = 404,
                Title = "Comanda Anulata",
                Description = "Soferul dumneavoastra a anulat comanda. Ne pare rau!",
            };
            NotificationCenter.Current.Show(notification);
        }
    }
}
