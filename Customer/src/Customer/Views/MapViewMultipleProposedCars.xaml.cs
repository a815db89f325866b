/*
 * Code-behind that lists the current trip's proposed cars from ITripManager. Accepting the chosen
 * car also records the trip as unrated in IHistoryManager; rejecting, or a choice that is no
 * longer valid, goes back to the trip manager.
 */
using System;
using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    /// <summary>
    /// Shown when the order got more than one car: the customer picks one and accepts it, or
    /// refuses them all.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewMultipleProposedCars : ContentView
    {
        ITripManager _tripManager { get; set; }
        IHistoryManager _historyManager { get; set; }
        Car _selectedCar;

        public MapViewMultipleProposedCars()
        {
            _tripManager = DependencyService.Get<ITripManager>();
            _historyManager = DependencyService.Get<IHistoryManager>();

            InitializeComponent();
        }

        public void UpdateView()
        {
            acceptCarBtn.IsEnabled = true;
            carsListView.ItemsSource = _tripManager.CurrentTrip.ProposedCars;
            // Preselects the first proposed car, or null when none were proposed, so accepting
            // works without a tap.
            _selectedCar = _tripManager.CurrentTrip.ProposedCars.Count > 0 ? _tripManager.CurrentTrip.ProposedCars[0] : null;
            carsListView.SelectedItem = _selectedCar;
        }

        public void DisableAcceptCarBtn()
        {
            acceptCarBtn.IsEnabled = false;
        }

        void Car_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // A cleared selection (null) is ignored, so the last chosen car stays.
            if (e.SelectedItem is Car car)
            {
                _selectedCar = car;
            }
        }

        async void RejectCar_Clicked(object sender, EventArgs e)
        {
            await _tripManager.RejectTaxi();
        }

        async void AcceptCar_Clicked(object sender, EventArgs e)
        {
            // The Contains check drops a choice left over from an earlier list; with no valid
            // choice the whole search is cancelled instead of a car being accepted.
            if (_selectedCar != null && _tripManager.CurrentTrip.ProposedCars.Contains(_selectedCar))
            {
                await _tripManager.AcceptTaxi(_selectedCar);
                _historyManager.AddUnratedTrip(_tripManager.CurrentTrip);
            }
            else
            {
                await _tripManager.CancelTaxiSearch();
            }
        }
    }
}
