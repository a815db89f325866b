using System;
using System.Threading.Tasks;
using Customer.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        IDeviceManager _deviceManager { get; set; }
        ICommunicationManager _communicationManager { get; set; }

        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }

        public FeedbackPage()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _communicationManager = DependencyService.Get<ICommunicationManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            if (IsIPhone)
            {
                // On iPhone, adds top padding because the navigation bar is hidden.
                mainGrid.Padding = new Thickness() { Top = 40 };
            }

            BindingContext = this;

            // Sets the send button's starting state. Both arguments are null, so the handler reads
            // the Editor's text.
            OnTextChanged(null, null);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back key.
            return true;
        }

        async void BackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // This cast throws unless MainPage is a MasterDetailPage.
            await ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            SendFeedbackBtn.IsEnabled = !String.IsNullOrWhiteSpace(entryFeedbackMessage.Text);

            if (!string.IsNullOrEmpty(entryFeedbackMessage.Text) && entryFeedbackMessage.Text.Length > 0)
            {
                var nextText = e != null ? e.NewTextValue : entryFeedbackMessage.Text;

                // A trailing newline means Enter was pressed. Setting Text below raises
                // TextChanged again, but the trimmed text no longer ends in a newline, so this
                // branch does not repeat.
                if (nextText.Substring(nextText.Length - 1, 1) == System.Environment.NewLine)
                {
                    nextText = nextText.Substring(0, nextText.Length);
                    nextText = nextText.Trim();
                    entryFeedbackMessage.Text = nextText;

                    OnTextCompleted(null, null);
                }
            }
        }

        void OnTextCompleted(object sender, EventArgs e)
        {
            entryFeedbackMessage.Unfocus();
        }

        async void SendFeedback_Clicked(System.Object sender, System.EventArgs e)
        {
            var message = entryFeedbackMessage.Text;
            
            // Sending is not awaited, so the user returns home without waiting for the service.
            // The message is read into a local first so the send keeps its text after the page is
            // gone.
            Task.Factory.StartNew(async () =>
            {
                await _communicationManager.SendFeedback(message);
            });

            await ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PopToRootAsync();
        }
    }
}
