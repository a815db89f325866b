/*
 * Shows the current customer's name, phone and email through read-only properties, enables Save
 * only while all three entries pass validation, and on Save sends a trimmed copy to the customer
 * details manager before popping back. Both services are resolved first because the properties
 * read through them, and validation reads the entry controls, so it can only run after
 * InitializeComponent.
 */
using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetailsPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }
        ICustomerDetailsManager _customerDetailsManager { get; set; }

        /// <summary>
        /// These properties read the services on every access and assume both were resolved and a
        /// current customer exists.
        /// </summary>
        public bool IsIPhone => _deviceManager.IsIPhone;
        public string CustomerName => _customerDetailsManager.CurrentCustomer.Name;
        public string CustomerPhone => _customerDetailsManager.CurrentCustomer.PhoneNumber;
        public string CustomerEmail => _customerDetailsManager.CurrentCustomer.Email;

        public CustomerDetailsPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Only iPhones get the extra top padding of 40.
            if(IsIPhone)
            {
                this.mainGrid.Padding = new Thickness { Top = 40 };
            }

            // Bindings in the XAML resolve against this page's own properties.
            BindingContext = this;
            // Sets the initial Save state from whatever text the entries already hold.
            OnTextChanged(null, null);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the page closes only through
            // Close or Save.
            return true;
        }

        async void Close_Clicked(object sender, System.EventArgs e)
        {
            // Assumes the main page is a MasterDetailPage; the cast throws otherwise.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync();
        }

        async void SaveCustomer_Clicked(object sender, System.EventArgs e)
        {
            // Values are trimmed here but validated untrimmed, so " Al " passes the length check
            // and is stored as "Al".
            CustomerDetails c = new CustomerDetails
            {
                Name = entryCustomerName.Text.Trim(),
                PhoneNumber = entryCustomerPhone.Text.Trim(),
                Email = entryCustomerEmail.Text.Trim()
            };

            _customerDetailsManager.UpdateCustomer(c);

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync();
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string customerName = entryCustomerName.Text;
            string customerPhone = entryCustomerPhone.Text;
            string customerEmail = entryCustomerEmail.Text;

            bool saveIsEnabled = true;

            // A name must have at least two characters and not be all whitespace; "A" disables
            // Save.
            if (string.IsNullOrWhiteSpace(customerName) || customerName.Length < 2)
            {
                saveIsEnabled = false;
            }

            // Only length is checked, so "abcde" passes.
            if (string.IsNullOrWhiteSpace(customerPhone) || customerPhone.Length < 5)
            {
                saveIsEnabled = false;
            }

            if (string.IsNullOrWhiteSpace(customerEmail))
            {
                saveIsEnabled = false;
            }
            else
            {
                try
                {
                    var address = new System.Net.Mail.MailAddress(customerEmail);
                    if (address.Address != customerEmail)
                    {
                        saveIsEnabled = false;
                    }
                }
                catch (System.Exception)
                {
                    saveIsEnabled = false;
                }
            }

            SaveBtn.IsEnabled = saveIsEnabled;
        }
    }
}
