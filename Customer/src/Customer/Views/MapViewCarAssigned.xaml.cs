/*
 * Shows the car and driver assigned to the current trip, with its driver-info grid bound to this
 * view so SelectedCar and AssignedDriverPicture read live from the trip manager. UpdateView
 * refreshes the picture and raises change notifications. OnMapAppearing re-arms the buttons and
 * handles a pending client cancellation. The chat and cancel buttons disable themselves and push
 * pages onto the main master-detail page's detail navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using Customer.Model;
using Customer.Interfaces;
using Customer.Pages;
using Customer.Helpers;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewCarAssigned : ContentView
    {
        private ITripManager _tripManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }

        public Car SelectedCar
        { get { return _tripManager.CurrentTrip.AssignedCar; } }

        public string AssignedDriverPicture
        { get { return _assignedDriverPicture; } }

        /// <summary>
        /// Empty until UpdateView runs, so the bound picture shows nothing before the first update.
        /// </summary>
        private string _assignedDriverPicture = "";

        public MapViewCarAssigned()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();

            InitializeComponent();

            // Set after InitializeComponent, since the grid only exists once the XAML is loaded.
            singleDriverInfoGrid.BindingContext = this;
        }

        public void UpdateView()
        {
            // Needs a current trip with an assigned car and driver; if any of them is null, this
            // line throws.
            _assignedDriverPicture = DriverIdentityUtils.DriverPictureByDriverIdentifier(_tripManager.CurrentTrip.AssignedCar.Driver.DriverPicture, Device.RuntimePlatform == Device.Android);

            OnPropertyChanged("AssignedDriverPicture");
            OnPropertyChanged("SelectedCar");
        }

        public void UpdateColorOfArriveTimeLabel(Color color)
        {
            arriveTimeLabel.TextColor = color;
        }

        public void OnMapAppearing()
        {
            openChatBtn.IsEnabled = true;
            cancelTripBtn.IsEnabled = true;

            arriveTimeLabel.TextColor = Color.White;

            CheckTripStatus();
        }

        private async void CheckTripStatus()
        {
            if (_tripManager.IsOrderCanceledByClient)
            {
                // The flag is cleared before awaiting, so a second appearance during the await
                // does not report the cancellation again.
                _tripManager.IsOrderCanceledByClient = false;

                await _tripManager.CustomerCanceled();

                await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushModalAsync(new ThankYouPage());
            }
        }

        private async void OpenChat_Clicked(object sender, EventArgs e)
        {
            // Disabled so a double tap cannot push two chat pages; OnMapAppearing turns it back
            // on.
            openChatBtn.IsEnabled = false;

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ChatPage());
        }

        private async void CancelTrip_Clicked(object sender, EventArgs e)
        {
            // Disabled so a double tap cannot push two confirmation pages; OnMapAppearing turns it
            // back on.
            cancelTripBtn.IsEnabled = false;

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushModalAsync(new CancelTripConfirmationPage());
        }
    }
}
