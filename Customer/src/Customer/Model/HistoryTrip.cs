/*
 * Past trip record with pickup, assigned car, destination, duration and the customer's rating.
 */
using System;

namespace Customer.Model
{
    public class HistoryTrip
    {
        public string OrderIdentifier { get; set; }
        public MyAddress PickupAddress { get; set; }
        public bool PickupAddressIsInFavorites { get; set; }
        public Car AssignedCar { get; set; }
        public string Destination { get; set; }
        /// <summary>
        /// Rating starts at 4 and the duration at 1 minute until they are set otherwise.
        /// </summary>
        public int Rating { get; set; } = 4;
        public int TripDurationInMinutes { get; set; } = 1;
        public bool RatingProvided { get; set; }
        public string RatingMessage { get; set; }
        public DateTime TripEntryDate_iso { get; set; }
    }
}
