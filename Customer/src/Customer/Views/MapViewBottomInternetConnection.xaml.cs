/*
 * Bottom map-page view that rechecks network access on a tap and reports the result to the owning
 * MapPage. SetParentMapPage must be called before any tap.
 */
using System;
using Customer.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewBottomInternetConnection : ContentView
    {
        /// <summary>
        /// Null until SetParentMapPage stores it.
        /// </summary>
        MapPage _parent;

		public MapViewBottomInternetConnection()
        {
			InitializeComponent();
        }

        public void SetParentMapPage(MapPage mapPage)
        {
            _parent = mapPage;
        }

        async void CheckInternetConnection_Clicked(object sender, EventArgs e)
        {
            // With internet access the page receives false, otherwise true, so the flag is the
            // reverse of the connection state.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                _parent.ChangeStatusOfInternetConnectionReverseWay(false);
            }
            else if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                _parent.ChangeStatusOfInternetConnectionReverseWay(true);
            }
        }
    }
}
