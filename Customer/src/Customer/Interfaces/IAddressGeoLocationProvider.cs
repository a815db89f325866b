/*
 * Contract for searching addresses by free text, returning the matching MyAddress entries.
 */
using System.Collections.Generic;
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IAddressGeoLocationProvider
    {
        List<MyAddress> SearchForAddress(string addressToSearch);
    }
}
