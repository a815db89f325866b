/*
 * Shows the trip history from the history manager, with the page as its own binding context. Each
 * time the page appears, it marks as favorites the pickup addresses already among the saved
 * addresses, then refreshes the list and the empty state. Picking an unrated trip opens a modal
 * rating page. Row buttons add a pickup address to, or remove it from, both the history favorites
 * and the saved addresses.
 */
using Customer.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrdersHistoryPage : ContentPage {

		private HistoryTrip _selectedItem;

		// Dependency

		private Interfaces.IDeviceManager _deviceManager { get; set; }
		private Interfaces.IHistoryManager _historyManager { get; set; }
		private Interfaces.IMyAddressesManager _myAddressesManager { get; set; }

		// Constructor

		public OrdersHistoryPage() {
			_deviceManager = DependencyService.Get<Interfaces.IDeviceManager>();
			_historyManager = DependencyService.Get<Interfaces.IHistoryManager>();
			_myAddressesManager = DependencyService.Get<Interfaces.IMyAddressesManager>();
			NavigationPage.SetHasNavigationBar( this, false );
			InitializeComponent();
			if (IsIPhone) {
				// Only iPhones get this fixed top padding of 40.
				mainGrid.Padding = new Thickness { Top = 40 };
			}
			BindingContext = this;
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			UpdateFavoriteHistoryTrips();
			// HistoryList and HasTrips query the manager on every read, so bindings refresh only
			// when notified like this.
			OnPropertyChanged( nameof( HistoryList ) );
			OnPropertyChanged( nameof( HasTrips ) );
		}

		protected override bool OnBackButtonPressed() {
			// Returning true consumes the hardware back press, so back does not leave this page.
			return true;
		}

		async void Close_Clicked(object sender, System.EventArgs e) {
			await(( (MasterDetailPage)Application.Current.MainPage ).Detail).Navigation.PopToRootAsync();
		}

        // Accessors

        private bool _isBusy { get; set; }

        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }
    
		public bool HasTrips { get { return (_historyManager.AllTripsEntries().Count > 0); } }

		public System.Collections.Generic.List<HistoryTrip> HistoryList { get { return _historyManager.AllTripsEntries(); } }

		public HistoryTrip SelectedItem {
			get => _selectedItem;
			set {
				_selectedItem = value;
				// Null arrives when selection is cleared, so nothing opens.
				if (_selectedItem == null) return;
				if (!_selectedItem.RatingProvided) 
					StartRatingForItem( _selectedItem );
			}
		}

		// Local methods

		private void StartRatingForItem(HistoryTrip tripEntry) {
			if (_isBusy)
				return;
			// PushModalAsync is not awaited, so the flag is cleared as soon as the push has
			// started.
			_isBusy = true;
			if (tripEntry != null)
				( (MasterDetailPage)Application.Current.MainPage ).Detail.Navigation.PushModalAsync(new Pages.RateTripPage(tripEntry.OrderIdentifier));
			_isBusy = false;
		}

		private void UpdateFavoriteHistoryTrips() {
			foreach (var tripEntry in HistoryList) {
				// Only adds the favorite mark; trips whose address is no longer saved keep their
				// mark.
				if (_myAddressesManager.IsAddressAmongMyAddresses(tripEntry.PickupAddress) && !tripEntry.PickupAddressIsInFavorites)
					_historyManager.SetPickupAddressAsFavorite( tripEntry.PickupAddress );
			}
		}

		// Events 

		private void TripsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
			// Clearing the selection below raises this event again with null, which this check
			// ignores; it also lets the same row be tapped again.
			if (e.SelectedItem == null) return;
			((ListView)sender).SelectedItem = null;
		}

		private void SaveAddressButton_Clicked(object sender, System.EventArgs e) {
			// Each row's button is bound to its HistoryTrip.
			var historyEntry = (HistoryTrip)((ImageButton)sender).BindingContext;
			_historyManager.SetPickupAddressAsFavorite( historyEntry.PickupAddress );
			_myAddressesManager.AddNewAddress( historyEntry.PickupAddress ) ;
			OnPropertyChanged( nameof( HistoryList ) );
		}

		private void RemoveAddressButton_Clicked(object sender, System.EventArgs e) {
			var historyEntry = (HistoryTrip)((ImageButton)sender).BindingContext;
			_historyManager.RemovePickupAddressAsFavorite( historyEntry.PickupAddress );
			_myAddressesManager.RemoveAddressByPickupAddress( historyEntry.PickupAddress );
			OnPropertyChanged( nameof( HistoryList ) );
		}
	}
}
