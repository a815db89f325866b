/*
 * Lets the user review a trip's pickup address, choose a destination type and request a taxi. The
 * constructor loads the current trip from the trip manager, and the page binds to itself so its
 * properties feed the XAML. The taxi button becomes visible once the pickup address has a street
 * number. A request either sends the user to the customer details page first or, if those details
 * are configured, saves the pickup address when the box is ticked and starts the taxi search.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePickupAddressPage : ContentPage
    {
        private ITripManager _tripManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }
        private IMyAddressesManager _myAddressesManager { get; set; }
        private ICustomerDetailsManager _customerDetailsManager { get; set; }
        /// <summary>
        /// Reads the device manager, so it gives a valid result only after the constructor has
        /// assigned that manager.
        /// </summary>
        public bool IsIPhone => _deviceManager.IsIPhone;
        public Trip CurrentTrip { get; }
        public MyAddress PickupAddress { get; }
        public string DestinationAddress { get; set; }
        public List<string> DestinationTypes { get; }

        private string _destinationType;
        /// <summary>
        /// The setter writes each non-null choice through to the shared trip, so a selection
        /// changes CurrentTrip directly; a null from the picker is ignored and keeps the previous
        /// value.
        /// </summary>
        public string DestinationType
        {
            get => _destinationType;
            set
            {
                if (value != null)
                {
                    _destinationType = value;
                    CurrentTrip.DestinationType = OrderUtils.StringToDestination(_destinationType);
                    OnPropertyChanged();
                }
            }
        }

        public ChangePickupAddressPage()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _myAddressesManager = DependencyService.Get<IMyAddressesManager>();
            _customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>();
            CurrentTrip = _tripManager.CurrentTrip;
            PickupAddress = CurrentTrip.PickupAddress;
            DestinationTypes = OrderUtils.AllDestinationsAsString();
            // Reads the trip's current destination type and sets it back through the setter, which
            // selects that entry in the list.
            DestinationType = OrderUtils.DestinationToString(CurrentTrip.DestinationType);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }
            BindingContext = this;
            // Runs after InitializeComponent because it reads named XAML controls, which exist
            // only from that point.
            OnTextChanged(null, null);
        }

        protected override bool OnBackButtonPressed()
        {
            // disable back btn
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_myAddressesManager.IsAddressAmongMyAddresses(CurrentTrip.PickupAddress))
            {
                checkBox.IsChecked = true;
            }
            callTaxiBtn.IsEnabled = true;
            // Falls back to fixed prompt text when the trip has no destination address yet.
            DestinationAddress = !string.IsNullOrEmpty(CurrentTrip.Destination.CompleteAddress) ? CurrentTrip.Destination.CompleteAddress : "Introduceti adresa";
            // The property has no change notification of its own, so the binding is refreshed by
            // name here.
            OnPropertyChanged("DestinationAddress");
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            callTaxi.IsVisible =
                callTaxiBtn.IsVisible =
                !string.IsNullOrWhiteSpace(PickupAddress.StreetNumber);
        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }

        private void CallTaxi_Clicked(object sender, EventArgs e)
        {
            // After a taxi search starts, the opacity is 0.4, so any further taps return here.
            if (callTaxi.Opacity != 1.0)
            {
                return;
            }

            // The page is taken off the Detail stack before the next step runs, so going back does
            // not return here.
            Device.BeginInvokeOnMainThread(async () =>
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.RemovePage(this);

                if (!_customerDetailsManager.IsConfigured)
                {
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CustomerDetailsPage());
                }
                else
                {
                    callTaxi.Opacity = 0.4;
                    callTaxiBtn.IsEnabled = false;
                    if (checkBox.IsChecked)
                    {
                        // Saved only when the box is ticked, which OnAppearing pre-ticks for
                        // addresses already saved.
                        _myAddressesManager.AddNewAddress(CurrentTrip.PickupAddress);
                    }

                    await _tripManager.SearchTaxi(OrderUtils.SERVICETYPE_STANDARD);
                }
            });
        }

        private async void OpenSearchingAddress_Clicked(object sender, EventArgs e)
        {
            // Pops to the root only after the destination search has finished.
            await _tripManager.SearchDestination();
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }
    }
}
