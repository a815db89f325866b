using System.Linq;
using System.Net.Http;
using Customer.Interfaces;
using Customer.Model;
using Customer.Pages;
using Customer.Views;
using Plugin.LocalNotification;
using Xamarin.Forms;
using Xunit;
using static CustomerDroid.Tests.Phone;

namespace CustomerDroid.Tests
{
    /// <summary>
    /// The phone app's jobs beside ordering, each from the app's start against the dispatch stand-in.
    /// </summary>
    public class PhoneAppTests : System.IDisposable
    {
        readonly DispatchStandIn _server = new DispatchStandIn();

        public void Dispose() => _server.Dispose();


        [Fact]
        public void ChatWithTheDriverShowsBothSides()
        {
            var map = OrderUntilArrived(_server.Url);
            var order = OnMain(() => map.TripManager.CurrentTrip.OrderIdentifier);
            Tap(OnMain(() => Find<MapViewCarArrived>(map)), "OpenChat_Clicked");
            var chat = WaitFor(() => Detail.CurrentPage as ChatPage, page => page != null);

            // While the message entry is still empty, the send button must be disabled.
            Assert.False(OnMain(() => chat.FindByName<ImageButton>("sendMessageBtn").IsEnabled));
            OnMain(() => chat.FindByName<Entry>("entryMessage").Text = "Vin imediat");
            Tap(chat, "SendMessageBtn_Clicked");
            WaitFor(() => _server.State(), state => state.Contains("Vin imediat"));

            new HttpClient().PostAsync(_server.Url + "driver/" + order + "/message", new StringContent("Va astept")).Wait();
            // The conversation must list the customer's line before the driver's reply, each
            // written as type:message.
            WaitFor(() => chat.ConversationList.Select(line => line.Type + ":" + line.Message).ToList(),
                    lines => lines.SequenceEqual(new[] { "customer:Vin imediat", "driver:Va astept" }));

            Tap(chat, "Close_Clicked");
            WaitFor(() => Detail.CurrentPage, page => page == map);
            new HttpClient().PostAsync(_server.Url + "driver/" + order + "/message", new StringContent("Sunt la poarta")).Wait();
            // After the chat page is closed, a driver message must appear as a local notification
            // instead.
            WaitFor(() => NotificationCenter.Current.Shown.Any(shown => shown.Description == "Sunt la poarta"), shown => shown);
        }

        [Fact]
        public void CustomerDetailsAreAskedForValidatedAndShownInTheMenu()
        {
            // Starting without StartWithDetails leaves no customer details, so calling a taxi must
            // open the details page.
            DroidHost.DroidHost.Start(grantLocation: true, _server.Url);
            var map = ShownMapPage;
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Smardan");
            Tap(OnMain(() => Find<MapViewBottomSelectLocation>(map)), "CallTaxi_Clicked");
            var details = WaitFor(() => Detail.CurrentPage as CustomerDetailsPage, page => page != null);

            OnMain(() =>
            {
                details.FindByName<Entry>("entryCustomerName").Text = "Ana Pop";
                details.FindByName<Entry>("entryCustomerPhone").Text = "0722000000";
                // An email with nothing after the at sign keeps the save button disabled until a
                // full address is typed.
                details.FindByName<Entry>("entryCustomerEmail").Text = "ana@";
            });
            Assert.False(OnMain(() => details.FindByName<Forms9Patch.Button>("SaveBtn").IsEnabled));
            OnMain(() => details.FindByName<Entry>("entryCustomerEmail").Text = "ana@example.com");
            Tap(details, "SaveCustomer_Clicked");

            WaitFor(() => Detail.CurrentPage, page => page == map);
            var menu = OnMain(() => (MenuPage)((MasterDetailPage)Application.Current.MainPage).Master);
            OnMain(() => menu.ReloadBindings());
            Assert.Equal("Ana Pop", OnMain(() => menu.CustomerName));
            Assert.Equal("0722000000", OnMain(() => menu.CustomerPhone));
        }

