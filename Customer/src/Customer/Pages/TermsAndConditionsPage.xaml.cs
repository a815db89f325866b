/*
 * Shows terms-and-conditions text read once from an embedded asset, with the page as its own
 * binding source. The hardware back button is ignored, so the page is left only through the
 * back-button handler, which pops the master-detail page's detail stack to its root.
 */
using Customer.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : ContentPage
    {
        private IDeviceManager _deviceManager { get; set; }
        public bool IsIPhone => _deviceManager.IsIPhone;
        public string Text { get; private set; }

        public TermsAndConditionsPage()
        {
            // Fetched first because IsIPhone reads this field.
            _deviceManager = DependencyService.Get<IDeviceManager>();
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness
                {
                    Top = 40
                };
            }

            Text = Model.FileReader.ReadText("Customer.Assets.Texts.TermsAndConditions.txt");

            // Set after Text is filled, because Text's setter raises no change notification.
            this.BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled.
            return true;
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopToRootAsync();
        }
    }
}
