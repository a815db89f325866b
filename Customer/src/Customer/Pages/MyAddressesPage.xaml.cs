/*
 * Shows the saved addresses, with the page as its own binding source. Each time the page appears,
 * it drops any saved address that no longer matches a pickup address in the trip history. It then
 * raises change notices so the bindings re-read the list. Choosing an address makes it the current
 * trip's pickup and replaces this page with ChangePickupAddressPage on the detail navigation
 * stack.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Customer.Model;
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAddressesPage : ContentPage
    {
        ITripManager _tripManager { get; set; }
        IDeviceManager _deviceManager { get; set; }
        IMyAddressesManager _myAddressesManager { get; set; }
        IHistoryManager _historyManager { get; set; }

        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }

        public bool HasAddresses
        {
            // Both list properties query the manager on every read and cache nothing, so the
            // change notices in OnAppearing are enough to make the bindings refetch.
            get { return _myAddressesManager.AllMyAddressesEntries().Count > 0;  }
        }

        public List<MyAddress> AddressList
        {
            get { return _myAddressesManager.AllMyAddressesEntries(); }
        }

        public MyAddressesPage()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _historyManager = DependencyService.Get<IHistoryManager>();
            _myAddressesManager = DependencyService.Get<IMyAddressesManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            // The navigation bar is hidden, so on iPhone mainGrid gets a top padding of 40
            // instead.
            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }

            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Pruning runs before the notices so the bound list no longer shows removed entries.
            UpdateFavoriteHistoryTrips();
            OnPropertyChanged("AddressList");
            OnPropertyChanged("HasAddresses");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // leaves this page.
            return true;
        }

        void UpdateFavoriteHistoryTrips()
        {
            foreach (var favTrip in _myAddressesManager.AllMyAddressesEntries())
            {
                // An address stays only if at least one history trip's pickup address is SameAs
                // it; with an empty history, every saved address is removed.
                var hT = _historyManager.AllTripsEntries().Where(hTrip => hTrip.PickupAddress.SameAs(favTrip)).FirstOrDefault();
                if (hT == null)
                {
                    _myAddressesManager.RemoveAddressByPickupAddress(favTrip);
                }
            }
        }
        async void Close_Clicked(object sender, System.EventArgs e)
        {
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }
        MyAddress _selectedItem;
        public MyAddress SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                // A null value, such as a cleared selection, is stored but starts no order.
                if (_selectedItem == null) { return; }

                StartOrderForAddress((MyAddress)_selectedItem);
            }
        }

        void StartOrderForAddress(MyAddress addressEntry)
        {
                // Popping this page and then pushing ChangePickupAddressPage replaces the page on
                // the detail stack instead of stacking the new page above it.
                _tripManager.CurrentTrip.PickupAddress = addressEntry;
            ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync();
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ChangePickupAddressPage());
        }

        void AddressesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting the ListView selection back to null lets the same row be tapped again, and
            // that reset fires this handler with null, which the check ignores.
            if (e.SelectedItem == null) { return; }
            ((ListView)sender).SelectedItem = null;      
        }
    }
}
