/*
 * Shows a self-bound view whose close button hands control back to an AddCardPage; the page
 * supplies itself through SetParent and shows or hides the view through SetVisibility.
 */
using System;
using Customer.Interfaces;
using Customer.Pages.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views.Cards
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardAddedView : ContentView, ICardView
	{
        /// <summary>
        /// Set only by SetParent, and Close_Clicked uses it directly, so SetParent must run before
        /// the close button is pressed.
        /// </summary>
        private AddCardPage _parent;

        private IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone
        {
            get { return _deviceManager.IsIPhone; }
        }

        public CardAddedView()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            // Binding to itself lets the XAML read IsIPhone straight from this view.
            this.BindingContext = this;
        }

        public void SetParent(AddCardPage parent)
        {
            _parent = parent;
        }

        public void SetVisibility(bool value)
        {
            this.IsVisible = value;
        }

        /// <summary>
        /// Event handlers must be async void; any exception from Close is not caught here.
        /// </summary>
        private async void Close_Clicked(object sender, EventArgs e)
        {
            await _parent.Close();
        }
    }
}
