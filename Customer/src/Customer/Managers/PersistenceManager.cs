/*
 * Stores app data in a SQLite database through sqlite-net, with one table per record type and
 * cards kept as JSON text. Init opens the connection and creates the tables, and every other
 * member uses that connection, so Init must come first. When SQLite throws, lookups by key return
 * null and list reads return an empty list. Writes update first and insert if nothing changed,
 * reporting success as a bool. Settings such as the database version and the device ID are stored
 * as name/value rows in the DBPersistence table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.DataBase;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;

namespace Customer.Managers
{
    public class PersistenceManager : IPersistenceManager
    {

        private object lockObject { get; set; }

        /// <summary>
        /// Set only by Init. Before that, members inside try blocks return their failure value and
        /// the Remove methods throw.
        /// </summary>
        private SQLiteConnection db { get; set; }

        public PersistenceManager()
        {
        }

        /// <summary>
        /// CreateTable creates each table only when it does not already exist, so calling Init on
        /// an existing database keeps its rows.
        /// </summary>
        public void Init(string connectionString)
        {
            db = new SQLiteConnection(connectionString);
            db.CreateTable<DBPersistence>();
            db.CreateTable<DBTrip>();
            db.CreateTable<DBAddress>();
            db.CreateTable<DBNotification>();
            db.CreateTable<DBCard>();
            db.CreateTable<DBDefaultCard>();
        }

        /// <summary>
        /// Get looks up a row by primary key and throws when none exists; the catch turns that, or
        /// any other error, into null.
        /// </summary>
        private DBPersistence GetPersistenceValueByField(string field)
        {
            try
            {
                return db.Get<DBPersistence>(field);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Update changes the row with the same primary key and returns 0 when there is none, in
        /// which case Insert adds it. For example, a first UpdateDBVersion call updates 0 rows and
        /// inserts 1, while later calls update 1. Any exception gives false.
        /// </summary>
        private bool UpsertPersistenceSetting(DBPersistence persistenceSetting)
        {
            try
            {
                int updateRowCount = db.Update(persistenceSetting);

                if (updateRowCount == 1)
                    return true;

                var insertRowCount = db.Insert(persistenceSetting);

                if (insertRowCount == 1)
                    return true;
            }
            catch
            {
            }

            return false;
        }

        public string DBVersion()
        {
            // An empty string, not null, means no version has been stored yet.
            var dBPersistenceDBVersion = GetPersistenceValueByField(DBNative.NATIVE_DBVERSION_FIELD);
            if (dBPersistenceDBVersion != null)
            {
                return dBPersistenceDBVersion.Value;
            }
            return "";
        }

        public bool UpdateDBVersion(string dbVersion)
        {
            var persistanceUpdateDBVersion = new DBPersistence()
            {
                Name = DBNative.NATIVE_DBVERSION_FIELD,
                Value = dbVersion
            };

            return this.UpsertPersistenceSetting(persistanceUpdateDBVersion);
        }

        /// <summary>
        /// Creates the ID lazily: the first call stores "autogen" followed by a GUID as 32 hex
        /// digits without dashes, and later calls return that stored value.
        /// </summary>
        public string DeviceID()
        {
            var dBPersistenceDeviceID = GetPersistenceValueByField(DBNative.NATIVE_DEVICEID_FIELD);
            if (dBPersistenceDeviceID != null)
            {
                return dBPersistenceDeviceID.Value;
            }
            else
            {
                //insert the device id
                var deviceID = String.Format("{0}{1}", "autogen", Guid.NewGuid().ToString("N"));

                var persistanceInsertDeviceID = new DBPersistence()
                {
                    Name = DBNative.NATIVE_DEVICEID_FIELD,
                    Value = deviceID
                };

                // The upsert result is not checked; reading the row back decides the outcome, and
                // null is returned only when the stored value cannot be read.
                this.UpsertPersistenceSetting(persistanceInsertDeviceID);

                //get new value
                dBPersistenceDeviceID = GetPersistenceValueByField(DBNative.NATIVE_DEVICEID_FIELD);
                if (dBPersistenceDeviceID != null)
                {
                    return dBPersistenceDeviceID.Value;
                }
            }

            return null;
        }

        public DBPersistence SettingByName(string settingName)
        {
            return this.GetPersistenceValueByField(settingName);
        }

        public bool UpdateSetting(DBPersistence setting)
        {
            return this.UpsertPersistenceSetting(setting);
        }

        /// <summary>
        /// Deletes by primary key and reports whether any row was removed. Unlike the readers, this
        /// has no try/catch, so SQLite errors reach the caller; the same holds for the other Remove
        /// methods.
        /// </summary>
        public bool RemoveSetting(string settingName)
        {
            return (db.Delete<DBPersistence>(settingName) > 0);
        }

        public List<DBPersistence> AllPersistenceEntries()
        {
            List<DBPersistence> allEntries = new List<DBPersistence>();
            try
            {
                allEntries = db.Table<DBPersistence>().ToList();
            }
            catch
            {
            }
            return allEntries;
        }

        public DBTrip GetTripIdentifier(string tripIdentifier)
        {
            try
            {
                var dbTrip = db.Get<DBTrip>(tripIdentifier);
                return dbTrip;
            }
            catch
            {
                return null;
            }
        }

        public bool UpsertTrip(DBTrip trip)
        {
            try
            {
                int updateRowCount = db.Update(trip);

                if (updateRowCount == 1)
                    return true;

                var insertRowCount = db.Insert(trip);

                if (insertRowCount == 1)
                    return true;
            }
            catch (Exception err)
            {
            }

            return false;
        }

        public bool RemoveTripByIdentifier(string tripIdentifier)
        {
            return (db.Delete<DBTrip>(tripIdentifier) > 0);
        }

        public List<DBTrip> AllTripEntries()
        {
            List<DBTrip> allEntries = new List<DBTrip>();
            try
            {
                // All rows are loaded first, then sorted in memory, newest TripEntryDate first.
                allEntries = db.Table<DBTrip>().ToList().OrderByDescending(entryItem => entryItem.TripEntryDate).ToList();
            }
            catch
            {
            }
            return allEntries;
        }

        public DBAddress GetAddressIdentifier(string adddressIdentifier)
        {
            try
            {
                var dbAddress = db.Get<DBAddress>(adddressIdentifier);
                return dbAddress;
            }
            catch
            {
                return null;
            }
        }

        public bool UpsertAddress(DBAddress address)
        {
            try
            {
                int updateRowCount = db.Update(address);

                if (updateRowCount == 1)
                    return true;

                var insertRowCount = db.Insert(address);

                if (insertRowCount == 1)
                    return true;
            }
            catch
            {
            }

            return false;
        }

        public bool RemoveAddressByIdentifier(string addressIdentifier)
        {
            return (db.Delete<DBAddress>(addressIdentifier) > 0);
        }

        public List<DBAddress> AllAddressEntries()
        {
            List<DBAddress> allEntries = new List<DBAddress>();
            try
            {
                // Same ordering as trips, newest AddressEntryDate first.
                allEntries = db.Table<DBAddress>().ToList().OrderByDescending(entryItem => entryItem.AddressEntryDate).ToList();
            }
            catch
            {
            }
            return allEntries;
        }

        public bool InsertNotificationIdentifierToDB(DBNotification newNotificationIdentifier)
        {
            try
            {
                // An empty identifier is skipped and returns false. This is a plain insert, not an
                // upsert, so any insert error is caught and also returns false.
                if (newNotificationIdentifier.NotificationIdentifier != "")
                {
                    var insertRowCount = db.Insert(newNotificationIdentifier);

                    if (insertRowCount == 1)
                        return true;
                }
            }
            catch (Exception err)
            {
            }

            return false;
        }

        public bool WasNotificationSeen(string notificationIdentifier)
        {
            try
            {
                // Loads every stored notification and filters in memory, so the cost grows with
                // the number stored. A match on NotificationIdentifier returns true; anything
                // else, including errors, returns false.
                var notificationItems = db.Table<DBNotification>().ToList();

                if (notificationItems != null)
                {
                    var filteredNotificationItem = notificationItems.Where(notif => notif.NotificationIdentifier == notificationIdentifier).FirstOrDefault();
                    if (filteredNotificationItem != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public Card GetCardByIdentifier(string cardIdentifier)
        {
            try
            {
                // Card rows hold the whole Card serialized as JSON in CardObject, looked up by its
                // CardIdentifier key.
                var dbCard = db.Get<DBCard>(cardIdentifier);
                if (dbCard != null && dbCard.CardObject != null)
                {
                    return JsonConvert.DeserializeObject<Card>(dbCard.CardObject);
                }
            }
            catch
            {
            }
            return null;
        }

        public Card GetDefaultCard()
        {
            try
            {
                // GetDefaultCard and UpsertDefaultCard both use the fixed identifier
                // "defaultCardIdentifier", so the default is a separate JSON copy of a Card, kept
                // apart from the DBCard rows.
                var dbCard = db.Get<DBDefaultCard>("defaultCardIdentifier");
                if (dbCard != null && dbCard.CardObject != null)
                {
                    return JsonConvert.DeserializeObject<Card>(dbCard.CardObject);
                }
            }
            catch
            {
            }
            return null;
        }

        public bool UpsertCard(Card cardToStore)
        {
            try
            {
                // The whole Card is serialized on each upsert, so the stored JSON replaces the
                // previous copy for that identifier.
                DBCard dbCard = new DBCard()
                {
                    CardIdentifier = cardToStore.CardIdentifier,
                    CardObject = JsonConvert.SerializeObject(cardToStore)
                };

                int updateRowCount = db.Update(dbCard);

                if (updateRowCount == 1)
                    return true;

                var insertRowCount = db.Insert(dbCard);

                if (insertRowCount == 1)
                    return true;
            }
            catch (Exception err)
            {
            }

            return false;
        }

        public bool UpsertDefaultCard(Card defaultCard)
        {
            try
            {
                DBDefaultCard dBDefaultCard = new DBDefaultCard()
                {
                    CardIdentifier = "defaultCardIdentifier",
                    CardObject = JsonConvert.SerializeObject(defaultCard)
                };

                int updateRowCount = db.Update(dBDefaultCard);

                if (updateRowCount == 1)
                    return true;

                var insertRowCount = db.Insert(dBDefaultCard);

                if (insertRowCount == 1)
                    return true;
            }
            catch (Exception err)
            {
            }

            return false;
        }

        /// <summary>
        /// Only the DBCard row is deleted; a copy stored as the default card stays in
        /// DBDefaultCard.
        /// </summary>
        public bool RemoveCardByIdentifier(string cardIdentifier)
        {
            return (db.Delete<DBCard>(cardIdentifier) > 0);
        }

        public List<Card> AllCardEntries()
        {
            List<DBCard> dbCards = new List<DBCard>();
            try
            {
                List<Card> refinedCards = new List<Card>();

                // If any row fails to deserialize, the exception abandons the partial list and an
                // empty list is returned instead.
                dbCards = db.Table<DBCard>().ToList();
                if (dbCards != null)
                {
                    foreach(var dbCard in dbCards)
                    {
                        refinedCards.Add(JsonConvert.DeserializeObject<Card>(dbCard.CardObject));
                    }
                }

                return refinedCards;
            }
            catch (Exception err)
            {
            }
            return new List<Card>();
        }
    }
}
