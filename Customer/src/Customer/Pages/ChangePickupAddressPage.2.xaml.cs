/*
 * Code-behind for the pickup-address page: closing goes back one page on the top navigation stack
 * while the location form is being edited and otherwise pops this modal page, typed text is passed
 * to the sender by reflection, and the call-taxi button image is swapped.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Customer.ViewModels;

using Customer.Models;

using Xamarin.Essentials;
using System.Timers;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;
using Forms9Patch;
using Customer.Helpers;
using Customer.HelperModel;
using Xamarin.Forms.Internals;
using Customer.WebSocket;
using Customer.SQLite_Implementations.AppTable;
using Customer.HelperModel.GoogleModel;

namespace Customer.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePickupAddressPage : ContentPage
	{
        public ChangePickupAddressPage()
        {
            InitializeComponent();
        }



        private void Close_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (EditLocationForm.isEditingLocationForm == true)
                {
                    NavigationPage navigationPage = Utils.GetTopNavigationPage();
                    // Count - 2 is the page just under the top one; with fewer than two pages this
                    // throws, and the empty catch ends the handler without navigating.
                    Page requestedPage = navigationPage.Navigation.NavigationStack[navigationPage.Navigation.NavigationStack.Count - 2];
                    EditLocationForm.Instance = NavigationAndUIProcessHelper.GoBack(requestedPage, 1);
                }
                else
                {
                    // The pop is started but not awaited.
                    _ = Navigation.PopModalAsync(true);
                }
            }
            catch { }
        }

        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            BindableObject obj = (BindableObject)sender;
            // The sender must have a public method with this exact name that takes one argument;
            // otherwise GetMethod returns null and Invoke throws.
            var translateMethod = obj.GetType().GetMethod("UpdatePickupAddressItemValue");
            translateMethod.Invoke(obj, new object[] { e.NewTextValue });
        }

        private void CallTaxi_Clicked(object sender, EventArgs e)
        {
            // Android uses the png image and every other platform the jpg.
            callTaxi.Source = Device.RuntimePlatform == Device.Android ? "btn_call_taxi_yellow.png" : "btn_call_taxi_yellow.jpg";
        }
    }
}
