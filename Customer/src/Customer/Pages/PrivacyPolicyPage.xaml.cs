/*
 * Shows privacy policy text read from an embedded resource, binding the page to itself so its XAML
 * can read Text and IsIPhone. Navigation away happens through the back button handler, which
 * returns to the root of the detail stack.
 */
using System;

using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        private IDeviceManager _deviceManager { get; set; }
        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }
        public string Text { get; private set; }

        public PrivacyPolicyPage()
        {
            // This must be resolved before IsIPhone is read below, since that getter dereferences
            // it.
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }

            Text = FileReader.ReadText("Customer.Assets.Texts.PrivacyPolicy.txt");

            BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so the page is left only through
            // BackButton_Clicked.
            return true;
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            // This clears every pushed page, not just this one, and assumes MainPage is a
            // MasterDetailPage.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }
    }
}
