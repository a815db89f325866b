/*
 * Shows a full-screen page with no navigation bar and polls native permissions every 500 ms while
 * visible, replacing the app's main page with AppMasterDetail once they are granted. OnAppearing
 * and OnDisappearing start and stop polling through a shared flag that the timer callback returns.
 */
using System;
using System.Threading.Tasks;
using Customer.Interfaces;
using Customer.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckPermissionPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }

        private bool _isTimerRunning { get; set; }

        public bool IsIPhone => _deviceManager.IsIPhone;


        public CheckPermissionPage()
        {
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

            BindingContext = this;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            StartTimer();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            StopTimer();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the user cannot leave this page until
            // permissions are granted.
            return true;
        }

        private void StartTimer()
        {
            _isTimerRunning = true;

            Task.Factory.StartNew(async () =>
            {
                // The callback repeats only while it returns true, so clearing the flag ends
                // polling at the next tick.
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                {
                    if (DependencyService.Get<INativeCommunicator>().CheckPermissions())
                    {
                        // Clearing the flag first makes this tick return false, so the timer stops
                        // after the page swap.
                        StopTimer();
                        Application.Current.MainPage = new AppMasterDetail();
                    }

                    return _isTimerRunning;
                });
            });
        }

        private void StopTimer()
        {
            _isTimerRunning = false;
        }
    }
}
