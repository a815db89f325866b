using System;
using System.Linq;
using System.Net.Http;
using Customer.Interfaces;
using Customer.Pages.Cards;
using Customer.Views;
using Customer.Views.Cards;
using Xamarin.Forms;
using Xunit;
using static CustomerDroid.Tests.Phone;

namespace CustomerDroid.Tests
{
    public class CardsTests : IDisposable
    {
        readonly DispatchStandIn _server = new DispatchStandIn();

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// The user types a card's details and accepts the terms.
        /// </summary>
        static void FillCard(AddCardPage add, string number) => OnMain(() =>
        {
            add.FindByName<Entry>("nameEntry").Text = "ANA POP";
            add.FindByName<Entry>("numberEntry").Text = number;
            add.FindByName<Picker>("expirationMonthPicker").SelectedItem = "12";
            // Using next year keeps the expiry date in the future whenever the test runs.
            add.FindByName<Picker>("expirationYearPicker").SelectedItem = DateTime.Now.Year + 1;
            add.FindByName<Entry>("cvvEntry").Text = "123";
            add.FindByName<CheckBox>("checkBox").IsChecked = true;
        });

        [Fact]
        public void CardIsAddedPaidWithAndRemoved()
        {
            var map = StartWithDetails(_server.Url, 44.4271287, 26.1002554);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            OpenMenu("Cardurile mele");
            var cards = WaitFor(() => Detail.CurrentPage as CardsPage, page => page != null);
            Tap(cards, "AddCard_Clicked");
            var add = WaitFor(() => Detail.CurrentPage as AddCardPage, page => page != null);

            // The two card numbers differ only in their last digit: the first must leave the add
            // button disabled and the second must enable it.
            FillCard(add, "4111111111111112");
            Assert.False(OnMain(() => add.FindByName<Forms9Patch.Button>("AddCardBtn").IsEnabled));
            OnMain(() => add.FindByName<Entry>("numberEntry").Text = "4111111111111111");
            Assert.True(OnMain(() => add.FindByName<Forms9Patch.Button>("AddCardBtn").IsEnabled));
            Tap(add, "AddCard_Clicked");

            var added = OnMain(() => add.FindByName<CardAddedView>("cardAddedView"));
            WaitFor(() => added.IsVisible, visible => visible);
            var payment = OnMain(() => DependencyService.Get<IPaymentManager>());
            // The default card's last four digits come from the accepted number 4111111111111111,
            // which gives 1111.
            Assert.Equal("1111", OnMain(() => payment.DefaultCard.CardLast4Digits));
            Tap(added, "Close_Clicked");
            WaitFor(() => Detail.CurrentPage, page => page == cards);
            Assert.Single(OnMain(() => cards.Cards));
            Tap(cards, "Close_Clicked");

            Tap(OnMain(() => Find<MapViewBottomSelectLocation>(map)), "OnPayWithCardButton_Clicked");
            var pay = WaitFor(() => Detail.CurrentPage as PayWithCardPage, page => page != null);
            OnMain(() => pay.FindByName<Entry>("entryAmount").Text = "25.50");
            Tap(pay, "Pay_Clicked");
            var unpaid = OnMain(() => pay.FindByName<PaymentErrorView>("paymentErrorView"));
            // The first payment is expected to fail and show the error view, and posting to
            // stub/pay-next before tapping retry is what lets the retry end in the done view.
            WaitFor(() => unpaid.IsVisible, visible => visible);

            new HttpClient().PostAsync(_server.Url + "stub/pay-next", null).Wait();
            Tap(unpaid, "RetryPay_Clicked");
            var done = OnMain(() => pay.FindByName<PaymentDoneView>("paymentDoneView"));
            WaitFor(() => done.IsVisible, visible => visible);
            Assert.Contains("\"AmountToPayInCents\":2550", new HttpClient().GetStringAsync(_server.Url + "stub/state").Result);
            Tap(done, "Close_Clicked");

            OpenMenu("Cardurile mele");
            cards = WaitFor(() => Detail.CurrentPage as CardsPage, page => page != null);
            // The card is removed through the first row's first context action, which is activated
            // directly through IMenuItemController instead of a gesture.
            OnMain(() => ((IMenuItemController)((TextCell)cards.FindByName<ListView>("cardsListView").TemplatedItems[0]).ContextActions[0]).Activate());
            WaitFor(() => cards.Cards.Count, count => count == 0);
            Assert.DoesNotContain("\"Cards\":[\"", new HttpClient().GetStringAsync(_server.Url + "stub/state").Result);
        }

        [Fact]
        public void UnreachablePaymentServerIsAnAlertThatThePressedButtonCloses()
        {
            var map = StartWithDetails(_server.Url, 44.4271287, 26.1002554);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            OpenMenu("Cardurile mele");
            Tap(WaitFor(() => Detail.CurrentPage as CardsPage, page => page != null), "AddCard_Clicked");
            var add = WaitFor(() => Detail.CurrentPage as AddCardPage, page => page != null);
            FillCard(add, "4111111111111111");
            _server.Stop();

            // The alert waits for the user; once pressed, the add button works again.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                Tap(add, "AddCard_Clicked");
                var alert = WaitFor(() => Activity.ShownDialog, dialog => dialog != null);
                // The dialog's ToString must give the exact title, message and button text.
                Assert.Equal("Eroare: Momentan nu se pot efectua plati cu cardul. [OK]", alert.ToString());
                OnMain(() => alert.Press("OK"));
                // Pressing OK must close the dialog before the next round taps again.
                Assert.Null(OnMain(() => Activity.ShownDialog));
            }
        }
    }
}
