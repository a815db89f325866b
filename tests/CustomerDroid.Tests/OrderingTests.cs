using System.Linq;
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
        readonly DispatchStandIn _server = new DispatchStandIn();

        public void Dispose() => _server.Dispose();

        MapPage StartAt(double latitude, double longitude)
        {
            DroidHost.DroidHost.Start(grantLocation: true, _server.Url, latitude, longitude);
            var map = ShownMapPage;
            OnMain(() => DependencyService.Get<ICustomerDetailsManager>().UpdateCustomer(new CustomerDetails { Name = "Ana Pop", PhoneNumber = "0722000000", Email = "ana@example.com" }));
            return map;
        }

        void CallTaxiFrom(MapPage map)
        {
            Tap(OnMain(() => Find<MapViewBottomSelectLocation>(map)), "CallTaxi_Clicked");
            var confirm = WaitFor(() => Detail.CurrentPage as ChangePickupAddressPage, page => page != null);
            OnMain(() => confirm.FindByName<Entry>("entryStreetNumber").Text = "3");
            Tap(confirm, "CallTaxi_Clicked");
        }

        [Fact]
        public void PickupAddressAndCarsComeFromTheMapPosition()
        {
            var map = StartAt(44.4271287, 26.1002554);

            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            WaitFor(() => map.AvailableCarsAsString, text => text == "3 masini in apropiere din 4 online");
        }

        [Fact]
        public void OneCarFoundIsAcceptedDrivesUpAndIsBoarded()
        {
            var map = StartAt(44.4787, 26.1127);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");

            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarFound);
            Tap(OnMain(() => Find<MapViewCarFound>(map)), "AcceptCar_Clicked");

            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarAssigned || status == EnumTripStatus.CarArrived);
            WaitFor(() => map.TripStatus, status => status == EnumTripStatus.CarArrived);
            Assert.Equal("car-4", OnMain(() => map.TripManager.CurrentTrip.AssignedCar.CarIdentifier));
            Tap(OnMain(() => Find<MapViewCarArrived>(map)), "Board_Clicked");

            WaitFor(() => TopModal, page => page is ThankYouPage);
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));
        }

        [Fact]
        public void NoCarInRangeOffersRetryAndCancel()
        {
            var map = StartAt(44.60, 26.30);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Adresa necunoscuta");
            OnMain(() => map.PickupAddress.StreetName = "Drumul Padurii");

            CallTaxiFrom(map);
            var notFound = WaitFor(() => TopModal as CarNotFoundPage, page => page != null);
            Tap(notFound, "CancelOrder_Clicked");

            WaitFor(() => TopModal, page => page == null);
            Assert.Equal(EnumTripStatus.NoOrder, OnMain(() => map.TripStatus));
        }
    }
}
