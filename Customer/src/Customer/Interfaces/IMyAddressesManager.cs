/*
 * Contract for saved addresses: add, remove by pickup address, check membership and list them all.
 */
using System.Collections.Generic;
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IMyAddressesManager
    {
        void AddNewAddress(MyAddress addressToAdd);

        void RemoveAddressByPickupAddress(MyAddress addressToRemove);

        bool IsAddressAmongMyAddresses(MyAddress addressToCheck);

        List<MyAddress> AllMyAddressesEntries();
    }
}
