/*
 * Contract for local storage, with Init taking a connection string and with groups of methods for
 * app config, settings, open trips, notification identifiers, saved addresses and cards. The
 * Upsert methods insert or update one entry.
 */
using System.Collections.Generic;
using Customer.Model;
using Customer.Model.DataBase;

namespace Customer.Interfaces
{
    public interface IPersistenceManager
    {
        void Init(string connectionString);

        #region App config table
        string DBVersion();

        bool UpdateDBVersion(string dbVersion);

        string DeviceID();
        #endregion

        #region Persistence table
        DBPersistence SettingByName(string settingName);

        bool UpdateSetting(DBPersistence setting);

        bool RemoveSetting(string settingName);

        List<DBPersistence> AllPersistenceEntries();
        #endregion

        #region Opened Taxi Orders

        /// <summary>
        /// Returns the stored DBTrip for the given identifier.
        /// </summary>
        DBTrip GetTripIdentifier(string tripIdentifier);

        bool UpsertTrip(DBTrip trip);

        bool RemoveTripByIdentifier(string tripIdentifier);

        List<DBTrip> AllTripEntries();
        #endregion

        #region Notification identifiers

        /// <summary>
        /// Stores a notification identifier, and WasNotificationSeen answers by an identifier of
        /// the same kind.
        /// </summary>
        bool InsertNotificationIdentifierToDB(DBNotification newNotificationIdentifier);

        bool WasNotificationSeen(string notificationIdentifier);
        #endregion

        #region Addresses
        DBAddress GetAddressIdentifier(string adddressIdentifier);

        bool UpsertAddress(DBAddress address);

        bool RemoveAddressByIdentifier(string addressIdentifier);

        List<DBAddress> AllAddressEntries();
        #endregion

        #region Cards
        /// <summary>
        /// The default card has its own get and upsert pair, separate from the per-identifier card
        /// methods.
        /// </summary>
        Card GetDefaultCard();

        bool UpsertDefaultCard(Card defaultCard);

        Card GetCardByIdentifier(string cardIdentifier);

        bool UpsertCard(Card cardToStore);

        bool RemoveCardByIdentifier(string cardIdentifier);

        List<Card> AllCardEntries();
        #endregion
    }
}
