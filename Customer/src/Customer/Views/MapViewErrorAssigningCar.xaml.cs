/*
 * A compiled XAML content view whose click handler asks the trip manager, resolved from the
 * Xamarin.Forms dependency service, to reset the trip status to idle.
 */
using System;
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewErrorAssigningCar : ContentView
    {

        private ITripManager _tripManager { get; set; }

        public MapViewErrorAssigningCar()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            InitializeComponent();
        }

        /// <summary>
        /// Event handlers return void, so the reset is awaited inside an async void method.
        /// </summary>
        private async void Confirmed_Clicked(object sender, EventArgs e)
        {
            await _tripManager.ResetStatusToIdle();
        }
    }
}
