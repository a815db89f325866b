/*
 * Declares the async calls the customer app makes to its server, covering cities, addresses,
 * prices, trips, taxi orders and payment cards, plus paired getters and setters for server and
 * client connection settings. TripManager drives the order calls in sequence: SearchTaxi, then
 * AcceptTaxi or RejectTaxi, and CancelTaxiOrder when the customer cancels an assigned order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Model;
using Customer.Model.ExchangedMessages;
using Customer.Model.Protocols;

namespace Customer.Interfaces
{
    public interface ICommunicationManager
    {
        //initialization
        bool Init();

        //app to server specific methods
        Task<string> GetDefaultCityName();

        Task<List<String>> GetCityList();

        Task<List<Model.Address>> GetAddressSuggestions(string cityName, string partialText);

        Task<Model.Address> GetLocationNameForCoordinates(double latitude, double longitude);

        Task<Trip> GetTripProgress(string tripIdentifier);

        Task<double> GetApproximativePrice(string cityName, string currency, string serviceType, Address source, Address destination);

        Task<Address> ConfirmDestinationAddress(string cityName, Address initialAddress);

        //app to server secure methods
        Task CreateNewOrderFromCurrentLocation(string pickUpAddress);

        /// <summary>
        /// TripManager passes a fresh task ID and drops the result when the returned string differs
        /// from it, so an implementation is expected to return the task ID it was given alongside
        /// the response.
        /// </summary>
        Task<(NewOrderResponse, String)> SearchTaxi(Address pickupAddress, string destinationType, string serviceType, string taskID);

        /// <summary>
        /// TripManager treats the returned string as the host for the order's WebSocket connection,
        /// and an empty string as a failure to accept.
        /// </summary>
        Task<String> AcceptTaxi(string orderIdentifier, string carIdentifier);

        /// <summary>
        /// TripManager awaits this before resetting its trip and returning to the no-order status.
        /// </summary>
        Task RejectTaxi(string orderIdentifier);

        /// <summary>
        /// TripManager calls this after it has already stopped the order's WebSocket connection,
        /// and resets its trip only once this completes.
        /// </summary>
        Task CancelTaxiOrder(string orderIdentifier);

        Task EditTaxiOrder(EditOrderRequest changedParameters);

        Task RateTrip(string orderIdentifier, int ratingValue, bool mergeToDriversTotalRating);

        Task<List<Card>> GetKnownCards();

        Task<Card> RegisterNewCard();

        Task<bool> UpdateDefaultCard(string cardIdentifier);

        Task<bool> RemoveKnownCard(string cardIdentifier);


        Task SendInstantMessageToServer(InstantMessage messageToSend);

        Task<ConfigurationInformation> GetConfigurationInformationFromServer();

        //configuration methods
        void ConfigurationSetMainDeviceUseVariant(string mainDeviceUseVariant);

        /// <summary>
        /// Each ConfigurationGet member is paired with a ConfigurationSet member for the same
        /// setting, declared just above it.
        /// </summary>
        string ConfigurationGetMainDeviceUseVariant();

        void ConfigurationSetServerHost(string serverHost);

        string ConfigurationGetServerHost();

        void ConfigurationSetServerPort(int serverPort);

        int ConfigurationGetServerPort();

        void ConfigurationSetServerUseSSL(bool serverUseSSL);

        bool ConfigurationGetServerUseSSL();

        void ConfigurationSetServerUseUnsecure(bool serverUseUnsecure);

        bool ConfigurationGetServerUseUnsecure();

        void ConfigurationSetServerUseCustomCert(bool serverUseCustomCert);

        bool ConfigurationGetServerUseCustomCert();

        void ConfigurationSetServerCustomCertCN(string serverCustomCN);

        string ConfigurationGetServerCustomCertCN();

        void ConfigurationSetServerCustomCertAuthKey(string serverAuthKey);

        string ConfigurationGetServerCustomCertAuthKey();

        void ConfigurationSetServerCustomCertUnsecuredAuthKey(string serverUnsecuredAuthKey);

        string ConfigurationGetServerCustomCertUnsecuredAuthKey();

        void ConfigurationSetClientHost(string clientHost);

        string ConfigurationGetClientHost();

        void ConfigurationSetClientPortRange(string clientPortRange);

        string ConfigurationGetClientPortRange();

        void ConfigurationSetClientUseSSL(bool clientUseSSL);

        bool ConfigurationGetClientUseSSL();

        void ConfigurationSetClientUseUnsecure(bool clientUseUnsecure);

        bool ConfigurationGetClientUseUnsecure();

        void ConfigurationSetClientCustomCertCN(string clientCustomCN);

        string ConfigurationGetClientCustomCertCN();

        void ConfigurationSetClientCustomCertAuthKey(string clientAuthKey);

        string ConfigurationGetClientCustomCertAuthKey();

        void ConfigurationSetClientCustomCertAuthUnsecuredKey(string clientAuthUnsecuredKey);

        string ConfigurationGetClientCustomCertAuthUnsecuredKey();

    }
}
