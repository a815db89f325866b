/*
 * Top bar of the map view: a menu button refreshes the menu page's bindings and opens it, and a
 * switch-address button pushes the addresses page onto the detail navigation.
 */
using Customer.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewTopSelectLocation : ContentView
    {
        IMyAddressesManager _myAddressesManager { get; set; }
        IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone {
            get {
                return _deviceManager.IsIPhone;
            }
        }

        public MapViewTopSelectLocation()
        {
            // IsIPhone reads _deviceManager directly, so it is set first, before anything can read
            // that property.
            _deviceManager = DependencyService.Get<IDeviceManager>();
            InitializeComponent();
            _myAddressesManager = DependencyService.Get<IMyAddressesManager>();
        }

        async void Menu_Clicked(object sender, EventArgs e)
        {
            // The casts require the app's MainPage to be a MasterDetailPage whose Master is a
            // MenuPage; any other layout throws InvalidCastException.
            var mainPage = (Customer.Pages.MenuPage)((MasterDetailPage)Application.Current.MainPage).Master;
            mainPage.ReloadBindings();
            ((MasterDetailPage)Application.Current.MainPage).IsPresented = true;
        }

        async void SwitchAddress_Clicked(object sender, EventArgs e)
        {
            // Pushing through Detail.Navigation keeps the master menu and shows the addresses page
            // inside the detail area.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new Pages.MyAddressesPage());
        }
    }
}
