/*
 * Bottom panel shown during a taxi search: it briefly locks the call-taxi button after a search
 * starts, and its cancel handler asks the trip manager to stop searching.
 */
using Customer.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewBottomSearchingCar : ContentView
    {
        ITripManager _tripManager { get; set; } = DependencyService.Get<ITripManager>();
        public MapViewBottomSearchingCar()
        {
            InitializeComponent();
        }

        public async void StartTimerAllowingUserToCancelSearch()
        {
            // disable call taxi button for 3 seconds to prevent immediate cancelations by clicking the "CallTaxi" button again
            callTaxiBtn.IsEnabled = false;

            int passedSeconds = 0;
            // Ticks every second; the captured counter reaches 3 after three ticks, so the fourth
            // tick re-enables the button and returns false, ending the timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (passedSeconds >= 3)
                {
                    callTaxiBtn.IsEnabled = true;
                    return false;
                }
                passedSeconds++;
                return true;
            });
        }

        private async void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // Cancellation is left entirely to the trip manager.
            await _tripManager.CancelTaxiSearch();            
        }
    }
}
