/*
 * Contract for trip ratings: add an unrated entry, rate it by identifier with stars and a message,
 * and list all entries.
 */
using System.Collections.Generic;
using Customer.Model;
using Customer.Model.Ratings;

namespace Customer.Interfaces
{
    public interface IRatingManager
    {
        RatingTrip AddUnratedTrip();

        bool RateTrip(string ratingIdentifier, int ratingStars, string ratingMessage);

        List<RatingTrip> AllTripsEntries();
    }
}
