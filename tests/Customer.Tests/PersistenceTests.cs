/*
 * Tests PersistenceManager against a database file of its own for each test, and MyAddress's
 * comparison and formatting. xUnit makes a new PersistenceTests instance for each test, so the
 * constructor's Init opens a fresh file under a new name and Dispose deletes it when that test
 * ends. The tests check upsert and remove results, newest-first listing and duplicate handling
 * through the public calls only.
 */
using System;
using System.IO;
using System.Linq;
using Customer.Managers;
using Customer.Model;
using Customer.Model.DataBase;
using Xunit;

namespace Customer.Tests
{
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// The Guid in the name keeps each test's file apart, so no test sees rows another test
        /// stored.
        /// </summary>
        readonly string _path = Path.Combine(Path.GetTempPath(), "persistence_" + Guid.NewGuid().ToString("N") + ".sqlite");
        readonly PersistenceManager _persistence = new PersistenceManager();

        public PersistenceTests()
        {
            _persistence.Init(_path);
        }

        public void Dispose()
        {
            File.Delete(_path);
        }

        [Fact]
        public void DeviceIdIsMadeOnceAndKeptAcrossStarts()
        {
            var first = _persistence.DeviceID();
            // A second manager on the same path stands for a restart of the app: it can only give
            // the same id if the first one was written to the file.
            var again = new PersistenceManager();
            again.Init(_path);

            Assert.StartsWith("autogen", first);
            Assert.Equal(first, again.DeviceID());
        }

        [Fact]
        public void SettingsAreUpsertedAndRemoved()
        {
            Assert.True(_persistence.UpdateSetting(new DBPersistence { Name = "a", Value = "1" }));
            // The same Name again replaces the row instead of adding one, which is why the value
            // read back is "2" and not "1".
            Assert.True(_persistence.UpdateSetting(new DBPersistence { Name = "a", Value = "2" }));

            Assert.Equal("2", _persistence.SettingByName("a").Value);
            Assert.True(_persistence.RemoveSetting("a"));
            // A second removal of the same name gives false, so the result reports whether a row
            // was there.
            Assert.False(_persistence.RemoveSetting("a"));
            Assert.Null(_persistence.SettingByName("a"));
        }

        [Fact]
        public void TripsAndAddressesListNewestFirst()
        {
            // Trips are stored oldest first, so the expected order "new", "old" shows the listing
            // is sorted by entry date, newest first, and not by order of insertion.
            _persistence.UpsertTrip(new DBTrip { TripIdentifier = "old", TripEntryDate = DateTime.Now.AddDays(-1), TripObject = "{}" });
            _persistence.UpsertTrip(new DBTrip { TripIdentifier = "new", TripEntryDate = DateTime.Now, TripObject = "{}" });
            _persistence.UpsertAddress(new DBAddress { AddressIdentifier = "x", AddressEntryDate = DateTime.Now.AddDays(-2), AddressObject = "{}" });
            _persistence.UpsertAddress(new DBAddress { AddressIdentifier = "y", AddressEntryDate = DateTime.Now, AddressObject = "{}" });

            Assert.Equal(new[] { "new", "old" }, _persistence.AllTripEntries().Select(t => t.TripIdentifier));
            Assert.Equal(new[] { "y", "x" }, _persistence.AllAddressEntries().Select(a => a.AddressIdentifier));
            Assert.True(_persistence.RemoveTripByIdentifier("old"));
            // With "old" removed, exactly one trip ("new") must be left.
            Assert.Single(_persistence.AllTripEntries());
        }

        [Fact]
        public void NotificationIsSeenOnceStored()
        {
            Assert.False(_persistence.WasNotificationSeen("n1"));
            Assert.True(_persistence.InsertNotificationIdentifierToDB(new DBNotification { NotificationIdentifier = "n1" }));
            // A repeated identifier is refused with false rather than stored twice, and the first
            // row still counts as seen.
            Assert.False(_persistence.InsertNotificationIdentifierToDB(new DBNotification { NotificationIdentifier = "n1" }));
            Assert.True(_persistence.WasNotificationSeen("n1"));
        }

        [Fact]
        public void DefaultCardIsOneRow()
        {
            _persistence.UpsertCard(new Card { CardIdentifier = "c1", CardLast4Digits = "1111" });
            _persistence.UpsertCard(new Card { CardIdentifier = "c2", CardLast4Digits = "2222" });
            _persistence.UpsertDefaultCard(_persistence.GetCardByIdentifier("c1"));
            // The second default replaces the first: the card list still holds two rows, so the
            // default is kept apart from them, and it now has c2's digits "2222".
            _persistence.UpsertDefaultCard(_persistence.GetCardByIdentifier("c2"));

            Assert.Equal(2, _persistence.AllCardEntries().Count);
            Assert.Equal("2222", _persistence.GetDefaultCard().CardLast4Digits);
        }
    }

    /// <summary>
    /// MyAddress rules that need no database.
    /// </summary>
    public class MyAddressTests
    {
        static MyAddress Address(string street, string number, string bloc, string comments) =>
            new MyAddress { StreetName = street, StreetNumber = number, BlocNumber = bloc, ScaraNumber = "", Comments = comments };

        [Fact]
        public void SameAsComparesAddressAndComments()
        {
            // Comments differing only by spaces around them ("poarta " and " poarta") still count
            // as the same address; a different street number or different comments do not.
            Assert.True(Address("Str. Lipscani", "5", "", "poarta ").SameAs(Address("Str. Lipscani", "5", "", " poarta")));
            Assert.False(Address("Str. Lipscani", "5", "", "").SameAs(Address("Str. Lipscani", "7", "", "")));
            Assert.False(Address("Str. Lipscani", "5", "", "a").SameAs(Address("Str. Lipscani", "5", "", "b")));
        }

        [Fact]
        public void CompleteAddressAndUnknown()
        {
            // With no scara or comments set, the text holds only street, "Nr." number and "Bl."
            // bloc.
            Assert.Equal("Str. Lipscani Nr. 5, Bl. A1", new MyAddress { StreetName = "Str. Lipscani", StreetNumber = "5", BlocNumber = "A1" }.CompleteAddress);
            var address = new MyAddress();
            address.SetUnknown();
            Assert.True(address.IsEmptyOrUnknown());
            // An address whose street is "unnamed road" but which has a number is not taken as
            // unknown.
            Assert.False(Address("unnamed road", "3", "", "").IsEmptyOrUnknown());
        }
    }
}
