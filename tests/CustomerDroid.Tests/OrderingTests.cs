using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using dotMorten.Xamarin.Forms;
using Plugin.LocalNotification;
using Customer.Interfaces;
using Customer.Model;
using Customer.Pages;
using Customer.Views;
using Xamarin.Forms;
using Xunit;
using static CustomerDroid.Tests.Phone;

namespace CustomerDroid.Tests
{
    public class OrderingTests : System.IDisposable
    {
        /// <summary>
        /// Stopped by Dispose after each test, so no order outlives its test.
        /// </summary>
        readonly DispatchStandIn _server = new DispatchStandIn();

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Without appFolder the start uses the helper's default storage; tests that restart pass a
        /// folder of their own.
        /// </summary>
        MapPage StartAt(double latitude, double longitude, string appFolder = null) => StartWithDetails(_server.Url, latitude, longitude, appFolder);

        [Fact]
        public void PickupAddressAndCarsComeFromTheMapPosition()
        {
            var map = StartAt(44.4271287, 26.1002554);

            // The street name and the count of nearby cars both follow from the start position.
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            WaitFor(() => map.AvailableCarsAsString, text => text == "3 masini in apropiere din 4 online");
        }

        [Fact]
        public void OneCarFoundIsAcceptedDrivesUpAndIsBoarded()
        {
            var phone = System.IO.Directory.CreateTempSubdirectory("app-").FullName;
            var map = StartAt(44.4787, 26.1127, phone);
            // This position gets exactly one car offered, so the status becomes CarFound rather
            // than CarsFound.
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");

            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarFound);
            Tap(OnMain(() => Find<MapViewCarFound>(map)), "AcceptCar_Clicked");

