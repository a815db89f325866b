/*
 * Cycles a search icon through three images every 600 ms while a shared flag stays set.
 * StartSearchAnimation sets the flag and runs the loop on the main thread, and StopSearchAnimation
 * clears it so the loop ends.
 */
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewTopSearchingCar : ContentView
    {
        private ITripManager _tripManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }

        /// <summary>
        /// The animation loop reads this flag before each icon change.
        /// </summary>
        private bool _shouldAnimationWork { get; set; } = false;
        public bool IsIPhone => _deviceManager.IsIPhone;
        public MapViewTopSearchingCar()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            InitializeComponent();
        }

        public void StartSearchAnimation()
        {
            _shouldAnimationWork = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                while (_shouldAnimationWork)
                {
                    // The cases match the "File: name" text of the current source and step the
                    // icon from image 1 to 3 to 2 and back to 1, while any other source resets it
                    // to image 1.
                    switch (searchTaxiIcon.Source.ToString())
                    {
                        case "File: icon_search_taxi.png":
                            searchTaxiIcon.Source = "icon_search_taxi_3.png";
                            break;
                        case "File: icon_search_taxi_2.png":
                            searchTaxiIcon.Source = "icon_search_taxi.png";
                            break;
                        case "File: icon_search_taxi_3.png":
                            searchTaxiIcon.Source = "icon_search_taxi_2.png";
                            break;
                        default:
                            searchTaxiIcon.Source = "icon_search_taxi.png";
                            break;
                    }
                    await System.Threading.Tasks.Task.Delay(600);
                }
            });
        }

        /// <summary>
        /// The loop stops only at its next flag check, up to 600 ms later.
        /// </summary>
        public void StopSearchAnimation()
        {
            _shouldAnimationWork = false;
        }
    }
}
