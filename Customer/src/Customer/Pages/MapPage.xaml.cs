/*
 * Code-behind for the customer's main map screen. It reacts to trip status changes by resizing the
 * map, stopping and starting sub-view animations, and running one-second timers for each status.
 * At construction it registers itself with the trip manager and the data communication manager, so
 * status and car-location callbacks arrive here. Car coordinates are stored on the current trip
 * and read back each second by the car-assigned timer, which redraws the driver and pickup pins.
 * While no order exists, camera-idle events reverse-geocode the map center into PickupAddress and
 * draw nearby cars. The flag _canContinueToUpdateMarkerOnMap lets gestures and order resumption
 * stop the startup auto-centering timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dotMorten.Xamarin.Forms;
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.ExchangedMessages;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Vibrate;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using MapType = Xamarin.Forms.GoogleMaps.MapType;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Distance = Xamarin.Forms.GoogleMaps.Distance;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage, ITripStatusProtocol, IDataCommunicationTripStatusProtocol, IDataCommunicationCarLocationProtocol
    {
        private IChatManager _chatManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }
        private IDataCommunicationManager _dataCommunicationManager { get; set; }
        private INotificationManager _notificationManager { get; set; }
        public ITripManager TripManager { get; private set; }
        private ICurrentLocationProvider _currentLocationProvider { get; set; }
        public ICommunicationManager CommunicationManager { get; private set; }
        /// <summary>
        /// Used to add top padding and to tint the grid background for some statuses on that
        /// platform.
        /// </summary>
        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }
        public MyAddress PickupAddress { get; private set; }
        /// <summary>
        /// Both counts start at zero and are refreshed only by UpdateMarkerAndCurrentLocation; the
        /// constructor formats them before any refresh, so the first text shows zeros.
        /// </summary>
        private int _availableNoOfCarsInRange { get; set; }
        private int _totalNumberOfCars { get; set; }
        public string AvailableCarsAsString { get; set; } = "";
        /// <summary>
        /// Guard and keep-running flag for the startup location timer: StartUpdateLocationTimer
        /// sets it true, and gestures, order resumption or a successful centering set it false,
        /// which ends that timer on its next tick.
        /// </summary>
        private bool _canContinueToUpdateMarkerOnMap { get; set; }

        /// <summary>
        /// Seconds left until the assigned car's ETA, measured from when the order was accepted.
        /// Reading it also queues a driver/customer pin redraw, so each once-per-second read from
        /// the car-assigned timer refreshes the map.
        /// </summary>
        private int RemainingArriveSeconds
        {
            get
            {
                if (TripManager.CurrentTrip != null && TripManager.CurrentTrip.AssignedCar != null &&
                    TripManager.CurrentTrip.AssignedCar.ProposedService != null)
                {
                    var diffInMinutes = (DateTime.Now - TripManager.CurrentTrip.OrderAcceptedEntryDate).TotalSeconds;
                    var maxWaitTimeInSeconds = TripManager.CurrentTrip.AssignedCar.ProposedService.CarEta * 60;
                    // Example: CarEta 5 gives 300 s; 320.8 s elapsed truncates to 320, so the
                    // result is -20, meaning the car is late.
                    var remainingSeconds = maxWaitTimeInSeconds - (int)diffInMinutes;
                    UpdateDriverAndCustomerOnMap();
                    return remainingSeconds;
                }
                // Without a trip, assigned car or proposed service there is nothing to count down,
                // and no redraw is queued.
                return 0;
            }
        }

        public bool IsInternetConnectionUnavaible { get; set; }
        /// <summary>
        /// Reads CurrentTrip directly, so it throws if the trip manager has no current trip.
        /// </summary>
        public EnumTripStatus TripStatus
        {
            get
            {
                return TripManager.CurrentTrip.TripStatus;
            }
        }

        /// <summary>
        /// Picks the arrival text for zero or more seconds left, and otherwise the late text with
        /// the value negated, so -20 is shown as 20 seconds formatted by PrettyTimeFromSeconds.
        /// </summary>
        public string ArriveTimeAsString
        {
            get
            {
                var remainingSeconds = RemainingArriveSeconds;

                return remainingSeconds >= 0 ?  
                    "Taxi ajunge in " + DateTimeUtils.PrettyTimeFromSeconds(remainingSeconds) + " min" : 
                        "Taxi a intarziat " + DateTimeUtils.PrettyTimeFromSeconds(remainingSeconds * -1) + " min";
            }
        }

        /// <summary>
        /// Coordinates of the nearby cars from the last CarsInRange call; UpdateDriversOnMap draws
        /// one pin per entry.
        /// </summary>
        private List<GpsCoordinates> _availableCarsCorrdsInRange { get; set; } = new List<GpsCoordinates>();
        /// <summary>
        /// (0,0) means no driver pin has been placed yet; UpdateDriverAndCustomerOnMap skips the
        /// movement distance while either component is zero.
        /// </summary>
        private Location _lastDriverPinPosition { get; set; } = new Location(0, 0);
        /// <summary>
        /// Countdown shown while the customer accepts or chooses a car; it is reset to the full
        /// timeout when a search starts and recomputed each tick by the acceptance timers.
        /// </summary>
        public int RemainingAcceptanceSeconds { get; set; } = OrderUtils.TIMEOUT_ACCEPTTAXI_SECONDS;

        /// <summary>
        /// Services are resolved first because the callback registrations, CurrentTrip and IsIPhone
        /// all depend on them; InitializeComponent must run before any named control such as
        /// mainGrid or googleMapsView is touched.
        /// </summary>
        public MapPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _notificationManager = DependencyService.Get<INotificationManager>();
            _dataCommunicationManager = DependencyService.Get<IDataCommunicationManager>();
            _chatManager = DependencyService.Get<IChatManager>();
            TripManager = DependencyService.Get<ITripManager>();
            _currentLocationProvider = DependencyService.Get<ICurrentLocationProvider>();
            CommunicationManager = DependencyService.Get<ICommunicationManager>();
            // From here on, trip status changes are delivered to TripStatusChanged on this page.
            TripManager.TripStatusProtocol = this;
            _dataCommunicationManager.DataCommunicationTripStatusProtocol = this;

            PickupAddress = new MyAddress();

            // The trip and the page share one MyAddress instance, so later geocoding writes into
            // PickupAddress are visible on the trip as well.
            TripManager.CurrentTrip.PickupAddress = PickupAddress;

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }

            selectLocationBottom.SetParentMapPage(this);
            selectLocationTopMiddle.SetParentMapPage(this);
            internetConnectionBottom.SetParentMapPage(this);
            mapViewSearchingDestination.SetParentMapPage(this);

            selectLocationTopMiddle.SetVisibilityOnAddAddress(false);
            selectLocationMiddle.SetVisibilityOnAddressInfo(false);
            selectLocationBottom.SetVisibilityOnScreenButtons(false);

            InitializeMap();

            // Runs before ResumeOpenOrderIfAny, so a resumed order can clear the flag and stop the
            // auto-centering timer.
            StartUpdateLocationTimer();

            _notificationManager.GUINavigation = Navigation;

            StartCheckingInternetConnection();

            // Fire-and-forget; the method runs until its first await and then continues later,
            // possibly after BindingContext is set.
            ResumeOpenOrderIfAny();

            BindingContext = this;
            InitializePickupAdressAndAvailableCarsNumber();
            // Car-location updates are registered last, after the map and bindings exist.
            _dataCommunicationManager.DataCommunicationCarLocationProtocol = this;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button never leaves
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            selectLocationBottom.OnMapAppearing();
            mapViewCarAssigned.OnMapAppearing();
            mapViewSearchingDestination.OnMapAppearing();

            // Re-raises change notifications so bindings pick up trip and address changes made
            // while the page was hidden.
            OnPropertyChanged(nameof(TripManager));
            OnPropertyChanged(nameof(PickupAddress));
            OnPropertyChanged("PickupAddress.CompleteAddress");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Fills the initial binding values: the car count text, which shows zeros until the first
        /// refresh, and a fixed street name on PickupAddress that geocoding replaces later.
        /// </summary>
        private void InitializePickupAdressAndAvailableCarsNumber()
        {
            AvailableCarsAsString = string.Format("{0} masini in apropiere din {1} online", _availableNoOfCarsInRange, _totalNumberOfCars);
            OnPropertyChanged(nameof(AvailableCarsAsString));
            PickupAddress.StreetName = "Bulevardul Unirii Nr. 10";
            OnPropertyChanged(nameof(PickupAddress));
            OnPropertyChanged("PickupAddress.CompleteAddress");
        }

        /// <summary>
        /// Marshals the alert to the main thread, so it can be called from background callbacks;
        /// the alert is not awaited by the caller.
        /// </summary>
        public void DisplayAlertOnMapPage(string title, string message, string action)
        {
            Device.BeginInvokeOnMainThread(async () => { await DisplayAlert(title, message, action); });
        }

        /// <summary>
        /// Each call first restores the defaults (full-height map, stopped animations, map enabled)
        /// and then applies the settings for the new status, so every status starts from a known
        /// layout.
        /// </summary>
        public void TripStatusChanged(EnumTripStatus updatedTripStatus)
        {
            OnPropertyChanged(nameof(TripManager));
            OnPropertyChanged(nameof(TripStatus));
            if (IsIPhone)
            {
                mainGrid.BackgroundColor = Color.FromHex("#202020");
            }

            // Default layout: map in row 0 spanning 5 rows; the found, assigned and arrived
            // statuses shrink it to row 2 with span 3.
            UpdateMapHeight(0, 5);

            if (updatedTripStatus != EnumTripStatus.CarFound)
            {
                mapViewCarFound.StopCarFoundAnimation();
            }

            if (updatedTripStatus != EnumTripStatus.SearchingCar)
            {
                searchingCarTop.StopSearchAnimation();
                googleMapsView.IsEnabled = true;
            }

            // The map is disabled during the search so gestures cannot move the pickup point;
            // every other status re-enables it above.
            if (updatedTripStatus == EnumTripStatus.SearchingCar)
            {
                googleMapsView.IsEnabled = false;
                // Resetting here gives the CarFound and CarsFound timers a full countdown for the
                // next proposal.
                RemainingAcceptanceSeconds = OrderUtils.TIMEOUT_ACCEPTTAXI_SECONDS;
                searchingCarTop.StartSearchAnimation();
                searchingCarBottom.StartTimerAllowingUserToCancelSearch();
            }

            if (updatedTripStatus == EnumTripStatus.CarFound)
            {
                if (IsIPhone)
                {
                    mainGrid.BackgroundColor = Color.FromHex("#36A056");
                }
                mapViewCarFound.StartCarFoundAnimation();
                OnPropertyChanged(nameof(RemainingAcceptanceSeconds));
                UpdateMapHeight(2, 3);
                mapViewCarFound.UpdateView();
                StartTimerForCarAcceptance();
            }

            if (updatedTripStatus == EnumTripStatus.CarsFound)
            {
                OnPropertyChanged(nameof(RemainingAcceptanceSeconds));
                mapViewMultipleProposedCars.UpdateView();
                StartTimerForChoosingCar();
            }

            if (updatedTripStatus == EnumTripStatus.CarAssigned)
            {
                UpdateMapHeight(2, 3);
                mapViewCarAssigned.UpdateView();
                StartTimerForCarAssigned();
                UpdateDriverAndCustomerOnMap();
            }

            if (updatedTripStatus == EnumTripStatus.CarArrived)
            {
                if (IsIPhone)
                {
                    mainGrid.BackgroundColor = Color.FromHex("#36A056");
                }
                UpdateMapHeight(2, 3);
                mapViewCarArrived.UpdateView();
                // Pin clearing is posted to the main thread because this callback may arrive from
                // a background source.
                Device.BeginInvokeOnMainThread(() => { ResetMapDrawings(); });
            }
            
            if (updatedTripStatus == EnumTripStatus.DriverCanceled)
            {
                mapViewDriverCanceled.UpdateView();
                Device.BeginInvokeOnMainThread(() => { ResetMapDrawings(); });
            }

            // Back to no order: clear the trip drawings, then recenter and re-geocode at the
            // device's current position as if the my-location button had been pressed.
            if (updatedTripStatus == EnumTripStatus.NoOrder)
            {
                Device.BeginInvokeOnMainThread(() => { ResetMapDrawings(); });
                
                var myLocation = new GpsCoordinates
                {
                    GpsLat = _currentLocationProvider.CurrentCoordinates.GpsLat,
                    GpsLong = _currentLocationProvider.CurrentCoordinates.GpsLong
                };
                
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await UpdateMarkerAndCurrentLocation(myLocation.GpsLat, myLocation.GpsLong, true);
                });
            }
        }

        /// <summary>
        /// When the server returns an open order, auto-centering stops, any chat is ended and the
        /// trip manager restores the order; PickupAddress is then repointed to the trip's address
        /// so the page and trip keep sharing one instance.
        /// </summary>
        private async void ResumeOpenOrderIfAny()
        {
            var resumeResponse = await CommunicationManager.ResumeOrder();
            if (resumeResponse != null)
            {
                _canContinueToUpdateMarkerOnMap = false;
                _chatManager.EndConversation();
                await TripManager.ResumeOrder(resumeResponse);
                PickupAddress = TripManager.CurrentTrip.PickupAddress;
            }
        }

        /// <summary>
        /// Device.StartTimer repeats while the callback returns true, so this ticks every second
        /// until the status leaves CarAssigned. Each read of RemainingArriveSeconds also redraws
        /// the driver pin.
        /// </summary>
        private void StartTimerForCarAssigned()
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                OnPropertyChanged(nameof(ArriveTimeAsString));
                if (RemainingArriveSeconds < 0)
                {
                    // Once the ETA has passed, the label turns red and stays red for the rest of
                    // this timer.
                    mapViewCarAssigned.UpdateColorOfArriveTimeLabel(Color.IndianRed);
                }

                return TripStatus == EnumTripStatus.CarAssigned;
            });
        }

        /// <summary>
        /// Acceptance countdown for a single proposed car. The value is announced before it is
        /// recomputed, so the UI lags one tick, and the check against zero uses the previous tick's
        /// value.
        /// </summary>
        private void StartTimerForCarAcceptance()
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                try
                {
                    // On Android the binding context is cleared and set again each tick to force
                    // every binding to refresh.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        BindingContext = null;
                        BindingContext = this;
                    }

                    OnPropertyChanged(nameof(RemainingAcceptanceSeconds));

                    // On timeout the taxi is rejected only if the status is still CarFound, so an
                    // accept that has already gone through is not undone.
                    if (RemainingAcceptanceSeconds <= 0)
                    {
                        if (TripManager.CurrentTrip.TripStatus == EnumTripStatus.CarFound)
                        {
                            TripManager.RejectTaxi();
                        }

                        return false;
                    }

                    if (TripManager.CurrentTrip != null)
                    {
                        // Example: with a 30 s timeout and 12.7 s since the proposal, (int)12.7 =
                        // 12 and 18 seconds remain; negative results are clamped to 0.
                        var diffInMinutes = (DateTime.Now - TripManager.CurrentTrip.ProposedCarsEntryDate).TotalSeconds;
                        var maxWaitTimeInSeconds = OrderUtils.TIMEOUT_ACCEPTTAXI_SECONDS;
                        var remainingSeconds = maxWaitTimeInSeconds - (int)diffInMinutes;

                        if (remainingSeconds < 0)
                        {
                            RemainingAcceptanceSeconds = 0;
                        } else
                        {
                            RemainingAcceptanceSeconds = remainingSeconds;
                        }
                    } else
                    {
                        RemainingAcceptanceSeconds = 0;
                    }

                    // At one second left, the accept button is disabled so a tap cannot land just
                    // as the timeout fires.
                    if (RemainingAcceptanceSeconds == 1)
                    {
                        mapViewCarFound.DisableAcceptCarBtn();
                    }

                    return TripStatus == EnumTripStatus.CarFound;
                }
                catch
                {
                    // Any exception ends this timer instead of repeating it every second.
                    return false;
                }
            });
        }

        /// <summary>
        /// Same countdown as StartTimerForCarAcceptance, but for the multiple-cars view: it stops
        /// when the status leaves CarsFound and rejects on timeout only while still in CarsFound.
        /// </summary>
        private void StartTimerForChoosingCar()
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                OnPropertyChanged(nameof(RemainingAcceptanceSeconds));

                if (RemainingAcceptanceSeconds <= 0)
                {
                    if (TripManager.CurrentTrip.TripStatus == EnumTripStatus.CarsFound)
                    {
                        TripManager.RejectTaxi();
                    }

                    return false;
                }

                if (TripManager.CurrentTrip != null)
                {
                    var diffInMinutes = (DateTime.Now - TripManager.CurrentTrip.ProposedCarsEntryDate).TotalSeconds;
                    var maxWaitTimeInSeconds = OrderUtils.TIMEOUT_ACCEPTTAXI_SECONDS;
                    var remainingSeconds = maxWaitTimeInSeconds - (int)diffInMinutes;

                    if (remainingSeconds < 0)
                    {
                        RemainingAcceptanceSeconds = 0;
                    } else
                    {
                        RemainingAcceptanceSeconds = remainingSeconds;
                    }
                } else
                {
                    RemainingAcceptanceSeconds = 0;
                }

                if (RemainingAcceptanceSeconds == 1)
                {
                    mapViewMultipleProposedCars.DisableAcceptCarBtn();
                }

                return TripStatus == EnumTripStatus.CarsFound;
            });
        }

        /// <summary>
        /// Polls connectivity every 30 seconds for the page's lifetime, since the callback always
        /// returns true; the first check happens 30 seconds after start. The offline flag is raised
        /// on every poll without internet, but cleared only when it is currently set.
        /// </summary>
        private async void StartCheckingInternetConnection()
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(30000), () =>
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (IsInternetConnectionUnavaible)
                    {
                        ChangeStatusOfInternetConnectionReverseWay(false);
                    }
                }
                else if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    ChangeStatusOfInternetConnectionReverseWay(true);
                }
                return true;
            });
        }

        /// <summary>
        /// Starts at most one auto-centering timer at a time: the flag doubles as the guard and as
        /// the timer's return value.
        /// </summary>
        private void StartUpdateLocationTimer()
        {
            if (_canContinueToUpdateMarkerOnMap)
            {
                return;
            }

            _canContinueToUpdateMarkerOnMap = true;
            try
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    // Once any order status is active, the timer clears the flag and stops.
                    if (TripManager.CurrentTrip.TripStatus != EnumTripStatus.NoOrder)
                    {
                        return _canContinueToUpdateMarkerOnMap = false;
                    }
                    
                    // The camera is centered once, on the first tick with valid device
                    // coordinates; clearing the flag makes this the last tick. The resulting
                    // camera idle event then geocodes the new center.
                    if (_currentLocationProvider.CurrentCoordinatesAreValid && googleMapsView != null)
                    {
                        googleMapsView.AnimateCamera(CameraUpdateFactory.NewPosition(new Position(_currentLocationProvider.CurrentCoordinates.GpsLat,
                                _currentLocationProvider.CurrentCoordinates.GpsLong)), TimeSpan.FromMilliseconds(1000));
                        _canContinueToUpdateMarkerOnMap = false;
                        
                        // Location checks against the server run in the background and are not
                        // awaited, so the timer callback returns at once.
                        Task.Factory.StartNew(async () =>
                        {
                            await CommunicationManager.IsNationalLocation(_currentLocationProvider
                                .CurrentCoordinates);
                            await CommunicationManager.GetNotificationFromServer(_currentLocationProvider.CurrentCoordinates);
                        });
                    }
                    return _canContinueToUpdateMarkerOnMap;
                });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Only CarArrived and DriverCanceled are forwarded to the trip manager, on the main
        /// thread; other statuses are ignored here.
        /// </summary>
        public void InOrderTripStatusChanged(EnumTripStatus enumTripStatus)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (enumTripStatus == EnumTripStatus.CarArrived)
                {
                    await TripManager.TaxiArrived();
                }
                else if (enumTripStatus == EnumTripStatus.DriverCanceled)
                {
                    await TripManager.DriverCanceled();
                }
            });
        }

        /// <summary>
        /// Stores the car position on the trip without drawing it; the car-assigned timer reads
        /// CarCoords each second through UpdateDriverAndCustomerOnMap.
        /// </summary>
        public void CarLocationUpdateReceived(GpsCoordinates carCoords)
        {
            if (TripManager.CurrentTrip.AssignedCar != null)
            {
                TripManager.CurrentTrip.AssignedCar.ProposedService.CarCoords = carCoords;
            }
        }

        /// <summary>
        /// Forwards to the matching child view by name; unknown names do nothing.
        /// </summary>
        public async Task AnimateAddressFrame(string viewName)
        {
            if (viewName == "selectlocation")
            {
                await selectLocationMiddle.AnimateAddressFrame();
            }
            else if (viewName == "searchingdestination")
            {
                await mapViewSearchingDestination.AnimateAddressFrame();
            }
        }

        /// <summary>
        /// Sets the offline flag and notifies bindings so the connection banner shows or hides.
        /// </summary>
        public async void ChangeStatusOfInternetConnectionReverseWay(bool newStatus)
        {
            IsInternetConnectionUnavaible = newStatus;
            OnPropertyChanged(nameof(IsInternetConnectionUnavaible));
        }

        /// <summary>
        /// The built-in location button and gestures are turned off because this page centers the
        /// camera itself; the camera event handlers drive pickup selection. The initial region is a
        /// 0.2 km radius around fixed coordinates.
        /// </summary>
        private void InitializeMap()
        {
            googleMapsView.MapType = MapType.Street;
            googleMapsView.MyLocationEnabled = false;
            googleMapsView.IsIndoorEnabled = true;
            googleMapsView.UiSettings.MyLocationButtonEnabled = false;
            googleMapsView.UiSettings.ZoomControlsEnabled = false;
            googleMapsView.UiSettings.CompassEnabled = false;
            googleMapsView.UiSettings.RotateGesturesEnabled = false;
            googleMapsView.CameraMoveStarted += GoogleMapsView_CameraMoveStarted;
            googleMapsView.CameraIdled += GoogleMapsView_CameraIdled;
            googleMapsView.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(44.4271287, 26.1002554),
                    Distance.FromKilometers(0.2)), true);
        }

        /// <summary>
        /// When no order is active, each camera stop geocodes the new center as the pickup.
        /// Coordinates are rounded to 6 decimal places, about 0.1 m.
        /// </summary>
        private void GoogleMapsView_CameraIdled(object sender, CameraIdledEventArgs e)
        {
            if (TripStatus == EnumTripStatus.NoOrder)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await UpdateMarkerAndCurrentLocation(Math.Round(e.Position.Target.Latitude,6), Math.Round(e.Position.Target.Longitude,6));
                });
            }
        }

        /// <summary>
        /// Only user gestures count: they stop the auto-centering timer and, with no order active,
        /// hide the address UI until the next camera idle shows it again.
        /// </summary>
        private void GoogleMapsView_CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
        {
            if (e.IsGesture)
            {
                _canContinueToUpdateMarkerOnMap = false;
                if (TripStatus == EnumTripStatus.NoOrder)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        selectLocationTopMiddle.SetVisibilityOnAddAddress(false);
                        selectLocationMiddle.SetVisibilityOnAddressInfo(false);
                        selectLocationBottom.SetVisibilityOnScreenButtons(false);
                    });
                }
            }
        }

        /// <summary>
        /// Removes every pin and polyline, including car, client and driver pins; callers redraw
        /// what they need afterwards.
        /// </summary>
        public async void ResetMapDrawings()
        {
            googleMapsView.Pins.Clear();
            googleMapsView.Polylines.Clear();
        }

        /// <summary>
        /// Pickup refresh: optionally recenters, geocodes into PickupAddress, shows the address UI,
        /// then fetches the nearby and total car counts and draws the nearby cars. It always
        /// returns true, even when geocoding fails.
        /// </summary>
        public async Task<bool> UpdateMarkerAndCurrentLocation(double latitude, double longitude, bool isMyLocationPressed = false)
        {
            if (isMyLocationPressed)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    googleMapsView.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude),
                        Distance.FromKilometers(0.2)), true);
                });
            }

            // The geocoding result is not checked; on failure PickupAddress is already marked
            // unknown.
            await CalculateLocationNameAsync(latitude, longitude);
            OnPropertyChanged(nameof(PickupAddress));
            OnPropertyChanged("PickupAddress.CompleteAddress");
            Device.BeginInvokeOnMainThread(() =>
            {
                selectLocationTopMiddle.SetVisibilityOnAddAddress(true);
                selectLocationMiddle.SetVisibilityOnAddressInfo(true);
                selectLocationBottom.SetVisibilityOnScreenButtons(true);
            });

            // Server calls follow the UI update, so the address is shown before the car counts
            // arrive.
            var (availableNumberOfCarsInRange, availableGpsCoords) = await CommunicationManager.CarsInRange(new GpsCoordinates{ GpsLat = latitude, GpsLong = longitude});

            _availableNoOfCarsInRange = availableNumberOfCarsInRange;
            _availableCarsCorrdsInRange = availableGpsCoords;
            
            _totalNumberOfCars = await CommunicationManager.TotalCarsOnline();
            AvailableCarsAsString = string.Format("{0} masini in apropiere din {1} online", _availableNoOfCarsInRange, _totalNumberOfCars);
            OnPropertyChanged(nameof(AvailableCarsAsString));
            
            // Drawing goes to the main thread because pins are UI objects.
            Device.BeginInvokeOnMainThread(() =>
            {
                UpdateDriversOnMap();
            });
            return true;
        }

        /// <summary>
        /// Clears PickupAddress and fills it from device geocoding, falling back to the server when
        /// the placemark is missing or yields an empty or unknown address. It returns false only
        /// when an exception occurs, and every path assigns the address back to the current trip.
        /// </summary>
        private async Task<bool> CalculateLocationNameAsync(double latitude, double longitude)
        {
            PickupAddress.Reset();
            
            try
            {
                // This checks the device's own coordinates, not the passed ones; while they are
                // invalid, any map point gives an unknown address.
                if (!_currentLocationProvider.CurrentCoordinatesAreValid)
                {
                    PickupAddress.SetUnknown();
                    TripManager.CurrentTrip.PickupAddress = PickupAddress;
                    return true;
                }

                // Only the first placemark is used; a null result list is treated like no
                // placemark.
                var placemark = (await Geocoding.GetPlacemarksAsync(latitude, longitude))?.FirstOrDefault();
            
                if (placemark != null)
                {
                    PickupAddress.Locality = placemark.Locality;

                    // A blank street name is skipped, leaving whatever Reset put there.
                    if (!string.IsNullOrWhiteSpace(placemark.Thoroughfare))
                    {
                        PickupAddress.StreetName = placemark.Thoroughfare;
                    }
                    PickupAddress.StreetNumber = placemark.SubThoroughfare;
                    PickupAddress.Coords.GpsLat = latitude;
                    PickupAddress.Coords.GpsLong = longitude;

                    // The coordinates are already set here and SetUnknown runs before the server
                    // lookup; the server address then overwrites StreetName.
                    if (PickupAddress.IsEmptyOrUnknown())
                    {
                        PickupAddress.SetUnknown();
                        var address = await CommunicationManager.GetAddressByLocation(new GpsCoordinates
                        {
                            GpsLat = latitude,
                            GpsLong = longitude
                        });
                        PickupAddress.StreetName = address;
                    }
                }
                else
                {
                    PickupAddress.SetUnknown();
                    PickupAddress.Coords.GpsLat = latitude;
                    PickupAddress.Coords.GpsLong = longitude;
                    var address = await CommunicationManager.GetAddressByLocation(new GpsCoordinates
                    {
                        GpsLat = latitude,
                        GpsLong = longitude
                    });
                    PickupAddress.StreetName = address;
                }
            }
            catch (Exception exception)
            {
                // On any failure the address is marked unknown and the caller continues.
                Console.WriteLine($"Unable to GetPlacemarksAsync... {exception}");
                PickupAddress.SetUnknown();
                TripManager.CurrentTrip.PickupAddress = PickupAddress;
                return false;
            }
            
            TripManager.CurrentTrip.PickupAddress = PickupAddress;
            return true;
        }

        /// <summary>
        /// Draws a trip preview: the client and finish pins, an optional black path, and a camera
        /// region that holds both ends.
        /// </summary>
        public void UpdateSourceAndDestinationLocation(GpsCoordinates sourceCoordinates, GpsCoordinates destinationCoordinates, List<GpsCoordinates> pathCoordinates)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ResetMapDrawings();
                var pinSource = new Pin
                {
                    Icon = BitmapDescriptorFactory.FromBundle("icon_map_client.png"),
                    Position = new Position(sourceCoordinates.GpsLat, sourceCoordinates.GpsLong),
                    Address = "",
                    Tag = "sourcePin",
                    Label = ""
                };
                googleMapsView.Pins.Add(pinSource);

                var pinDestination = new Pin
                {
                    Icon = BitmapDescriptorFactory.FromBundle("icon_map_finish.png"),
                    Position = new Position(destinationCoordinates.GpsLat, destinationCoordinates.GpsLong),
                    Address = "",
                    Tag = "destinationPin",
                    Label = ""
                };
                googleMapsView.Pins.Add(pinDestination);

                // An empty path draws only the two pins.
                if (pathCoordinates.Count > 0)
                {
                    var polyline = new Polyline();
                    foreach (var pathCoordinate in pathCoordinates)
                    {
                        polyline.Positions.Add(new Position(pathCoordinate.GpsLat, pathCoordinate.GpsLong));
                    }

                    polyline.StrokeColor = Color.Black;
                    polyline.StrokeWidth = 5;
                    googleMapsView.Polylines.Add(polyline);
                }

                var sourceLocation = new Location(sourceCoordinates.GpsLat, sourceCoordinates.GpsLong);
                var destinationLocation = new Location(destinationCoordinates.GpsLat, destinationCoordinates.GpsLong);
                var distKm = Location.CalculateDistance(sourceLocation, destinationLocation, DistanceUnits.Kilometers);
                // The span is centered on the spherical midpoint with radius equal to the distance
                // plus 0.1 km. Since the radius is measured from the center, roughly twice the
                // needed distance is visible.
                var mapSpan = MapSpan.FromCenterAndRadius(GetCenterOfCoordinates(new List<Location> { sourceLocation, destinationLocation }), Distance.FromKilometers(distKm + 0.1));
                googleMapsView.MoveToRegion(mapSpan);
            });
        }

        /// <summary>
        /// Moves the map between grid rows, for example (0,5) for full height and (2,3) for the
        /// smaller map under trip panels.
        /// </summary>
        public async void UpdateMapHeight(int row, int rowSpan)
        {
            googleMapsView.SetValue(Grid.RowProperty, row);
            googleMapsView.SetValue(Grid.RowSpanProperty, rowSpan);
        }

        /// <summary>
        /// Clears all drawings, then adds one untagged car pin per nearby car. Because they are
        /// untagged, UpdateDriverAndCustomerOnMap does not treat them as client or driver pins.
        /// </summary>
        private void UpdateDriversOnMap()
        {
            ResetMapDrawings();
            for (var i = 0; i < _availableCarsCorrdsInRange.Count; i++)
            {
                var availableCarsCoordinatesInRange = _availableCarsCorrdsInRange[i];
                var pin2 = new Pin
                {
                    Icon = BitmapDescriptorFactory.FromBundle("icon_map_car.png"),
                    Label = "",
                    Address = "",
                    Position = new Position(availableCarsCoordinatesInRange.GpsLat, availableCarsCoordinatesInRange.GpsLong)
                };

                googleMapsView.Pins.Add(pin2);
            }
        }

        /// <summary>
        /// Keeps one pin tagged client at the pickup and one tagged driver at the assigned car,
        /// then fits the camera to both. Any exception is swallowed so a bad tick does not stop the
        /// timer.
        /// </summary>
        private void UpdateDriverAndCustomerOnMap()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    double distanceBetweenOldDriverPositionAndNewDriverPosition = 0;
                    var pinClient = googleMapsView.Pins.Where((pin) => pin.Tag != null && pin.Tag.ToString() == "client").FirstOrDefault();
                    var pinDriver = googleMapsView.Pins.Where((pin) => pin.Tag != null && pin.Tag.ToString() == "driver").FirstOrDefault();

                    // Without a client pin, the map is cleared (dropping any nearby-car pins) and
                    // the driver position sentinel is reset, so the driver pin is redrawn from
                    // scratch.
                    if (pinClient == null)
                    {
                        ResetMapDrawings();
                        _lastDriverPinPosition = new Location(0, 0);
                        var pin1 = new Pin
                        {
                            Icon = BitmapDescriptorFactory.FromBundle("icon_map_client.png"),
                            Position = new Position(PickupAddress.Coords.GpsLat, PickupAddress.Coords.GpsLong),
                            Address = "",
                            Tag = "client",
                            Label = ""
                        };
                        googleMapsView.Pins.Add(pin1);
                    }


                    var newDriverCoords = new GpsCoordinates();
                    // Without an assigned car the driver coordinates stay at their defaults.
                    if (TripManager.CurrentTrip.AssignedCar != null)
                    {
                        newDriverCoords =TripManager.CurrentTrip.AssignedCar.ProposedService.CarCoords;
                    }
                    var sourceLocation = new Location(newDriverCoords.GpsLat, newDriverCoords.GpsLong);
                    var destinationLocation = new Location(PickupAddress.Coords.GpsLat, PickupAddress.Coords.GpsLong);

                    // The movement distance is computed only after a real driver position is
                    // recorded; otherwise it stays 0, so an existing driver pin is kept.
                    if (_lastDriverPinPosition.Latitude != 0 && _lastDriverPinPosition.Longitude != 0)
                    {
                        distanceBetweenOldDriverPositionAndNewDriverPosition =
                            Location.CalculateDistance(_lastDriverPinPosition, sourceLocation, DistanceUnits.Kilometers);
                    }

                    // The driver pin is replaced only when missing or moved at least 0.01 km (10
                    // m), which avoids flicker from small GPS changes.
                    if (pinDriver == null || (pinDriver != null && distanceBetweenOldDriverPositionAndNewDriverPosition >= 0.0100))
                    {
                        if (pinDriver != null)
                        {
                            googleMapsView.Pins.Remove(pinDriver);
                        }

                        var pin2 = new Pin
                        {
                            Icon = BitmapDescriptorFactory.FromBundle("icon_map_car.png"),
                            Position = new Position(newDriverCoords.GpsLat, newDriverCoords.GpsLong),
                            Address = "",
                            Tag = "driver",
                            Label = ""
                        };
                        googleMapsView.Pins.Add(pin2);
                        _lastDriverPinPosition = new Location(newDriverCoords.GpsLat, newDriverCoords.GpsLong);
                    }

                    // The camera is refitted on every call, around the midpoint of driver and
                    // pickup, with 0.12 km added to their distance.
                    var distKm = Location.CalculateDistance(destinationLocation, sourceLocation, DistanceUnits.Kilometers);
                    var mapSpan = MapSpan.FromCenterAndRadius(GetCenterOfCoordinates(new List<Location> { destinationLocation, sourceLocation }), Distance.FromKilometers(distKm + 0.12));
                    googleMapsView.MoveToRegion(mapSpan);
                }
                catch
                {

                }
            });
        }

        /// <summary>
        /// Geographic midpoint: each point becomes a unit vector on the sphere, the vectors are
        /// averaged, and the average is converted back to latitude and longitude. Example: (0,0)
        /// and (0,90) give x=0.5, y=0.5, z=0, so the result is latitude 0, longitude 45. Callers
        /// here always pass two locations.
        /// </summary>
        private Position GetCenterOfCoordinates(List<Location> geoCoordinates)
        {
            var x = 0.0;
            var y = 0.0;
            var z = 0.0;

            foreach(var coordinate in geoCoordinates)
            {
                // Degrees to radians, since Math trigonometry works in radians.
                double latitude = coordinate.Latitude * Math.PI / 180;
                double longitude = coordinate.Longitude * Math.PI / 180;

                x += Math.Cos(latitude) * Math.Cos(longitude);
                y += Math.Cos(latitude) * Math.Sin(longitude);
                z += Math.Sin(latitude);
            }

            var total = geoCoordinates.Count;

            x = x / total;
            y = y / total;
            z = z / total;

            //I am going for the average
            double centralLongitude = Math.Atan2(y, x);
            // The length of the averaged vector in the equatorial plane; Atan2 of z against it
            // gives the latitude even when the averaged vector is shorter than 1.
            double centralSquareRoot = Math.Sqrt(x * x + y * y);
            double centralLatitude = Math.Atan2(z, centralSquareRoot);

            // Radians back to degrees for the map Position.
            return new Position(centralLatitude * 180 / Math.PI, centralLongitude * 180 / Math.PI);
        }
    }
}
