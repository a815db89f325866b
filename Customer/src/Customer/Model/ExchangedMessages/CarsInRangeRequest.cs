/*
 * Sends the customer's coordinates to ask which cars are in range.
 */
namespace Customer.Model.ExchangedMessages
{
    public class CarsInRangeRequest
    {
        //customer=>server
        public GpsCoordinates Coords { get; set; }
    }
}
