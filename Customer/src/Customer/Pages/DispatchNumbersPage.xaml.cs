/*
 * Shows a fixed list of dispatch phone numbers grouped by mobile operator and dials whichever
 * number the user taps. The page binds to itself, so the XAML reads Phones and IsIPhone directly.
 * The constructor fetches the device manager before the IsIPhone check needs it. A tapped number
 * goes to the system dialer, with a tel: URI as the fallback.
 */
using Customer.Interfaces;
using Customer.Models;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispatchNumbersPage : ContentPage
    {
        private IDeviceManager _deviceManager { get; set; }
        /// <summary>
        /// Reads through _deviceManager, so this throws if no IDeviceManager implementation was
        /// registered.
        /// </summary>
        public bool IsIPhone
        {
            get
            {
                return _deviceManager.IsIPhone;
            }
        }
        /// <summary>
        /// Holds three operator entries of six numbers each; button labels come from these strings.
        /// </summary>
        public List<PhonesByOperator> Phones { get; private set; } = new List<PhonesByOperator>()
        {
            new PhonesByOperator
            {
                Name = "Telekom",
                Image = "asset_102.png",
                Number01 = "021 5501",
                Number02 = "021 5502",
                Number03 = "021 5503",
                Number04 = "021 5504",
                Number05 = "0766.55.5501",
                Number06 = "0766.55.5502"
            },
            new PhonesByOperator
            {
                Name = "Vodafone",
                Image = "asset_103.png",
                Number01 = "0722.55.5501",
                Number02 = "0722.55.5502",
                Number03 = "0723.55.5501",
                Number04 = "0723.55.5502",
                Number05 = "0724.55.5501",
                Number06 = "0724.55.5502"
            },
            new PhonesByOperator
            {
                Name = "Orange",
                Image = "asset_104.png",
                Number01 = "0740.55.5501",
                Number02 = "0740.55.5502",
                Number03 = "0741.55.5501",
                Number04 = "0741.55.5502",
                Number05 = "0742.55.5501",
                Number06 = "0742.55.5502"
            }
        };

        public DispatchNumbersPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Only iPhones get 40 units of top padding; the other Thickness sides default to 0.
            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness
                {
                    Top = 40
                };
            }

            // With the page as its own binding context, XAML bindings resolve Phones and IsIPhone.
            this.BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so the only way out is the
            // on-screen back button.
            return true;
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            // If MainPage is not a MasterDetailPage, the 'as' cast yields null and this line
            // throws.
            await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopToRootAsync();
        }

        private void NumberButton_Clicked(object sender, EventArgs e)
        {
            Forms9Patch.Button button = (Forms9Patch.Button)sender;
            // The button label is dialed exactly as shown, for example with its dots:
            // "0722.55.5501".
            string no = button.Text;

            try
            {
                PhoneDialer.Open(no);
            }
            catch (Exception)
            {
                Device.OpenUri(new Uri("tel:" + no));
            }
        }
    }
}
