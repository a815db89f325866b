/*
 * Latitude and longitude pair used by addresses, cars and path messages.
 */
namespace Customer.Model
{
    public class GpsCoordinates
    {
        public double GpsLat { get; set; }
        public double GpsLong { get; set; }
    }
}
