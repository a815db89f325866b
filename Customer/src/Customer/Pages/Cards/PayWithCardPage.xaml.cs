/*
 * Takes an amount, charges it to the default card through the payment manager and reports the
 * outcome with three overlay views. Pay shows the progress view and awaits PayAsync. It then hides
 * the progress view and shows either the done view or the error view with the returned message.
 * The views receive this page as their parent in the constructor, and RetryPayment hides the error
 * view and pays again.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Customer.Interfaces;
using Customer.Model.ExchangedMessages;
using Customer.Views.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages.Cards
{
    /// <summary>
    /// Pays an amount with the default card, showing the progress, done and error views.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayWithCardPage : ContentPage
    {
        private IPaymentManager _paymentManager { get; set; }
        private IDeviceManager _deviceManager { get; set; }
        private ITripManager _tripManager { get; set; }

        /// <summary>
        /// Empty when there is no default card; otherwise the card type followed by **** and the
        /// last four digits, such as **** 1234 after the type.
        /// </summary>
        public string DefaultCardText => _paymentManager.DefaultCard == null ? "" :
            $"{_paymentManager.DefaultCard.ApplicationName} **** {_paymentManager.DefaultCard.CardLast4Digits}";

        public PayWithCardPage()
        {
            _paymentManager = DependencyService.Get<IPaymentManager>();
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _tripManager = DependencyService.Get<ITripManager>();

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            if (_deviceManager.IsIPhone)
            {
                mainGrid.Padding = new Thickness(0, 40, 0, 0);
            }

            foreach (IPaymentView view in new IPaymentView[] { paymentInProgressView, paymentDoneView, paymentErrorView })
            {
                view.SetParent(this);
            }

            BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public async Task Close()
        {
            var detail = Application.Current.MainPage as MasterDetailPage;
            await detail.Detail.Navigation.PopAsync();
        }

        public void RetryPayment()
        {
            paymentErrorView.SetVisibility(false);
            Pay();
        }

        private int AmountInCents()
        {
            // The text is parsed with the invariant culture, so the decimal separator is a dot and
            // commas group thousands. For example, 1,000.50 becomes 100050 cents, and 12.345
            // becomes 1234.5 and rounds to 1234 under banker's rounding. Zero, negative or
            // unparsable text yields 0.
            return decimal.TryParse(entryAmount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) && amount > 0
                ? (int)Math.Round(amount * 100) : 0;
        }

        private void OnAmountChanged(object sender, TextChangedEventArgs e)
        {
            // Paying needs both a positive amount and a default card.
            payBtn.IsEnabled = AmountInCents() > 0 && _paymentManager.DefaultCard != null;
        }

        private void Pay_Clicked(object sender, EventArgs e)
        {
            Pay();
        }

        private async void Pay()
        {
            paymentInProgressView.SetVisibility(true);
            // The amount is read again at send time, so a retry uses whatever is in the box at
            // that moment. The car identifier comes from the current trip and may be null.
            var (success, errorMessage) = await _paymentManager.PayAsync(new PaymentRequest
            {
                CardIdentifier = _paymentManager.DefaultCard?.CardIdentifier,
                CarIdentifier = _tripManager.CurrentTrip?.AssignedCar?.CarIdentifier,
                AmountToPayInCents = AmountInCents(),
                DeviceInfo = new DeviceInfo
                {
                    DeviceIdentifier = _deviceManager.DeviceId,
                    DeviceIpAddress = _deviceManager.DeviceIpAddress,
                    DeviceScreenHeight = _deviceManager.ScreenHeight,
                    DeviceScreenWidth = _deviceManager.ScreenWidth,
                    DeviceTimeZone = _deviceManager.DeviceTimeZone
                }
            });
            // The progress view is hidden before either result view appears.
            paymentInProgressView.SetVisibility(false);
            if (success)
            {
                paymentDoneView.SetVisibility(true);
            }
            else
            {
                paymentErrorView.SetResponse(errorMessage);
                paymentErrorView.SetVisibility(true);
            }
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await Close();
        }
    }
}
