/*
 * Status reply with an estimated price in cents, a distance in meters and the path's coordinates.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class PathToLocationResponse : StatusResponse
    {
        public int EstimatedPriceInCents { get; set; }
        public int DistanceInMeters { get; set; }
        public List<GpsCoordinates> PathCoords { get; set; }
    }

}
