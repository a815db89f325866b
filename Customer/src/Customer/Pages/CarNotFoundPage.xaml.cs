/*
 * Shows a no-car-found screen where the user either cancels or retries a taxi search. Both
 * handlers close the modal on the Detail page's navigation; cancel stops the search first, while
 * retry closes first and then searches again with the service type passed to the constructor.
 */
using Customer.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarNotFoundPage : ContentPage
    {
        public ITripManager TripManager { get; private set; }
        IDeviceManager _deviceManager { get; set; }
        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }
        /// <summary>
        /// The constructor always overwrites this default, even with null.
        /// </summary>
        string _serviceType { get; set; } = "standard";
        public CarNotFoundPage(string serviceType)
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();

            TripManager = DependencyService.Get<ITripManager>();
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // IsIPhone reads _deviceManager, so it must be resolved before this check.
            if(IsIPhone)
            {
                 mainGrid.Padding = new Thickness {Top = 40};
            }
            _serviceType = serviceType;
            BindingContext = this;
            // Raises a change notice so bindings pick up TripManager now that it is set.
            OnPropertyChanged("TripManager");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the press, leaving the buttons as the only way out.
            return true;//Disallow android back button, user can cancel service in app
        }

        public async void CancelOrder_Clicked(object sender, EventArgs e)
        {
            //Cancel order
            cancelBtn.IsEnabled = false;
            await TripManager.CancelTaxiSearch();
            // Throws InvalidCastException if MainPage is not a MasterDetailPage.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
        }
        public async void Retry_Clicked(object sender, EventArgs e)
        {
            retryBtn.IsEnabled = false;
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
            // The new search starts only after the modal is popped and a 10 ms pause.
            await Task.Delay(10);
            await TripManager.SearchTaxi(_serviceType);
        }
    }
}
