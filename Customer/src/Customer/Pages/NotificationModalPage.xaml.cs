/*
 * Shows a notification as a full-screen modal page that the user can only leave through its close
 * button. The constructor copies the notification, sets the layout, and binds the page to itself.
 */
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationModalPage : ContentPage
    {
        private IDeviceManager _deviceManager { get; set; }
        private Notification _notification { get; set; }
        public Notification Notification { get { return _notification; } }
        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }

        public NotificationModalPage(Notification notification, bool answerAsBool = false)
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            // Only the title, message and banner are copied, and any null among them becomes an
            // empty string.
            _notification = new Notification
            {
                Title = notification.Title ?? "",
                Message = notification.Message ?? "",
                BannerPicture = DriverIdentityUtils.GenerateBannerPictureProvidingImgPath(notification.BannerPicture, Device.RuntimePlatform == "Android") ?? ""
            };

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // IsIPhone reads _deviceManager, so the device manager must be assigned before this
            // check.
            if (IsIPhone)
            {
                mainGrid.Padding = new Thickness { Top = 40 };
            }
            // The page is its own binding context, so the XAML binds to Notification and IsIPhone.
            BindingContext = this;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true blocks the Android back button from closing the modal.
            return true;
        }

        private async void Close_Clicked(object sender, System.EventArgs e)
        {
            // The button is disabled before the await, so repeated taps cannot pop the modal
            // twice.
            closeBttn.IsEnabled = false;
            await Navigation.PopModalAsync();
        }
    }
}