        [Fact]
        public void HistoryRatesTheTripAndSavesItsAddressForALaterOrder()
        {
            var map = OrderUntilArrived(_server.Url);
            Tap(OnMain(() => Find<MapViewCarArrived>(map)), "Board_Clicked");
            // Boarding opens the thank-you page as a modal, and confirming it must leave the modal
            // stack empty before the menu is used.
            Tap(WaitFor(() => TopModal as ThankYouPage, page => page != null), "Confirm_Clicked");
            WaitFor(() => TopModal, page => page == null);

            OpenMenu("Istoric comenzi");
            var history = WaitFor(() => Detail.CurrentPage as OrdersHistoryPage, page => page != null);
            var trips = OnMain(() => history.FindByName<ListView>("tripsListView"));
            // The save-address button sits inside the first row's cell, so Tap searches that cell;
            // selecting the row afterwards opens the rating modal.
            Tap(Row(trips, 0), "SaveAddressButton_Clicked");
            OnMain(() => trips.SelectedItem = history.HistoryList[0]);
            var rate = WaitFor(() => TopModal as RateTripPage, page => page != null);
            // The third star is expected to send a rating of 3.
            Tap(OnMain(() => rate.FindByName<ImageButton>("star3")), "Star_Clicked");
            OnMain(() => rate.FindByName<Editor>("entryFeedbackMessage").Text = "Sofer amabil");
            Tap(rate, "RateTrip_Clicked");

            WaitFor(() => _server.State(), state => state.Contains("Sofer amabil") && state.Contains("\"Rating\":3"));
            var rated = OnMain(() => DependencyService.Get<IHistoryManager>().AllTripsEntries()[0]);
            Assert.True(rated.RatingProvided);
            Assert.True(rated.PickupAddressIsInFavorites);

            Tap(history, "Close_Clicked");
            OpenMenu("Adresele mele");
            var addresses = WaitFor(() => Detail.CurrentPage as MyAddressesPage, page => page != null);
            var saved = OnMain(() => DependencyService.Get<IMyAddressesManager>().AllMyAddressesEntries());
            // The saved address carries the street number 3 that CallTaxiFrom typed.
            Assert.Equal("Strada Gara Herastrau Nr. 3", Assert.Single(saved).CompleteAddress);
            OnMain(() => addresses.FindByName<ListView>("addressesListView").SelectedItem = saved[0]);
            var confirm = WaitFor(() => Detail.CurrentPage as ChangePickupAddressPage, page => page != null);
            // Choosing a saved address must open the pickup confirmation with that address filled
            // in.
            Assert.Equal("Strada Gara Herastrau Nr. 3", OnMain(() => confirm.CurrentTrip.PickupAddress.CompleteAddress));
        }

        [Fact]
        public void FeedbackDispatchNumbersAndTextsFromTheMenu()
        {
            DroidHost.DroidHost.Start(grantLocation: true, _server.Url);
            // Waiting for the map makes sure the master-detail main page exists before OpenMenu
            // casts it.
            var map = ShownMapPage;

            OpenMenu("Feedback");
            var feedback = WaitFor(() => Detail.CurrentPage as FeedbackPage, page => page != null);
            OnMain(() => feedback.FindByName<Editor>("entryFeedbackMessage").Text = "Aplicatie buna");
            Tap(feedback, "SendFeedback_Clicked");
            WaitFor(() => _server.State(), state => state.Contains("Aplicatie buna"));

            OpenMenu("Numere dispecerat");
            var numbers = WaitFor(() => Detail.CurrentPage as DispatchNumbersPage, page => page != null);
            // The first item of the list's source gives the number that the first row's button
            // must dial, checked as the last entry of PhoneDialer.Dialed.
            var first = OnMain(() => ((System.Collections.Generic.IEnumerable<Customer.Models.PhonesByOperator>)numbers.FindByName<ListView>("listView").ItemsSource).First());
            Tap(Row(OnMain(() => numbers.FindByName<ListView>("listView")), 0), "NumberButton_Clicked");
            Assert.Equal(first.Number01, Xamarin.Essentials.PhoneDialer.Dialed.Last());

            OpenMenu("Termeni si conditii");
            var terms = WaitFor(() => Detail.CurrentPage as TermsAndConditionsPage, page => page != null);
            // The terms and privacy pages are checked only by how their text begins.
            Assert.StartsWith("Termeni si conditii", OnMain(() => terms.Text));
            OpenMenu("Politica confidentialitate");
            var privacy = WaitFor(() => Detail.CurrentPage as PrivacyPolicyPage, page => page != null);
            Assert.StartsWith("Politica de confidentialitate", OnMain(() => privacy.Text));
        }
    }
}
