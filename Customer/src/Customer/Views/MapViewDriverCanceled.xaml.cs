/*
 * Shows the current trip's assigned car and driver picture, and handles an OK tap. The constructor
 * gets its services from DependencyService. UpdateView must run once the trip has an assigned car,
 * so the bindings refresh. Ok_Clicked ends the chat, awaits boarding, stores the trip as unrated
 * and then pushes a thank-you page modally.
 */
namespace Customer.Views
{
	using System;

	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using Customer.Pages;
	using Customer.Interfaces;
	using Customer.Helpers;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapViewDriverCanceled : ContentView
	{
		ITripManager _tripManager { get; set; }
		IDeviceManager _deviceManager { get; set; }
		IHistoryManager _historyManager { get; set; }
		IChatManager _chatManager { get; set; }

		public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }
        
        public Model.Car SelectedCar
		{
            get { return _tripManager.CurrentTrip.AssignedCar; }
		}

        public string AssignedDriverPicture { get { return _assignedDriverPicture; } }
        private string _assignedDriverPicture = "";
        
        public MapViewDriverCanceled()
		{
			_tripManager = DependencyService.Get<ITripManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _historyManager = DependencyService.Get<IHistoryManager>();
            _chatManager = DependencyService.Get<IChatManager>();

			InitializeComponent();

			// Only this grid's bindings resolve against this instance's properties.
			singleDriverInfoGrid.BindingContext = this;
		}

		public void UpdateView() 
		{
            // The picture string is derived from the driver's identifier, with a flag that is true
            // only on Android. The two notifications that follow make bound controls re-read both
            // getters.
            _assignedDriverPicture = DriverIdentityUtils.DriverPictureByDriverIdentifier(_tripManager.CurrentTrip.AssignedCar.Driver.DriverPicture, Device.RuntimePlatform == Device.Android);
            OnPropertyChanged("AssignedDriverPicture");
            OnPropertyChanged("SelectedCar");
		}

		async void Ok_Clicked(object sender, EventArgs e)
		{
            _chatManager.EndConversation();

            await _tripManager.BoardTaxi();
			
			// This runs after BoardTaxi completes, so it records whatever CurrentTrip holds at
			// that point.
			_historyManager.AddUnratedTrip(_tripManager.CurrentTrip);

			// MainPage must be a MasterDetailPage; otherwise the as-cast yields null and this line
			// throws.
			await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushModalAsync(new ThankYouPage());
		}
	}
}
