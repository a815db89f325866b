/*
 * Collects card details on a page that binds to itself, and enables the add button only while the
 * card input validates and the checkbox is ticked. On tap, it checks the payment server status,
 * then submits the card with customer and device details through the payment manager, making the
 * card the default when it is the only one. Info buttons show a hint named by InfoClickedName, and
 * a one-shot 10-second timer clears it. Any edit, or leaving the page, clears the hint at once.
 * IsBusyNow blocks repeat submissions and keeps the overlay views visible on disappearing while a
 * submission runs.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Customer.Interfaces;
using Customer.Model;
using Customer.Views.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCardPage : ContentPage
    {
        /// <summary>
        /// Resolved once in the constructor as global DependencyService instances; all later
        /// members read them from here.
        /// </summary>
        private IDeviceManager _deviceManager { get; set; }
        private ICustomerDetailsManager _customerDetailsManager { get; set; }
        private IPaymentManager _paymentManager { get; set; }

        /// <summary>
        /// Read by bindings and by the constructor, which adds 40 units of top padding to the main
        /// grid on iPhone.
        /// </summary>
        public bool IsIPhone
        {
            get
            {
                return _deviceManager.IsIPhone;
            }
        }

        /// <summary>
        /// Months holds two-digit strings "01" to "12"; Years runs from the current year through
        /// 2099 inclusive, so in 2025 it holds 75 entries.
        /// </summary>
        public List<string> Months { get; private set; }
        public List<int> Years { get; private set; }

        /// <summary>
        /// True from a validated add tap until the submission finishes; raising the change lets
        /// bound views react.
        /// </summary>
        private bool _isBusyNow = false;
        public bool IsBusyNow
        {
            get
            {
                return _isBusyNow;
            }
            set
            {
                _isBusyNow = value;
                OnPropertyChanged("IsBusyNow");
            }
        }

        /// <summary>
        /// InfoIsClicked and InfoClickedName together select the visible hint; OnTimeoutReached
        /// resets both.
        /// </summary>
        private bool _infoIsClicked = false;
        public bool InfoIsClicked
        {
            get
            {
                return _infoIsClicked;
            }
            set
            {
                _infoIsClicked = value;
                OnPropertyChanged("InfoIsClicked");
            }
        }

        private string _infoClickedName = string.Empty;
        public string InfoClickedName
        {
            get
            {
                return _infoClickedName;
            }
            set
            {
                _infoClickedName = value;
                OnPropertyChanged("InfoClickedName");
            }
        }

        public CardInput Card { get; private set; } = new CardInput();

        /// <summary>
        /// Interval is 10000 ms; RestartTimer attaches the Elapsed handler and StopTimer removes
        /// it, so a handler is attached only while the countdown runs.
        /// </summary>
        private Timer _timeout = new Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
        private List<ICardView> _subViews = new List<ICardView>();

        public AddCardPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>(DependencyFetchTarget.GlobalInstance);
            _customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>(DependencyFetchTarget.GlobalInstance);
            _paymentManager = DependencyService.Get<IPaymentManager>(DependencyFetchTarget.GlobalInstance);

            Months = new List<string>()
            {
                "01",
                "02",
                "03",
                "04",
                "05",
                "06",
                "07",
                "08",
                "09",
                "10",
                "11",
                "12"
            };

            Years = new List<int>();
            for (int i = DateTime.Now.Year; i <= 2099; i++)
            {
                Years.Add(i);
            }

            NavigationPage.SetHasNavigationBar(this, false);
            // Must run before mainGrid, cardAddedView, cardAddInProgressView or checkBox are
            // touched, because it assigns those named fields.
            InitializeComponent();

            if (IsIPhone)
            {
                this.mainGrid.Padding = new Thickness
                {
                    Top = 40
                };
            }

            // Both overlays get this page as parent and start hidden; the add flow shows them as
            // needed.
            _subViews = new List<ICardView>()
            {
                cardAddedView,
                cardAddInProgressView
            };

            foreach (ICardView subView in _subViews)
            {
                subView.SetParent(this);
                subView.SetVisibility(false);
            }

            // The page is its own binding context, so the XAML binds straight to Months, Years,
            // Card and the flags.
            BindingContext = this;

            // Sets the add button's initial enabled state before any input arrives.
            VerifyCard();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cancels a pending countdown and clears the hint.
            StopTimer();
            OnTimeoutReached(null, null);

            // Overlays are hidden only when idle, so an in-progress submission keeps its overlay.
            if (this.IsBusyNow == false)
            {
                foreach (ICardView subView in _subViews)
                {
                    subView.SetVisibility(false);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the page leaves only through
            // Close.
            return true;
        }

        public async System.Threading.Tasks.Task<Page> Close()
        {
            // Requires the app's MainPage to be a MasterDetailPage; the page is popped from its
            // Detail navigation stack.
            var detail = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
            return await detail.Detail.Navigation.PopAsync();
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await Close();
        }

        private async void AddCard_Clicked(object sender, EventArgs e)
        {
            if (IsBusyNow == true)
            {
                return;
            }

            // Validity and the checkbox are checked again here, not only through the button's
            // enabled state.
            if (Card.IsValid() == true && checkBox.IsChecked == true)
            {
                IsBusyNow = true;
                cardAddInProgressView.SetVisibility(true);

                int.TryParse(Card.ExpirationMonth, out int expirationMonthValue);
                int.TryParse(Card.ExpirationYear, out int expirationYearValue);
                // Converts the four-digit year to two digits, so "2027" becomes 27.
                expirationYearValue -= 2000;

                // The status check runs before submission; when the server is down, the progress
                // view is hidden, an alert is shown and the busy flag is cleared.
                bool paymentServerIsUp = await _paymentManager.RetrievePaymentServerStatusAsync();
                if (paymentServerIsUp == false)
                {
                    cardAddInProgressView.SetVisibility(false);
                    await DisplayAlert("Eroare", "Momentan nu se pot efectua plati cu cardul.", "OK");
                    IsBusyNow = false;
                    return;
                }

                bool isValid = await _paymentManager.AddCardAsync(
                Card.Number,
                Card.Name.Trim(),
                _customerDetailsManager.CurrentCustomer.Email,
                _customerDetailsManager.CurrentCustomer.PhoneNumber,
                _deviceManager.DeviceId,
                expirationMonthValue,
                expirationYearValue,
                Card.CVV,
                _deviceManager.ScreenHeight,
                _deviceManager.ScreenWidth,
                _deviceManager.DeviceTimeZone,
                _deviceManager.DeviceIpAddress
                );

                if (isValid)
                {
                    cardAddedView.SetVisibility(true);
                    cardAddInProgressView.SetVisibility(false);

                    // A count of one after a successful add means this card is the only one, so it
                    // becomes the default.
                    if (_paymentManager.AvailableCards.Count == 1)
                    {
                        Card card = _paymentManager.AvailableCards[0];
                        await _paymentManager.UpdateDefaultCardAsync(card);
                    }
                }
                else
                {
                    cardAddInProgressView.SetVisibility(false);
                    await DisplayAlert("Card nevalid", "Datele cardului au fost introduse gresit.", "OK");
                }

                // Reached after both the success and the rejection branches, so another attempt is
                // allowed.
                IsBusyNow = false;
            }
        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            VerifyCard();
        }

        private void YearMonthPickers_SelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyCard();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            VerifyCard();
        }

        private void VerifyCard()
        {
            // The card type is recomputed from the number on every edit, before validity is
            // checked.
            Card.Type = CardType.GetTypeFromCardNumber(Card.Number);
            this.AddCardBtn.IsEnabled = Card.IsValid() && this.checkBox.IsChecked;

            // Any edit hides an open hint at once.
            StopTimer();
            OnTimeoutReached(null, null);
        }

        private void InfoName_Clicked(object sender, EventArgs e)
        {
            this.InfoClickedName = InfoNames.Name;
            this.InfoIsClicked = true;
            RestartTimer();
        }

        private void InfoNumber_Clicked(object sender, EventArgs e)
        {
            this.InfoClickedName = InfoNames.Number;
            this.InfoIsClicked = true;
            RestartTimer();
        }

        private void InfoExpiration_Clicked(object sender, EventArgs e)
        {
            this.InfoClickedName = InfoNames.Expiration;
            this.InfoIsClicked = true;
            RestartTimer();
        }

        private void InfoCVV_Clicked(object sender, EventArgs e)
        {
            this.InfoClickedName = InfoNames.CVV;
            this.InfoIsClicked = true;
            RestartTimer();
        }

        private void RestartTimer()
        {
            // Stopping first detaches the handler, so repeated info taps never attach it twice.
            // AutoReset false makes it fire once, 10 s after the latest tap, so a second tap
            // restarts the countdown.
            StopTimer();
            _timeout.Elapsed += OnTimeoutReached;
            _timeout.AutoReset = false;
            _timeout.Start();
        }

        private void StopTimer()
        {
            if (_timeout != null)
            {
                _timeout.Stop();
                _timeout.Elapsed -= OnTimeoutReached;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the reset is queued on
        /// the main thread before it touches bound properties. VerifyCard and OnDisappearing also
        /// call it directly with null arguments.
        /// </summary>
        private void OnTimeoutReached(object sender, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.InfoIsClicked = false;
                this.InfoClickedName = string.Empty;
            });
        }
    }
}
