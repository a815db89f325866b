/*
 * Returns a new, empty list of addresses for any search string, without reading the string.
 */
using System.Collections.Generic;


using Customer.Interfaces;
using Customer.Model;
using Customer.Helpers;

namespace Customer.Providers
{
    public class AddressGeoLocationProvider : IAddressGeoLocationProvider
    {
        public List<MyAddress> SearchForAddress(string addressToSearch)
        {
            return new List<MyAddress>();
        }
    }
}
