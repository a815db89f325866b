/*
 * Modal page that lets the user pick a standard or premium taxi service. Each choice button
 * disables itself, pops this modal from the master-detail page's Detail navigation, then asks the
 * trip manager to search with the matching service type. Closing cancels the taxi search instead.
 * The buttons are re-enabled every time the page appears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Customer;
using Customer.Interfaces;
using Customer.Helpers;


namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardPremiumSelectionPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }
        ITripManager _tripManager { get; set; }

        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }

        public StandardPremiumSelectionPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _tripManager = DependencyService.Get<ITripManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }


            // Binds the page to itself so the XAML can read IsIPhone.
            BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the page leaves only through the
            // close or service buttons.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Re-enables buttons that a click handler disabled, so a reappearing page is usable
            // again.
            standardBtn.IsEnabled = true;
            premiumBtn.IsEnabled = true;
            infoBtn.IsEnabled = true;
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            await _tripManager.CancelTaxiSearch();
            // The cast assumes the app's main page is a MasterDetailPage and throws otherwise.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
        }

        async void StandardService_Clicked(object sender, EventArgs e)
        {
            // Disabled first so a second tap cannot start another pop and search while the awaits
            // run.
            standardBtn.IsEnabled = false;

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
            await System.Threading.Tasks.Task.Delay(10);
            await _tripManager.SearchTaxi(OrderUtils.SERVICETYPE_STANDARD);
        }

        async void PremiumService_Clicked(object sender, EventArgs e)
        {
            premiumBtn.IsEnabled = false;

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
            await System.Threading.Tasks.Task.Delay(10);
            await _tripManager.SearchTaxi(OrderUtils.SERVICETYPE_PREMIUM);
        }

        void InfoPremiumService_Clicked(object sender, EventArgs e)
        {
            infoBtn.IsEnabled = false;
        }

    }
}