            // The car may arrive before the status is read as assigned, so either status is
            // accepted before waiting for arrival.
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarAssigned || status == EnumTripStatus.CarArrived);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarArrived);
            Assert.Equal("car-4", OnMain(() => map.TripManager.CurrentTrip.AssignedCar.CarIdentifier));
            Tap(OnMain(() => Find<MapViewCarArrived>(map)), "Board_Clicked");

            WaitFor(() => TopModal, page => page is ThankYouPage);
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));

            // The driver drives off with the customer and ends the trip: a restart shows the map
            // with the car free again.
            WaitFor(() => _server.State(), state => state.Contains("\"State\":\"finished\""));
            // The same app folder is used, but the order is finished, so the restart shows no open
            // trip and all four cars online.
            var again = StartAt(44.4787, 26.1127, phone);
            WaitFor(() => again.AvailableCarsAsString, text => text.EndsWith("din 4 online"));
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => again.TripStatus));
        }

        [Fact]
        public void NoCarInRangeOffersRetryAndCancel()
        {
            // This position is out of every car's range; the street name is set on the main thread
            // before the call.
            var map = StartAt(44.60, 26.30);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Adresa necunoscuta");
            OnMain(() => map.PickupAddress.StreetName = "Drumul Padurii");

            CallTaxiFrom(map);
            var notFound = WaitFor(() => TopModal as CarNotFoundPage, page => page != null);
            Tap(notFound, "CancelOrder_Clicked");

            // Cancelling closes the not-found page, and no order remains.
            WaitFor(() => TopModal, page => page == null);
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));
        }
    

        [Fact]
        public void SeveralCarsFoundOneIsAcceptedThenTheTripIsCanceled()
        {
            var map = StartAt(44.4271287, 26.1002554);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");

            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarsFound);
            Assert.Equal(3, OnMain(() => map.TripManager.CurrentTrip.ProposedCars.Count));
            Tap(OnMain(() => Find<MapViewMultipleProposedCars>(map)), "AcceptCar_Clicked");
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarAssigned);

            Tap(OnMain(() => Find<MapViewCarAssigned>(map)), "CancelTrip_Clicked");
            Tap(WaitFor(() => TopModal as CancelTripConfirmationPage, page => page != null), "Yes_Clicked");

            WaitFor(() => TopModal, page => page is ThankYouPage);
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));
            Assert.Contains("\"State\":\"canceled\"", _server.State());
        }

        [Fact]
        public void SearchIsCanceledBeforeTheDispatchAnswers()
        {
            using (var slow = new DispatchStandIn("--search-ms 8000"))
            {
                var map = StartWithDetails(slow.Url, 44.4787, 26.1127);
                WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");

                CallTaxiFrom(map);
                var searching = OnMain(() => Find<MapViewBottomSearchingCar>(map));
                WaitFor(() => searching.IsVisible, visible => visible);
                // The call button is disabled while the call goes out and enabled again before the
                // cancel is tapped.
                WaitFor(() => searching.FindByName<Forms9Patch.Button>("callTaxiBtn").IsEnabled, enabled => !enabled);
                WaitFor(() => searching.FindByName<Forms9Patch.Button>("callTaxiBtn").IsEnabled, enabled => enabled);
                Tap(searching, "CancelSearch_Clicked");

                WaitFor(() => searching.IsVisible, visible => !visible);
                Thread.Sleep(8000);
                Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));
            }
        }

        [Fact]
        public void ProposedCarIsRejectedByHandAndByTimeout()
        {
            var map = StartAt(44.4787, 26.1127);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");

            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarFound);
            Tap(OnMain(() => Find<MapViewCarFound>(map)), "RejectCar_Clicked");
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.NoOrder);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");

            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarFound);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.NoOrder, seconds: 30);
            Assert.DoesNotContain("\"State\":\"proposed\"", _server.State());
        }

        [Fact]
        public void OpenOrderIsResumedWhenTheAppStartsAgainAndTheDriverCancels()
        {
            var phone = System.IO.Directory.CreateTempSubdirectory("app-").FullName;
            var map = StartAt(44.4787, 26.1127, phone);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");
            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarFound);
            Tap(OnMain(() => Find<MapViewCarFound>(map)), "AcceptCar_Clicked");
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarArrived);
            var order = OnMain(() => map.TripManager.CurrentTrip.OrderIdentifier);

            // A second start with the same folder resumes the open order: a new page with the same
            // order identifier and status.
            var again = StartAt(44.4787, 26.1127, phone);
            Assert.NotSame(map, again);
            WaitFor(() => again.TripStatus, status => status == EnumTripStatus.CarArrived);
            Assert.Equal(order, OnMain(() => again.TripManager.CurrentTrip.OrderIdentifier));

            new HttpClient().PostAsync(_server.Url + "driver/" + order + "/cancel", null).Wait();
            WaitFor(() => again.TripStatus, status => status == EnumTripStatus.DriverCanceled);
            Tap(OnMain(() => Find<MapViewDriverCanceled>(again)), "Ok_Clicked");
            WaitFor(() => TopModal, page => page is ThankYouPage);
        }

        [Fact]
        public void DestinationIsSearchedAndPriced()
        {
            var map = StartAt(44.4271287, 26.1002554);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            Tap(OnMain(() => Find<MapViewTopMiddleSelectLocation>(map)), "OnAddDestination_Clicked");
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.SearchingDestination);
            var search = OnMain(() => Find<MapViewSearchingDestination>(map));
            var box = OnMain(() => search.FindByName<AutoSuggestBox>("suggestionBox"));

            // Unknown text gives no suggestions within two seconds; a null ItemsSource counts as
            // empty.
            OnMain(() => box.Type("nowhere street"));
            Thread.Sleep(2000);
            Assert.Empty(OnMain(() => box.ItemsSource?.Cast<string>().ToList() ?? new System.Collections.Generic.List<string>()));

            OnMain(() => box.Type("bulevardul unirii"));
            WaitFor(() => box.ItemsSource?.Cast<string>().FirstOrDefault(), first => first == "Bulevardul Unirii");
            OnMain(() => box.Choose("Bulevardul Unirii"));

            // The distance text begins with a space, and the cost follows from that distance.
            WaitFor(() => search.Distance, distance => distance == " 0.78 Km");
            Assert.Equal("1.94 RON", OnMain(() => search.Cost));
        }

        [Fact]
        public void ServerNotificationAndPushMessageAreShown()
        {
            // The notification is posted before the start, so the app shows it as a modal when it
            // opens.
            new HttpClient().PostAsync(_server.Url + "stub/notification", new StringContent("{\"Title\":\"Reducere\",\"Message\":\"10% azi\",\"BannerPicture\":\"b.png\"}")).Wait();
            var map = StartAt(44.4271287, 26.1002554);

            var modal = WaitFor(() => TopModal as NotificationModalPage, page => page != null);
            Assert.Equal("Reducere", OnMain(() => modal.Notification.Title));

            // A push message is shown as a local notification with id 305 and the push title.
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.ReceiveNotification(
                new System.Collections.Generic.Dictionary<string, object> { ["title"] = "Salut", ["body"] = "Mesaj" });
            Assert.Contains(NotificationCenter.Current.Shown, shown => shown.NotificationId == 305 && shown.Title == "Salut");
        }

        [Fact]
        public void LostInternetShowsTheBannerUntilItIsBack()
        {
            var map = StartAt(44.4271287, 26.1002554);
            // Connectivity is switched off, and the finally block restores it so that later tests
            // are not affected; the banner may take up to 40 seconds to appear.
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
            try
            {
                WaitFor(() => map.IsInternetConnectionUnavaible, lost => lost, seconds: 40);
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
                Tap(OnMain(() => Find<MapViewBottomInternetConnection>(map)), "CheckInternetConnection_Clicked");
                WaitFor(() => map.IsInternetConnectionUnavaible, lost => !lost);
            }
            finally
            {
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            }
        }
    }
}
