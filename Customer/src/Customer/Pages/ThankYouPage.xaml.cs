/*
 * Confirmation page without a navigation bar that ignores the hardware back button, so only its
 * confirm button closes it by popping the top modal page.
 */
using System;
using Customer.Interfaces;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThankYouPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }
        public bool IsIPhone => _deviceManager.IsIPhone;

        public ThankYouPage()
        {
            // Resolved first because IsIPhone reads it right after InitializeComponent.
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }
            BindingContext = this;
        }


        /// <summary>
        /// Returning true marks the back press as handled, so the page stays open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            // The cast throws if the main page is not a MasterDetailPage.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
        }

    }
}
