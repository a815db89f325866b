/*
 * Lists the stored cards and lets the user set the default, remove a card or go on to add one.
 * Cards is rebuilt from the payment manager on every read, so raising PropertyChanged for it is
 * what refreshes the bound list. That happens when the page appears and after a removal.
 */
using System;
using System.Collections.Generic;
using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages.Cards
{
    /// <summary>
    /// The stored cards: a tap makes a card the default, a card can be removed, and new ones are
    /// added through AddCardPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardsPage : ContentPage
    {
        private IPaymentManager _paymentManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }

        public List<Card> Cards => new List<Card>(_paymentManager.AvailableCards);

        public CardsPage()
        {
            _paymentManager = DependencyService.Get<IPaymentManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            if (_deviceManager.IsIPhone)
            {
                // On iPhone the grid is pushed down by 40 units, the same offset PayWithCardPage
                // uses.
                mainGrid.Padding = new Thickness(0, 40, 0, 0);
            }

            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            OnPropertyChanged(nameof(Cards));
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so only Close leaves the page.
            return true;
        }

        private async void Card_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Card card)
            {
                await _paymentManager.UpdateDefaultCardAsync(card);
            }
        }

        private async void RemoveCard_Clicked(object sender, EventArgs e)
        {
            if ((sender as MenuItem)?.CommandParameter is Card card)
            {
                // The server is asked to remove the card first, and the list is refreshed whatever
                // the outcome.
                await _paymentManager.RemovePaymentMethodAsync(card.CardIdentifier, _deviceManager.DeviceId);
                OnPropertyChanged(nameof(Cards));
            }
        }

        private async void AddCard_Clicked(object sender, EventArgs e)
        {
            var detail = Application.Current.MainPage as MasterDetailPage;
            // Both navigation handlers assume the main page is a MasterDetailPage and move within
            // its detail stack.
            await detail.Detail.Navigation.PushAsync(new AddCardPage());
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            var detail = Application.Current.MainPage as MasterDetailPage;
            await detail.Detail.Navigation.PopToRootAsync();
        }
    }
}
