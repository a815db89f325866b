/*
 * Shows the URL given to the constructor in a WebView sized to the device screen, with the
 * navigation bar hidden and back navigation blocked.
 */
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebViewPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }
        WebView _webView;
        public PaymentWebViewPage(string URL)
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            NavigationPage.SetHasNavigationBar(this, false);
            var layout = new StackLayout();
            // Size comes from the device manager, which must be registered with DependencyService
            // before this page is constructed.
            _webView = new WebView
            {
                WidthRequest = _deviceManager.ScreenWidth,
                HeightRequest = _deviceManager.ScreenHeight,
                Source = URL
            };
            layout.Children.Add(_webView);
            Content = layout;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // leaves this page.
            return true;
        }
    }
}
