/*
 * Contract for trip history: listing trips, adding an unrated entry from a Trip, rating and
 * finding entries by identifier, and marking pickup addresses as favorite.
 */
using System.Collections.Generic;
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IHistoryManager
    {
        List<HistoryTrip> AllTripsEntries();

        HistoryTrip AddUnratedTrip(Trip realTrip);

        bool RateTrip(string tripIdentifier, int ratingStars, string ratingMessage);

        void SetPickupAddressAsFavorite(MyAddress address);

        void RemovePickupAddressAsFavorite(MyAddress address);

        HistoryTrip GetHistoryTripByIdentifier(string tripIdentifier);
    }
}
