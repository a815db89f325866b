using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Customer.Model;
using Customer.Interfaces;
using Customer.Helpers;
using System.Linq;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage, IChatProtocol
    {
        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }
        private const string DEFAULT_DRIVER_PHOTO = "driver_frame_no_photo.png";
        private IDeviceManager _deviceManager { get; set; }
        private IChatManager _chatManager { get; set; }
        private ITripManager _tripManager { get; set; }
        /// <summary>
        /// Resolved once in the constructor, so every driver message received while this page
        /// exists reuses the same photo.
        /// </summary>
        private string _driverPhoto { get; set; } = "";
        public ObservableCollection<string> PredefinedMessages { get; }
        /// <summary>
        /// Initialized at declaration so PopulateConversationList can fill it before BindingContext
        /// is set.
        /// </summary>
        public ObservableCollection<ConversationModel> ConversationList { get; } = new ObservableCollection<ConversationModel>();       
        public ChatPage ()
		{
            _deviceManager = DependencyService.Get<IDeviceManager>(DependencyFetchTarget.GlobalInstance);
            _chatManager = DependencyService.Get<IChatManager>(DependencyFetchTarget.GlobalInstance);
            _tripManager = DependencyService.Get<ITripManager>(DependencyFetchTarget.GlobalInstance);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();
            // IsIPhone reads _deviceManager, so this must follow the service lookups, and mainGrid
            // only exists after InitializeComponent.
            if (IsIPhone)
                mainGrid.Padding = new Thickness() { Top = 40 };
            // The collection constructor copies the manager's list, so later changes to that list
            // do not appear here.
            PredefinedMessages = new ObservableCollection<string>(_chatManager.PredefinedMessages);
            _driverPhoto = GetDriverPhoto();
            PopulateConversationList();
            BindingContext = this;
            // Pressing return sends only when the button is enabled, which means the text is not
            // blank and no send is in progress.
            entryMessage.Completed += (s, e) => { if (sendMessageBtn.IsEnabled) SendMessageBtn_Clicked(s, e); };
            // Called with null arguments to set the button state for the initial empty entry.
            OnTextChanged(null, null);
        }
        /// <summary>
        /// IChatProtocol callback that builds a driver entry. CurrentTrip, AssignedCar and Driver
        /// are dereferenced without checks, so they must be set.
        /// </summary>
        public void MessageReceived(string receivedMessage)
        {
            ConversationModel driverMessage = new ConversationModel()
            {
                Type = ConversationModel.DriverType,
                Time = DateTime.Now,
                Message = receivedMessage,
                Photo = _driverPhoto,
                Name = _tripManager.CurrentTrip.AssignedCar.Driver.ShortDriverName
            };
            // InsertNewMessage marshals the work onto the main thread, so this method can be
            // called from any thread.
            InsertNewMessage(driverMessage);
        }
        /// <summary>
        /// Returning true consumes the hardware back button, so the only way to leave is
        /// Close_Clicked.
        /// </summary>
        protected override bool OnBackButtonPressed() { return true; }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Registers this page as the receiver while it is visible. OnDisappearing clears it so
            // a hidden page stops receiving messages.
            _chatManager.ChatProtocol = this;
            _chatManager.IsChatPageOnTop = true;
            // Last() throws on an empty sequence, hence the guard. The scroll is not animated,
            // unlike the one for new messages.
            if (ConversationList.Count > 0)
                listView.ScrollTo(ConversationList.Last(), ScrollToPosition.MakeVisible, false);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _chatManager.ChatProtocol = null;
            _chatManager.IsChatPageOnTop = false;
        }
        void PopulateConversationList()
        {
            List<ConversationModel> conversation = _chatManager.GetConversation();
            // Locks the manager's own list object, so the copy cannot overlap other code that
            // locks the same list.
            lock (conversation)
            {
                if (conversation.Count > 0)
                {
                    foreach(ConversationModel cm in conversation)
                        ConversationList.Add(cm);
                }
            }
        }
        string GetDriverPhoto()
        {
            // With no trip or an empty picture identifier, the default image is used. AssignedCar
            // itself is not null-checked.
            if (_tripManager.CurrentTrip != null && _tripManager.CurrentTrip.AssignedCar.Driver.DriverPicture != "")
            {
                // Only Android requests the thumbnail variant of the picture.
                bool returnAsThumbnail = (Device.RuntimePlatform == Device.Android) ? true : false;
                return DriverIdentityUtils.DriverPictureByDriverIdentifier(_tripManager.CurrentTrip.AssignedCar.Driver.DriverPicture, returnAsThumbnail);                  
            }
            return DEFAULT_DRIVER_PHOTO;
        }
        void InsertNewMessage(ConversationModel message)
        {
            Device.BeginInvokeOnMainThread(() => {
                ConversationList.Add(message);
                listView.ScrollTo(message, ScrollToPosition.MakeVisible, true);
            });
        }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            sendMessageBtn.IsEnabled = !string.IsNullOrWhiteSpace(entryMessage.Text);
        }
        async void SendMessageBtn_Clicked(object sender, EventArgs e)
        {
            // Disabled first to prevent a double send. If SendMessage returns false, the button
            // stays disabled until OnTextChanged runs again.
            sendMessageBtn.IsEnabled = false;
            if (await _chatManager.SendMessage(_tripManager.CurrentTrip.OrderIdentifier, entryMessage.Text))
            {
                ConversationModel customerMessage = new ConversationModel()
                {
                    Type = ConversationModel.CustomerType,
                    Time = DateTime.Now,
                    Message = entryMessage.Text,
                    Name = "Tu"
                };
                InsertNewMessage(customerMessage);
                // Also stored in the manager so the message reappears when
                // PopulateConversationList runs on a later ChatPage.
                _chatManager.AddMessageToConversation(customerMessage);
                entryMessage.Text = "";
            }
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            // Assumes MainPage is a MasterDetailPage, since the cast throws otherwise. The page
            // pops the Detail stack back to its root.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }
    }
}
