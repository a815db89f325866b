/*
 * Bottom panel of the map screen that routes button taps to the next step of ordering a taxi or
 * paying by card. Services are resolved from the DependencyService at construction, and
 * SetParentMapPage must be called before any tap handler runs, because the handlers call back into
 * that MapPage. Tapped buttons are disabled or dimmed to block repeat taps, and OnMapAppearing
 * turns them back on when the map is shown again. Pages are pushed onto the Detail navigation of
 * the app's MasterDetailPage.
 */
using System;
using Customer.Interfaces;
using Customer.Pages;
using Customer.Pages.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewBottomSelectLocation : ContentView
    {
        /// <summary>
        /// Set only through SetParentMapPage and null until then.
        /// </summary>
        private MapPage _parent;
        private ITripManager _tripManager { get; set; }
        private IPaymentManager _paymentManager { get; set; }
        private ICommunicationManager _communicationManager { get; set; }
        private ICustomerDetailsManager _customerDetailsManager { get; set; }
        private ICurrentLocationProvider _currentLocationProvider { get; set; }

        /// <summary>
        /// True when at least one card is available; it decides between paying with a card and
        /// adding one.
        /// </summary>
        public bool HasCards => _paymentManager.AvailableCards.Count > 0;

        public MapViewBottomSelectLocation()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _paymentManager = DependencyService.Get<IPaymentManager>();
            _communicationManager = DependencyService.Get<ICommunicationManager>();
            _customerDetailsManager =  DependencyService.Get<ICustomerDetailsManager>();
            _currentLocationProvider = DependencyService.Get<ICurrentLocationProvider>();
            InitializeComponent();
        }

        /// <summary>
        /// Undoes the disabling done by the tap handlers and restores full opacity, so the guard in
        /// CallTaxi_Clicked passes again.
        /// </summary>
        public void OnMapAppearing()
        {
            callTaxiBtn.IsEnabled = true;
            callTaxi.Opacity = 1;
            payWithCardBtn.IsEnabled = true;
        }

        public void SetParentMapPage(MapPage mapPage)
        {
            _parent = mapPage;
        }

        public void SetVisibilityOnScreenButtons(bool value)
        {
            myLocation.Opacity = value ? 100 : 0;
            payByCard.Opacity = value ? 100 : 0;
        }

        void CallTaxi_Clicked(object sender, EventArgs e)
        {
            // Opacity doubles as a busy flag: after a successful request it is 0.4, so taps are
            // ignored until OnMapAppearing resets it to 1.
            if (callTaxi.Opacity != 1) return;
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Checks run in order: a missing pickup address animates the address frame, then
                // missing customer details opens that form, and only then does the order proceed.
                if (_tripManager.CurrentTrip.PickupAddress.IsEmptyOrUnknown())
                {
                    await _parent.AnimateAddressFrame("selectlocation");
                }
                else if (!_customerDetailsManager.IsConfigured)
                {
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CustomerDetailsPage());
                }
                else
                {
                    // Dimmed only on this branch, so the other two branches leave the button
                    // usable.
                    callTaxiBtn.IsEnabled = false;
                    callTaxi.Opacity = 0.4;
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ChangePickupAddressPage());
                }
            });
        }

        private async void OnMyLocationButton_Clicked(object sender, EventArgs e)
        {
            // Recenters the map on the latest coordinates from the location provider.
            await _parent.UpdateMarkerAndCurrentLocation(_currentLocationProvider.CurrentCoordinates.GpsLat, _currentLocationProvider.CurrentCoordinates.GpsLong, true);
        }

        private async void OnPayWithCardButton_Clicked(object sender, EventArgs e)
        {
            // When the location is national, card payment is refused with an alert and the button
            // stays enabled.
            if (_communicationManager.IsLocationNational)
            {
                _parent.DisplayAlertOnMapPage("Avertizare", "Plata cu cardul este momentan indisponibila in regiunea dumneavoastra.", "OK");
            }
            else
            {
                // Disabled before any navigation; only OnMapAppearing enables it again.
                payWithCardBtn.IsEnabled = false;
                if (!_customerDetailsManager.IsConfigured)
                {
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CustomerDetailsPage());
                }
                else
                {
                    if (HasCards)
                    {
                        await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new PayWithCardPage());
                    }
                    else
                    {
                        await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CardsPage());
                    }
                }
            }
        }
    }
}
