/*
 * Shows a card payment failure view whose cancel and retry buttons pass the user's choice on to
 * the hosting payment page.
 */
using Customer.Interfaces;
using Customer.Pages.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentErrorView : ContentView, IPaymentView
    {
        /// <summary>
        /// Assigned through SetParent, and both click handlers use it, so SetParent must be called
        /// before either button is tapped.
        /// </summary>
        private PayWithCardPage _parent;

        private IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone
        {
            get
            {
                return _deviceManager.IsIPhone;
            }
        }

        public PaymentErrorView()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            // Binding the view to itself lets XAML bindings read this view's own properties, such
            // as IsIPhone, which uses the device manager obtained in this constructor.
            BindingContext = this;
        }

        public void SetParent(PayWithCardPage parent)
        {
            _parent = parent;
        }

        public void SetVisibility(bool value)
        {
            IsVisible = value;
        }

        public void SetResponse(string response)
        {
        }

        private async void CancelPay_Clicked(object sender, System.EventArgs e)
        {
            // Awaited so that the page's close runs within this async handler.
            await _parent.Close();
        }

        private void RetryPay_Clicked(object sender, System.EventArgs e)
        {
            _parent.RetryPayment();
        }
    }
}
