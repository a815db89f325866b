/*
 * Reply for resuming an order, with the assigned car, pickup address, acceptance time and data
 * connector. IsValid needs status 0, an order identifier and an assigned car.
 */
using System;

namespace Customer.Model.ExchangedMessages
{
    public class ResumeOrderResponse : StatusResponse
    {
        internal bool IsValid()
        {
            return StatusCode == 0 && !string.IsNullOrEmpty(OrderIdentifier) && AssignedCar != null;
        }

        //session-going-to-customer
        public Car AssignedCar { get; set; }
        public MyAddress PickupAddress { get; set; }
        public string OrderIdentifier { get; set; }
        public DateTime OrderAcceptedEntryDate { get; set; }

        public DataConnector DataConnector { get; set; }
    }
}
