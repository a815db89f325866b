/*
 * Trip rating sent with the app version, device and driver details and an entry date; Rating
 * starts at 3.
 */
using System;

namespace Customer.Model.Ratings
{
    public class RatingTrip
    {
        public string RatingIdentifier { get; set; }
        public string AppVer { get; set; }
        public string DeviceIdentifier { get; set; }
        public int Rating { get; set; } = 3;
        public string RatingMessage { get; set; }
        public string DriverName { get; set; }
        public string DriverIdentifier { get; set; }
        public DateTime RateEntryDate_iso { get; set; }
    }
}
