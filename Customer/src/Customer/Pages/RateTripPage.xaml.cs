/*
 * Lets the customer rate a trip with one to five stars and an optional comment. The constructor
 * resolves the device, history and communication managers from DependencyService, builds two
 * parallel lists of star buttons and starts the rating at five. Tapping a star sets the rating to
 * that star's position and updates which `_stars_ok` buttons are visible. Submitting stores the
 * rating in the history manager, sends the stored trip to the server in the background and closes
 * the modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateTripPage : ContentPage
    {
        private string _tripIdentifier;
        /// <summary>
        /// Current rating in the range 1 to 5, written only by UpdateStars and read when the trip
        /// is rated.
        /// </summary>
        private int _rateStars = 0;
        private List<ImageButton> _stars;
        private List<ImageButton> _stars_ok;

        private IDeviceManager _deviceManager { get; set; }
        private IHistoryManager _historyManager { get; set; }
        private ICommunicationManager _communicationManager { get; set; }

        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }

        public RateTripPage(string tripIdentifier)
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();
            _historyManager = DependencyService.Get<IHistoryManager>();
            _communicationManager = DependencyService.Get<ICommunicationManager>();

            _tripIdentifier = tripIdentifier;

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            if (IsIPhone) { mainGrid.Padding = new Thickness { Top = 40 }; }
            BindingContext = this;
            // Must follow InitializeComponent, because the named star controls do not exist before
            // it runs.
            _stars = new List<ImageButton>() { star1, star2, star3, star4, star5 };
            _stars_ok = new List<ImageButton>() { star1_ok, star2_ok, star3_ok, star4_ok, star5_ok };
            UpdateStars(5);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the page closes only through
            // the close or rate buttons.
            return true;
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await ((MasterDetailPage) Application.Current.MainPage).Detail.Navigation.PopModalAsync();
        }

        private async void RateTrip_Clicked(object sender, EventArgs e)
        {
            string comment = entryFeedbackMessage.Text;
            _historyManager.RateTrip(_tripIdentifier, _rateStars, comment);

            var ratedTrip = _historyManager.GetHistoryTripByIdentifier(_tripIdentifier);
            if (ratedTrip != null)
            {
                // The send is started without being awaited, so popping the page does not wait on
                // the network call.
                Task.Factory.StartNew(async () =>
                {
                    await _communicationManager.SendRatingToServer(ratedTrip);
                });
            }

            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopModalAsync();
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(entryFeedbackMessage.Text) && entryFeedbackMessage.Text.Length > 0)
            {
                string oldText = ((e != null) ? e.NewTextValue : entryFeedbackMessage.Text);
                // When the last character is a newline, trimming removes it and the entry is
                // unfocused, so pressing Return ends editing instead of adding a line.
                if (oldText.Substring(oldText.Length - 1, 1) == System.Environment.NewLine)
                {
                    string newText = oldText.Substring(0, oldText.Length);
                    newText = newText.Trim();
                    entryFeedbackMessage.Text = newText;
                    OnTextCompleted(null, null);
                }
            }
        }

        void OnTextCompleted(object sender, EventArgs e)
        {
            entryFeedbackMessage.Unfocus();
        }

        void Star_Clicked(object sender, EventArgs e)
        {
            ImageButton star = (ImageButton)sender;
            // A tap may come from either list, so `_stars` is searched first and then `_stars_ok`.
            // For example, tapping star3_ok gives index 2 and a rating of 3.
            int starIndex = _stars.IndexOf(star);
            if (starIndex < 0)
            {
                starIndex = _stars_ok.IndexOf(star);
            }
            if (starIndex >= 0)
            {
                UpdateStars(starIndex + 1);
            }
        }

        private void UpdateStars(int numStars)
        {
            _rateStars = numStars;
            for (int i = 0; i < _stars_ok.Count; i++)
            {
                // With numStars 3, indices 0 to 2 are shown and indices 3 and 4 are hidden.
                _stars_ok[i].IsVisible = i < _rateStars;
            }
        }
    }
}
