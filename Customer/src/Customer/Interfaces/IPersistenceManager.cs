/*
 * Declares local storage for settings, trips, addresses, seen notification identifiers and payment
 * cards. PersistenceManager needs Init with a connection string before any other member works.
 */
using Customer.Model;
using Customer.Model.DataBase;
using System.Collections.Generic;

namespace Customer.Interfaces
{
    public interface IPersistenceManager
    {
        //*** Database initialization ***
        void Init(string connectionString);

        //*** Database specific methods ***
        List<DBPersistence> AllPersistenceEntries();

        //*** Service specific methods ***
        string DBVersion();

        bool UpdateDBVersion(string dbVersion);

        /// <summary>
        /// In PersistenceManager the device ID is generated and stored on the first call, then read
        /// back on later calls.
        /// </summary>
        string DeviceID();

        DBPersistence SettingByName(string settingName);

        bool UpdateSetting(DBPersistence newSetting);

        bool RemoveSetting(string settingName);

        //*** Trip specific methods ***
        DBTrip GetTripIdentifier(string tripIdentifier);

        bool UpsertTrip(DBTrip tripToStore);

        bool RemoveTripByIdentifier(string tripIdentifier);

        List<DBTrip> AllTripEntries();

        //***Address specific methods ***
        DBAddress GetAddressIdentifier(string adddressIdentifier);

        bool UpsertAddress(DBAddress addressToStore);

        bool RemoveAddressByIdentifier(string addressIdentifier);

        List<DBAddress> AllAddressEntries();

        //*** Notification specific methods *** 
        bool InsertNotificationIdentifierToDB(DBNotification newNotificationIdentifier);

        /// <summary>
        /// Returns true only when an identifier stored earlier through
        /// InsertNotificationIdentifierToDB matches exactly.
        /// </summary>
        bool WasNotificationSeen(string notificationIdentifier);

        //*** Card specific methods ***
        Card GetCardByIdentifier(string cardIdentifier);

        /// <summary>
        /// The default card is kept apart from the card list, so removing a card by identifier does
        /// not clear it.
        /// </summary>
        Card GetDefaultCard();

        bool UpsertCard(Card cardToStore);

        bool UpsertDefaultCard(Card defaultCard);

        bool RemoveCardByIdentifier(string cardIdentifier);

        List<Card> AllCardEntries();
    }
}
