/*
 * Shows the first car proposed for the current trip and lets the customer accept or reject it,
 * while a four-frame taxi image loops as a waiting animation. The trip, device and history
 * services come from DependencyService in the constructor. UpdateView must run once the trip has
 * at least one proposed car: it reads the car at index 0 and raises change notifications so the
 * bound driver grid refreshes. The start and stop animation methods share one flag, which the
 * main-thread loop checks every 200 ms.
 */
using System;
using System.Threading.Tasks;
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewCarFound : ContentView
    {
        ITripManager _tripManager { get; set; }
        IDeviceManager _deviceManager { get; set; }
        IHistoryManager _historyManager { get; set; }
        public bool IsIPhone => _deviceManager.IsIPhone;
        public Car FirstProposedCar { get; private set; }
        bool _shouldAnimationWork { get; set; }
        
        string _proposedDriverPicture = "";

        public string ProposedDriverPicture => _proposedDriverPicture;

        public MapViewCarFound()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _historyManager = DependencyService.Get<IHistoryManager>();
            
            InitializeComponent();
        }

        public void UpdateView()
        {
            // Binding to this control lets the grid's bindings read FirstProposedCar and
            // ProposedDriverPicture.
            singleDriverInfoGrid.BindingContext = this;

            acceptCarBtn.IsEnabled = true;

            // Assumes at least one proposed car, since an empty list makes the indexer throw.
            FirstProposedCar = _tripManager.CurrentTrip.ProposedCars[0];
            // The second argument is true only when running on Android.
            _proposedDriverPicture = DriverIdentityUtils.DriverPictureByDriverIdentifier(FirstProposedCar.Driver.DriverPicture, Device.RuntimePlatform == Device.Android);

            acceptCarBtn.Text = $"ACCEPT {FirstProposedCar.ProposedService.CarEta} min";
            // For national locations the company identifier comes before the price, for example "X
            // 2.5 lei / Km" instead of "2.5 lei / Km".
            pricePerKmLabel.Text = !_tripManager.CurrentTrip.IsNationalLocation ? 
                $"{FirstProposedCar.CarPreferences.PricePerKm} lei / Km" : 
                $"{FirstProposedCar.CompanyIdentifier} {FirstProposedCar.CarPreferences.PricePerKm} lei / Km";

            // Both values are assigned without a notifying setter, so these calls are what refresh
            // the bound grid.
            OnPropertyChanged("FirstProposedCar");
            OnPropertyChanged("ProposedDriverPicture");
        }

        public void StartCarFoundAnimation()
        {
            _shouldAnimationWork = true;

            // The await between frames hands the main thread back to the UI, and a stop takes
            // effect at the next check, up to 200 ms later.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (_shouldAnimationWork)
                {
                    // The cases match the "File: name" text of the current source, and any other
                    // text resets the animation to frame 1.
                    switch (carAnimation.Source.ToString())
                    {
                        case "File: taxi_anim_1.png":
                            carAnimation.Source = "taxi_anim_2.png";
                            break;

                        case "File: taxi_anim_2.png":
                            carAnimation.Source = "taxi_anim_3.png";
                            break;

                        case "File: taxi_anim_3.png":
                            carAnimation.Source = "taxi_anim_4.png";
                            break;

                        case "File: taxi_anim_4.png":
                            carAnimation.Source = "taxi_anim_1.png";
                            break;

                        default:
                            carAnimation.Source = "taxi_anim_1.png";
                            break;
                    }
                    await Task.Delay(200);
                }
            });
        }

        public void StopCarFoundAnimation()
        {
            _shouldAnimationWork = false;
        }

        public void DisableAcceptCarBtn()
        {
            acceptCarBtn.IsEnabled = false;
        }

        async void RejectCar_Clicked(object sender, EventArgs e)
        {
            await _tripManager.RejectTaxi();
        }

        async void AcceptCar_Clicked(object sender, EventArgs e)
        {
            // If no proposed car remains, the taxi search is cancelled instead.
            if (_tripManager.CurrentTrip.ProposedCars.Count > 0)
            {
                var c = _tripManager.CurrentTrip.ProposedCars[0];
                await _tripManager.AcceptTaxi(c);
                // The trip is recorded only after AcceptTaxi has completed.
                _historyManager.AddUnratedTrip(_tripManager.CurrentTrip);
            }
            else
            {
                await _tripManager.CancelTaxiSearch();
            }
        }
    }
}
