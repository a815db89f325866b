/*
 * Shows the current trip's assigned car and driver picture in a grid bound to this view, with
 * buttons to open chat or board. The managers come from DependencyService before the XAML loads.
 * UpdateView must be called once the trip has an assigned car with a driver, to compute the
 * picture and refresh the bindings.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Customer.Interfaces;
using Customer.Model;
using Customer.Pages;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewCarArrived : ContentView
    {
        public bool IsIPhone => _deviceManager.IsIPhone;
        private ITripManager _tripManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }
        private IChatManager _chatManager { get; set; }
        /// <summary>
        /// Read anew from the current trip on each access, but bindings only re-read it when
        /// UpdateView raises SelectedCar.
        /// </summary>
        public Customer.Model.Car SelectedCar => _tripManager.CurrentTrip.AssignedCar;
        private string _assignedDriverPicture = "";
        public string AssignedDriverPicture => _assignedDriverPicture;

        public MapViewCarArrived()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _chatManager = DependencyService.Get<IChatManager>();
            InitializeComponent();
            // Only the driver info grid binds to this view; other elements keep their inherited
            // context.
            singleDriverInfoGrid.BindingContext = this;
        }

        public void UpdateView()
        {
            // The result is cached in the backing field, so the binding sees it only after the
            // notification below; the flag is whether the runtime platform is Android.
            _assignedDriverPicture = Helpers.DriverIdentityUtils.DriverPictureByDriverIdentifier(_tripManager.CurrentTrip.AssignedCar.Driver.DriverPicture, Device.RuntimePlatform == Device.Android);
            OnPropertyChanged("AssignedDriverPicture");
            OnPropertyChanged("SelectedCar");
        }

        async void OpenChat_Clicked(object sender, EventArgs e)
        {
            var mainPage = Application.Current.MainPage as MasterDetailPage;
            await mainPage.Detail.Navigation.PushAsync(new ChatPage());
        }

        async void Board_Clicked(object sender, EventArgs e)
        {
            // The conversation ends first, and the thank-you page is pushed modally only after
            // BoardTaxi completes.
            _chatManager.EndConversation();
            await _tripManager.BoardTaxi();
            var mainPage = Application.Current.MainPage as MasterDetailPage;
            await mainPage.Detail.Navigation.PushModalAsync(new ThankYouPage());
        }
    }
}
