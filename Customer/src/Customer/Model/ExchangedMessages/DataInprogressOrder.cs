/*
 * Progress update for a running order: approach and arrival flags, the car's coordinates and the
 * order's chat messages.
 */
namespace Customer.Model.ExchangedMessages
{
    public class DataInprogressOrder
    {
        //customer=>server
        public string OrderIdentifier { get; set; }
        //car=>server
        public bool IsApproaching { get; set; }
        public bool HasArrived { get; set; }
        public GpsCoordinates CarCoords { get; set; }
        public OrderChat ChatMessages { get; set; }
    }
}
