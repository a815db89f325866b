/*
 * Lets the customer search for a destination address, shows the route's cost and distance, and
 * starts the taxi call flow. Typing into the suggestion box arms a short countdown. When it ends,
 * the text and the device location go to the communication manager, and the returned addresses
 * fill the suggestion list and are kept in _addresses. Choosing a suggestion looks up its
 * coordinates in that list, asks for a path from the parent page's pickup address, and on success
 * passes the route to the parent MapPage and shows the result panel. SetParentMapPage has to run
 * before a suggestion is chosen or a button is pressed, since those handlers use _parent.
 */
using Customer.Converters;
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;
using Customer.Pages;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewSearchingDestination : ContentView
    {
        /// <summary>
        /// Host page that draws the route, resizes the map and animates address frames; stays null
        /// until SetParentMapPage runs.
        /// </summary>
        private MapPage _parent;

        // secondary properties
        private ICurrentLocationProvider _currentLocationProvider { get; set; }
        private ICustomerDetailsManager _customerDetailsManager { get; set; }
        private ICommunicationManager _communicationManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }
        private ITripManager _tripManager { get; set; }
        /// <summary>
        /// Latest search results; SuggestionBox_SuggestionChosen matches the chosen text against
        /// them, and a choice or a cancel empties the list.
        /// </summary>
        private List<MyAddress> _addresses { get; set; } = new List<MyAddress>();
        private int _currentInputStep { get; set; }
        /// <summary>
        /// True while a countdown is pending, so later keystrokes do not start a second timer.
        /// </summary>
        private bool _shouldTimerRun { get; set; }

        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }
        public bool IsSearchResultShowing { get; set; }
        public string PickupAddress { get; set; }
        public string Destination { get; set; }
        public string Cost { get; set; } = "";
        public string Distance { get; set; } = ""; 

        

        public MapViewSearchingDestination()
        {
            _currentLocationProvider = DependencyService.Get<ICurrentLocationProvider>();
            _customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>();
            _communicationManager = DependencyService.Get<ICommunicationManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _tripManager = DependencyService.Get<ITripManager>();

            InitializeComponent();
            // Only tripInfoGrid binds to this view's properties, because none of them raise change
            // notification on their own.
            tripInfoGrid.BindingContext = this;

            suggestionBox.Focused += SuggestionBox_Focused;
            

            OnPropertyChanged("Cost");
            OnPropertyChanged("Distance");
            OnPropertyChanged("Destination");

            OnPropertyChanged("PickupAddress");

            // The result panel starts hidden until a route has been evaluated.
            SetResultState(false);
        }

        /// <summary>
        /// Undoes the disabled, dimmed state that CallTaxi_Clicked leaves on the call button.
        /// </summary>
        public void OnMapAppearing()
        {
            callTaxiBtn.IsEnabled = true;
            callTaxi.Opacity = 1;
        } 

        public void SetParentMapPage(MapPage mapPage)
        {
            _parent = mapPage;
        }

        public async Task AnimateAddressFrame()
        {
            await PulseEffects.ShakeGrid(addressInfo);
        }

        private void SuggestionBox_Focused(object sender, FocusEventArgs e)
        {
            // Clearing the text starts a fresh search, and full opacity undoes the 0.3 dimming
            // applied after a choice.
            if (e.IsFocused == true)
            {
                addressInfo.Opacity = 1;
                suggestionBox.Text = "";
            }
        }

        private void StartTimerToSendUserInput()
        {
            _shouldTimerRun = true;


            // Five ticks of 150 ms give about 750 ms from the keystroke that armed the timer.
            // Later keystrokes don't restart it, so the search uses whatever text is present when
            // the count reaches zero.
            _currentInputStep = 5;
            Device.StartTimer(TimeSpan.FromMilliseconds(150), () =>
            {
                _currentInputStep--;
                if (_currentInputStep <= 0)
                {
                    PopulateSuggestionBox();
                    // Returning false stops the Device timer, and clearing the flag lets the next
                    // keystroke arm a new countdown.
                    return _shouldTimerRun = false;
                }
                return true;
            });
        }

        private async void PopulateSuggestionBox()
        {
            List<string> addressesDataset = new List<string>();

            // The search is centred on the device's current location, while the route itself
            // starts from the parent page's pickup address.
            GpsCoordinates sourceLocation = new GpsCoordinates()
            {
                GpsLat = _currentLocationProvider.CurrentCoordinates.GpsLat,
                GpsLong = _currentLocationProvider.CurrentCoordinates.GpsLong
            };

            _addresses = await _communicationManager.GetLocationsByAddress(sourceLocation, suggestionBox.Text);

            foreach (MyAddress addr in _addresses)
            {
                if (!String.IsNullOrEmpty(addr.CompleteAddress))
                {
                    addressesDataset.Add(addr.CompleteAddress);
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Only the address strings reach the box, with duplicates removed; the coordinates
                // stay in _addresses for the later lookup.
                suggestionBox.ItemsSource = addressesDataset.Distinct().ToList();
            });

        }

        // --------------------------------------------------------------------
        // -- Events 

        private void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                // Fewer than three characters never trigger a search: "Ma" is ignored, "Mai" arms
                // the timer.
                if (sender.Text.Length < 3)
                {
                    return;
                }

                if (_shouldTimerRun == false)
                {
                    StartTimerToSendUserInput();
                }
       
            }
            else if (args.Reason == AutoSuggestionBoxTextChangeReason.ProgrammaticChange)
            {
                // Text set from code closes the suggestion list instead of searching.
                suggestionBox.IsSuggestionListOpen = false;
            }
        }

        private async void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            // Stops a pending countdown from arming again after a choice has been made.
            _shouldTimerRun = false;

            GpsCoordinates sourceLocation = new GpsCoordinates()
            {
                GpsLat = _parent.PickupAddress.Coords.GpsLat,
                GpsLong = _parent.PickupAddress.Coords.GpsLong
            };

            // Takes the first stored address whose full text equals the chosen text, or null if
            // none matches, in which case nothing is evaluated.
            GpsCoordinates destinationLocation = _addresses.Where(addr => addr.CompleteAddress == sender.Text)
                                                           .Select(addr => addr.Coords)
                                                           .FirstOrDefault();

            if (destinationLocation != null)
            {
                (List<GpsCoordinates> encodedPathCoordinates, int cost, int distance) = await _communicationManager.EvaluatePathToLocation(sourceLocation, destinationLocation);

                // A value of -1 for either result means no usable route, so the map and result
                // panel are left unchanged.
                if (distance != -1 && cost != -1)
                {
                    addressInfo.Opacity = 0.3;
                    _parent.UpdateMapHeight(0, 3);

                    _parent.UpdateSourceAndDestinationLocation(sourceLocation, destinationLocation, encodedPathCoordinates); 
                    // DisplayDistanceAndCost then reads the current trip's destination and pickup
                    // addresses for display.
                    _tripManager.CurrentTrip.Destination.StreetName = sender.Text;
                    DisplayDistanceAndCost(distance, cost);
                }
            }

            // The list is emptied whether or not a route was found.
            _addresses = new List<MyAddress>();
            suggestionBox.Unfocus();
        }

        private void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            var chosenSuggestion = args.ChosenSuggestion;
        }

        // ---------------------------------------------------------------------
        // -- Result 

        private void DisplayDistanceAndCost(int distance, int cost)
        {
            // Cost arrives in hundredths and distance in metres: 1250 becomes "12.5 RON" and 3456
            // becomes " 3.46 Km".
            Cost = (cost / 100.0).ToString("0.##") + " RON";
            Distance = " " + (distance / 1000.0).ToString("0.##") + " Km";
            Destination = _tripManager.CurrentTrip.Destination.CompleteAddress;
            PickupAddress = _tripManager.CurrentTrip.PickupAddress.CompleteAddress;

            SetResultState(true);

            // Raised after all four values are set, because the properties are plain
            // auto-properties.
            OnPropertyChanged("Cost");
            OnPropertyChanged("Distance");
            OnPropertyChanged("Destination");
            OnPropertyChanged("PickupAddress");
        }

        private void CallTaxi_Clicked(object sender, EventArgs e)
        {
            // Opacity doubles as a flag: it stays 0.4 after a call until OnMapAppearing restores
            // it to 1.
            if (callTaxi.Opacity != 1)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Without a destination, the parent shakes the address frame instead of
                // continuing.
                if (_tripManager.CurrentTrip.Destination.IsEmptyOrUnknown() == true)
                {
                    await _parent.AnimateAddressFrame("searchingdestination");
                    return;
                }

                _shouldTimerRun = false;

                // Customers without configured details go to the details page first. The button is
                // disabled but stays at full opacity, so OnMapAppearing can re-enable it.
                if (_customerDetailsManager.IsConfigured == false)
                {
                    callTaxiBtn.IsEnabled = false;
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CustomerDetailsPage());
                    return;
                }

                callTaxi.Opacity = 0.4;
                callTaxiBtn.IsEnabled = false;
                _parent.UpdateMapHeight(0, 5);
                SetResultState(false);

                // The call flow continues on the page for confirming the pickup address.
                await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ChangePickupAddressPage());
            });
        }

        private async void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // Cancelling shrinks the result area, hides the panel, clears the search state and
            // then asks the trip manager to cancel.
            _parent.UpdateMapHeight(0, 5);
            _shouldTimerRun = false;
            SetResultState(false);
            this.suggestionBox.Text = "";
            _addresses = new List<MyAddress>();
            await _tripManager.CancelTaxiSearch();
        }

        /// <summary>
        /// Shows or hides the two result shapes and raises IsSearchResultShowing, so that bound
        /// elements follow the same state.
        /// </summary>
        private async void SetResultState(bool isResultShowing)
        {
            BoxViewLine.IsVisible = isResultShowing;
            BoxViewRectangle.IsVisible = isResultShowing;

            IsSearchResultShowing = isResultShowing;
            OnPropertyChanged("IsSearchResultShowing");
        }
    }
}
