/*
 * Reply to a new order. IsValid needs status 0, a non-empty order identifier and at least one
 * proposed car.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class NewOrderResponse : StatusResponse
    {
        public string OrderIdentifier { get; set; }
        public List<Car> ProposedCars { get; set; }
        public bool IsNationalLocation { get; set; }

        internal bool IsValid()
        {
            return StatusCode == 0 && !string.IsNullOrEmpty(OrderIdentifier) && ProposedCars.Count > 0;
        }
    }
}
