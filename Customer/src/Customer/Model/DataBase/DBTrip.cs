using System;
using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// A history trip stored as JSON, keyed by its order identifier.
    /// </summary>
    public class DBTrip
    {
        [PrimaryKey]
        public string TripIdentifier { get; set; }
        public DateTime TripEntryDate { get; set; }
        public string TripObject { get; set; }
    }
}
