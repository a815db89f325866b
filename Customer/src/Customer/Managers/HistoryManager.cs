/*
 * Keeps a trip history as HistoryTrip objects serialized to JSON inside DBTrip rows, through a
 * persistence service taken from the Xamarin.Forms DependencyService. Reading parses every stored
 * row and quietly drops rows that fail to parse or come back null. Each write builds a new DBTrip
 * whose TripIdentifier is the trip's OrderIdentifier and passes it to UpsertTrip. Rating and
 * favourite updates first read the stored copy by that identifier, change fields on it, then write
 * it back.
 */
using System;
using System.Collections.Generic;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.DataBase;
using Newtonsoft.Json;

namespace Customer.Managers
{
	public class HistoryManager : IHistoryManager
	{
        private IPersistenceManager _persistenceManager { get; set; }

        /// <summary>
        /// The persistence service is resolved once, here, and every method uses it.
        /// </summary>
        public HistoryManager()
        {
            _persistenceManager = Xamarin.Forms.DependencyService.Get<IPersistenceManager>();
		}

        /// <summary>
        /// Rebuilds the whole list from storage on each call; nothing is cached, so each call sees
        /// the latest stored rows.
        /// </summary>
        public List<HistoryTrip> AllTripsEntries()
        {
            List<DBTrip> databaseEntries = _persistenceManager.AllTripEntries();
            List<HistoryTrip> historyEntries = new List<HistoryTrip>();
            foreach(DBTrip entryItem in databaseEntries)
            {
                try
                {
                    // A row whose JSON fails to parse throws into the empty catch, so one bad
                    // entry is skipped instead of ending the whole list.
                    HistoryTrip trip = JsonConvert.DeserializeObject<HistoryTrip>(entryItem.TripObject);
                    if (trip != null)
                        historyEntries.Add(trip);
                }
                catch { }
            }
            return historyEntries;
        }

        /// <summary>
        /// Stores a new entry marked as not rated; Rating starts at 4 only as a default. Returns
        /// the created object when UpsertTrip reports success and null otherwise.
        /// </summary>
        public HistoryTrip AddUnratedTrip(Trip realTrip)
        {
            HistoryTrip historyTrip = new HistoryTrip
            {
                AssignedCar = realTrip.AssignedCar,
                Destination = realTrip.DestinationType,
                OrderIdentifier = realTrip.OrderIdentifier,
                PickupAddress = realTrip.PickupAddress,
                TripEntryDate_iso = DateTime.Now,
                RatingProvided = false,
                Rating = 4,
                RatingMessage = ""
            };

            // TripEntryDate and TripEntryDate_iso come from two separate DateTime.Now reads, so
            // they can differ by a few ticks. TripIdentifier holds the order identifier that
            // GetHistoryTripByIdentifier later looks up.
            DBTrip dbTrip = new DBTrip
            {
                TripEntryDate = DateTime.Now,
                TripIdentifier = historyTrip.OrderIdentifier,
                TripObject = JsonConvert.SerializeObject(historyTrip)
            };
            if (_persistenceManager.UpsertTrip(dbTrip))
                return historyTrip;
            return null;
        }

        /// <summary>
        /// Returns false when no stored trip matches the identifier or its JSON cannot be read.
        /// Otherwise it returns the result of UpsertTrip.
        /// </summary>
        public bool RateTrip(string tripIdentifier, int ratingStars, string ratingMessage)
        {
            HistoryTrip historyTrip = GetHistoryTripByIdentifier(tripIdentifier);
            if (historyTrip != null)
            {
                historyTrip.RatingProvided = true;
                historyTrip.Rating = ratingStars;
                historyTrip.RatingMessage = ratingMessage;
                // The stored TripEntryDate_iso is reused as the row date, so rating a trip keeps
                // its original entry time.
                DBTrip dbTrip = new DBTrip
                {
                    TripEntryDate = historyTrip.TripEntryDate_iso,
                    TripIdentifier = historyTrip.OrderIdentifier,
                    TripObject = JsonConvert.SerializeObject(historyTrip)
                };
                return _persistenceManager.UpsertTrip(dbTrip);
            }
            return false;
        }

        /// <summary>
        /// Sets the favourite flag on every history trip whose pickup address matches by SameAs.
        /// The result of each UpsertTrip is ignored.
        /// </summary>
        public void SetPickupAddressAsFavorite(MyAddress address)
        {
            foreach(HistoryTrip trip in AllTripsEntries())
            {
                if(trip.PickupAddress.SameAs(address))
                {
                    // Only this fresh copy, read by identifier, is changed and written back; the
                    // loop's copy from AllTripsEntries stays unchanged.
                    HistoryTrip historyTrip = GetHistoryTripByIdentifier(trip.OrderIdentifier);
                    if(historyTrip != null)
                    {
                        historyTrip.PickupAddressIsInFavorites = true;
                        DBTrip dbTrip = new DBTrip
                        {
                            TripEntryDate = historyTrip.TripEntryDate_iso,
                            TripIdentifier = historyTrip.OrderIdentifier,
                            TripObject = JsonConvert.SerializeObject(historyTrip)
                        };
                        _persistenceManager.UpsertTrip(dbTrip);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of SetPickupAddressAsFavorite, clearing the flag on each matching trip instead of
        /// setting it.
        /// </summary>
        public void RemovePickupAddressAsFavorite(MyAddress address)
        {
            foreach (HistoryTrip trip in AllTripsEntries())
            {
                if (trip.PickupAddress.SameAs(address))
                {
                    HistoryTrip historyTrip = GetHistoryTripByIdentifier(trip.OrderIdentifier);
                    if (historyTrip != null)
                    {
                        historyTrip.PickupAddressIsInFavorites = false;
                        DBTrip dbTrip = new DBTrip
                        {
                            TripEntryDate = historyTrip.TripEntryDate_iso,
                            TripIdentifier = historyTrip.OrderIdentifier,
                            TripObject = JsonConvert.SerializeObject(historyTrip)
                        };
                        _persistenceManager.UpsertTrip(dbTrip);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the row is missing or its JSON is null. Any exception from the lookup
        /// or from parsing is also swallowed and gives null.
        /// </summary>
        public HistoryTrip GetHistoryTripByIdentifier(string tripIdentifier)
        {
            try
            {
                DBTrip dbTrip = _persistenceManager.GetTripIdentifier(tripIdentifier);
                if(dbTrip != null)
                {
                    return JsonConvert.DeserializeObject<HistoryTrip>(dbTrip.TripObject);
                }
            }
            catch {}
            return null;
        }
    }
}
