/*
 * Asks for a path between source and destination coordinates.
 */
namespace Customer.Model.ExchangedMessages
{
    public class PathToLocationRequest
    {
        //session-from-customer
        public GpsCoordinates SourceCoords { get; set; }
        public GpsCoordinates DestinationCoords { get; set; }
    }

}
