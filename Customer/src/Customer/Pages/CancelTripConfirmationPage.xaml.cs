/*
 * Confirmation dialog for cancelling a trip, shown modally. It takes the shared trip manager from
 * the dependency service, binds its XAML to itself and ignores the hardware back button. "Yes"
 * sets the manager's cancel flag before closing, while "No" only closes.
 */
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelTripConfirmationPage : ContentPage
    {
        #region PROPERTIES
        /// <summary>
        /// The page is its own binding context, so XAML bindings reach the shared manager through
        /// this property.
        /// </summary>
        public ITripManager TripManager { get; private set; }

        IDeviceManager _deviceManager { get; set; }
        public bool IsIPhone => _deviceManager.IsIPhone;
        #endregion

        #region CONSTRUCTOR

        public CancelTripConfirmationPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();

            TripManager = DependencyService.Get<ITripManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }

            this.BindingContext = this;
            // Tells bindings attached before the context was set to read the manager again.
            OnPropertyChanged("TripManager");
        }
        #endregion

        #region OVERRIDES
        /// <summary>
        /// Returning true handles the back press, so only the two buttons can close the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #endregion

        #region EVENTS

        public async void No_Clicked(object sender, System.EventArgs e)
        {
            // Disabling first stops repeated taps from starting a second pop while the first is
            // awaited.
            noBtn.IsEnabled = false;

            // This works only if MainPage is a MasterDetailPage whose Detail navigation pushed
            // this page modally.
            await (App.Current.MainPage as MasterDetailPage).Detail.Navigation.PopModalAsync();
        }

        public async void Yes_Clicked(object sender, System.EventArgs e)
        {
            yesBtn.IsEnabled = false;

            // The page only records the choice on the manager and cancels nothing itself.
            TripManager.IsOrderCanceledByClient = true;

            await (App.Current.MainPage as MasterDetailPage).Detail.Navigation.PopModalAsync();
        }
        #endregion
    }
}
