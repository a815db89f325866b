/*
 * Builds the side menu of a master-detail layout: a fixed list of eight named entries, a header
 * with the current customer's name and phone, and handlers that push the chosen page onto the
 * Detail navigation stack and hide the menu. Services come from DependencyService in the
 * constructor and are read later by the bindable properties. Choosing an entry sets SelectedItem,
 * whose setter picks the page by matching the entry's Name against the same strings added in the
 * constructor. ReloadBindings raises change notifications for the header values each time the page
 * appears, so they are read again.
 */
using Customer.Interfaces;
using Customer.Pages.Cards;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Holds the last value given to SelectedItem, including null.
        /// </summary>
        NavigationModel _selectedItem;

        /// <summary>
        /// Set from DependencyService in the constructor before any getter that reads it runs.
        /// </summary>
        IDeviceManager _deviceManager { get; set; }
        ICommunicationManager _communicationManager { get; set; }
        ICustomerDetailsManager _customerDetailsManager { get; set; }

        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }

        public string CustomerName
        {
            get
            {
                // Read on every get rather than cached, so a changed customer shows after
                // ReloadBindings; a null or empty name falls back to "Nume client".
                var customerName = _customerDetailsManager.CurrentCustomer.Name;
                if (string.IsNullOrEmpty(customerName))
                {
                    customerName = "Nume client";
                }
                return customerName;
            }
        }

        public string CustomerPhone
        {
            get
            {
                // Same pattern as CustomerName, with "---" for a null or empty phone number.
                var customerPhone = _customerDetailsManager.CurrentCustomer.PhoneNumber;
                if (string.IsNullOrEmpty(customerPhone))
                {
                    customerPhone = "---";
                }
                return customerPhone;
            }
        }

        /// <summary>
        /// A plain List raises no change events, so all eight entries are added before
        /// BindingContext is set.
        /// </summary>
        public List<NavigationModel> NavigationList { get; set; } = new List<NavigationModel>();

        public MenuPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _communicationManager = DependencyService.Get<ICommunicationManager>();
            _customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // Must run before mainGrid is used below, since it creates the named XAML elements.
            InitializeComponent();

            if (IsIPhone)
            {
                // Only Top is set, so the other three sides get zero padding.
                mainGrid.Padding = new Thickness() { Top = 40 };
            }

            // Each Name must match a case label in SelectedItem exactly; a renamed entry falls
            // through to the default error alert.
            NavigationList.Add(new NavigationModel { Icon = "icon_menu_client.png", Name = "Date client" });
            NavigationList.Add(new NavigationModel { Icon = "icon_menu_my_addresses.png", Name = "Adresele mele" });
            NavigationList.Add(new NavigationModel { Icon = "icon_menu_history.png", Name = "Istoric comenzi" });
            NavigationList.Add(new NavigationModel { Icon = "icon_card.png", Name = "Cardurile mele" });
            NavigationList.Add(new NavigationModel { Icon = "icon_feedback2.png", Name = "Feedback" });
            NavigationList.Add(new NavigationModel { Icon = "icon_numbers.png", Name = "Numere dispecerat" });
            NavigationList.Add(new NavigationModel { Icon = "icon_terms2.png", Name = "Termeni si conditii" });
            NavigationList.Add(new NavigationModel { Icon = "icon_privacy2.png", Name = "Politica confidentialitate" });

            // Set last so the bound view reads a complete NavigationList and services that are
            // already resolved.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshes the header each time the menu is shown, so customer data changed while the
            // page was hidden appears.
            ReloadBindings();
        }

        public void ReloadBindings()
        {
            // Raising PropertyChanged makes bound views call the getters again, which read
            // CurrentCustomer afresh.
            OnPropertyChanged(nameof(CustomerName));
            OnPropertyChanged(nameof(CustomerPhone));
        }

        /// <summary>
        /// Pops the top page of the Detail stack instead of the default back behaviour. The cast
        /// throws if MainPage is not a MasterDetailPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PopAsync();
            // True marks the back press as handled.
            return true;
        }

        async void CloseMenu_Clicked(object sender, EventArgs e)
        {
            // Awaiting the pop first means the menu pane is hidden only after the pop completes.
            await ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PopAsync();
            ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
        }

        public NavigationModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Stored before the null check, so clearing the selection also resets the field.
                _selectedItem = value;

                if (_selectedItem == null)
                {
                    return;
                }

                switch (_selectedItem.Name)
                {
                    // Each navigating case pushes a new page instance onto Detail's stack, then
                    // hides the menu. PushAsync is not awaited, so IsPresented changes while the
                    // push may still be running.
                    case "Date client":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new CustomerDetailsPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Adresele mele":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new MyAddressesPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Istoric comenzi":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new OrdersHistoryPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Cardurile mele":
                        // The cards page opens only when IsLocationNational is false. Otherwise a
                        // warning is shown and the menu stays open.
                        if (!_communicationManager.IsLocationNational)
                        {
                            ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new CardsPage());
                            ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        }
                        else
                        {
                            // Posts the alert to the UI thread. The setter returns without waiting
                            // for the user to dismiss it.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert("Avertizare", "Plata cu cardul este momentan indisponibila in regiunea dumneavoastra.", "OK");
                            });
                        }
                        
                        break;
                    case "Feedback":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new FeedbackPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Numere dispecerat":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new DispatchNumbersPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Termeni si conditii":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new TermsAndConditionsPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    case "Politica confidentialitate":
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new PrivacyPolicyPage());
                        ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = false;
                        break;
                    // Reached by any Name not listed above, such as an entry added to
                    // NavigationList without a matching case.
                    default:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert("Eroare", "A aparut o eroare cu aceasta pagina.", "OK");
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the list's selection after each pick. ItemSelected fires only when the selection
        /// changes, so without this, tapping the same row again would raise nothing.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises ItemSelected again with null, and this return
            // ends that second call.
            if (e.SelectedItem == null) return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
