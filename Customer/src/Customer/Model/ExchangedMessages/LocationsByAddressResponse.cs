/*
 * Status reply listing the candidate addresses found for an address.
 */
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class LocationsByAddressResponse : StatusResponse
    {
        public List<MyAddress> Locations { get; set; }
    }
}
