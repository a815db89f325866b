/*
 * Contract for the customer app's server calls: ordering, accepting, rejecting and canceling
 * taxis, resuming orders, nearby and online cars, ratings, chat, feedback, notifications, path
 * evaluation and address lookup in both directions. Every method is asynchronous, and several
 * return tuples.
 */
using Customer.Model;
using Customer.Model.ExchangedMessages;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Customer.Interfaces
{
    public interface ICommunicationManager
    {
        bool IsLocationNational { get; }
        Task<string> AcceptTaxi(string orderIdentifier, string driverIdentifier);
        Task<bool> RejectTaxi(string orderIdentifier);
        /// <summary>
        /// Returns the server reply together with an id string.
        /// </summary>
        Task<(NewOrderResponse response, string id)> SearchTaxi(MyAddress pickupAddress, string destination, string serviceType, string taskID);
        Task<ResumeOrderResponse> ResumeOrder();
        /// <summary>
        /// Returns the car count together with the cars' coordinates.
        /// </summary>
        Task<(int carNumbers, List<GpsCoordinates> carLocations)> CarsInRange(GpsCoordinates coordsToCheckForCars);
        Task<int> TotalCarsOnline();
        Task SendRatingToServer(HistoryTrip historyTrip);
        Task SendChatMessageToDriverForOrder(string orderIdentifier, string messageForCustomer);
        Task SendFeedback(string message);
        Task<bool> GetNotificationFromServer(GpsCoordinates gpsCoordinates);
        Task CancelTaxiOrder(string orderIdentifier);
        Task<string> GetAddressByLocation(GpsCoordinates gpsCoordinates);
        Task<List<MyAddress>> GetLocationsByAddress(GpsCoordinates gpsCoordinates, string streetNameAndNumber);
        Task<bool> IsNationalLocation(GpsCoordinates gpsCoordinates);
        /// <summary>
        /// Returns the path points plus two integers that the tuple leaves unnamed.
        /// </summary>
        Task<(List<GpsCoordinates>, int, int)> EvaluatePathToLocation(GpsCoordinates sourceCoords, GpsCoordinates destinationCoords);
    }
}
