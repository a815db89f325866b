/*
 * Carries a car's coordinates. IsValid requires them to be present, with latitude and longitude
 * both above 1.
 */
namespace Customer.Model.ExchangedMessages
{
    public class CarLocationForCustomer
    {
        public GpsCoordinates CarCoords { get; set; }

        internal bool IsValid()
        {
            return CarCoords != null && CarCoords.GpsLat > 1 && CarCoords.GpsLong > 1;
        }
    }
}
