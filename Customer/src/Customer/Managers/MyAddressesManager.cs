/*
 * Manages saved addresses, stored as MyAddress objects serialized to JSON inside DBAddress rows.
 * It also keeps an in-memory list, rebuilt from storage in the constructor, after each successful
 * add and after each removal. Listing and duplicate checks read only that list, so rows written
 * elsewhere appear only after the next reload. Addresses count as equal when MyAddress.SameAs says
 * so.
 */
using System;
using System.Collections.Generic;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.DataBase;
using Newtonsoft.Json;

namespace Customer.Managers
{
	public class MyAddressesManager : IMyAddressesManager
	{
        private IPersistenceManager _persistenceManager { get; set; }

        private List<MyAddress> _cachedAddresses = new List<MyAddress>();

		public MyAddressesManager()
		{
            _persistenceManager = Xamarin.Forms.DependencyService.Get<IPersistenceManager>();
            ReloadAddressesFromPersistence();
		}

        /// <summary>
        /// Returns the cached list itself, not a copy. Each reload swaps in a new list, so a caller
        /// holding an older reference keeps the old contents.
        /// </summary>
        public List<MyAddress> AllMyAddressesEntries()
        {
            return _cachedAddresses;
        }

        /// <summary>
        /// Does nothing if the cache already holds a matching address. The new row gets a random
        /// GUID in "N" format, 32 hex digits with no hyphens, as its identifier. The cache is
        /// reloaded only when UpsertAddress reports success.
        /// </summary>
        public void AddNewAddress(MyAddress addressToAdd)
        {
            if (IsAddressAmongMyAddresses(addressToAdd))
                return;
            DBAddress dbAddress = new DBAddress { AddressEntryDate = DateTime.Now,
                AddressIdentifier = Guid.NewGuid().ToString("N"),
                AddressObject = JsonConvert.SerializeObject(addressToAdd)
            };
            if (_persistenceManager.UpsertAddress(dbAddress))
            {
                ReloadAddressesFromPersistence();
            }
        }

        public void RemoveAddressByPickupAddress(MyAddress addressToRemove)
        {
            // Scans the stored rows rather than the cache, so every matching row is removed,
            // duplicates included, each by its own identifier.
            foreach (DBAddress addressEntry in _persistenceManager.AllAddressEntries())
            {
                MyAddress myAddressEntry = JsonConvert.DeserializeObject<MyAddress>(addressEntry.AddressObject);
                if (myAddressEntry.SameAs(addressToRemove))
                {
                    _persistenceManager.RemoveAddressByIdentifier(addressEntry.AddressIdentifier);
                }
            }
            ReloadAddressesFromPersistence();
        }

        /// <summary>
        /// Builds a new list and swaps it in at the end, skipping rows that fail to parse or parse
        /// to null.
        /// </summary>
        private void ReloadAddressesFromPersistence()
        {
            List<DBAddress> databaseEntries = _persistenceManager.AllAddressEntries();
            List<MyAddress> myAddresses = new List<MyAddress>();
            foreach (DBAddress entryItem in databaseEntries)
            {
                try
                {
                    MyAddress myAddress = JsonConvert.DeserializeObject<MyAddress>(entryItem.AddressObject);
                    if (myAddress != null)
                        myAddresses.Add(myAddress);
                }
                catch { }
            }
            _cachedAddresses = myAddresses;
        }

        public bool IsAddressAmongMyAddresses(MyAddress addressToCheck)
        {
            foreach (MyAddress myAddress in _cachedAddresses)
            {
                if(myAddress.SameAs(addressToCheck))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
