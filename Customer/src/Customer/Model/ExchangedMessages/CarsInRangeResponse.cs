/*
 * Server reply with the count and coordinates of cars in range. The count starts at zero and the
 * coordinate list starts empty.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class CarsInRangeResponse
    {
        public CarsInRangeResponse()
        {
            CarsCountInRange = 0;
            CarsCoords = new List<GpsCoordinates>();
        }


        //server=>customer
        public int CarsCountInRange { get; set; }
        public List<GpsCoordinates> CarsCoords { get; set; }
    }
}
