namespace Customer.Views
{
    using Customer.Interfaces;
    using Customer.Pages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// The view that will be show after user select on map to set the address.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewTopMiddleSelectLocation : ContentView
    {
        /// <summary>
        /// The map page that contain this view.
        /// </summary>
        private MapPage _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewTopMiddleSelectLocation"/> class.
        /// </summary>
        public MapViewTopMiddleSelectLocation()
        {
            // The trip manager is resolved before InitializeComponent, so it is already set if any
            // event handler wired up by the XAML runs.
            this._tripManager = DependencyService.Get<ITripManager>();
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the Trip Manager.
        /// </summary>
        private ITripManager _tripManager { get; set; }

        /// <summary>
        /// Set the Visibility of the Add Address Frame.
        /// </summary>
        /// <param name="value">A bool value to set Visible or not the Add Address Frame.</param>
        public void SetVisibilityOnAddAddress(bool value)
        {
            // Opacity only hides the frame; it stays in the layout, and taps still reach the
            // transparent button over the whole grid.
            this.addDestinationFrame.Opacity = value ? 100 : 0;
        }

        /// <summary>
        /// Setup the Parent MapPage.
        /// </summary>
        /// <param name="mapPage">The Map Page that will set as parent for this view.</param>
        public void SetParentMapPage(MapPage mapPage)
        {
            // Must be called before any tap, since the click handler uses the parent.
            this._parent = mapPage;
        }

        /// <summary>
        /// Add Destination on button Clicked Event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument.</param>
        private async void OnAddDestination_Clicked(object sender, System.EventArgs e)
        {
            // Without a pickup address there is nothing to route from, so the address panel is
            // shown again instead.
            if (this._tripManager.CurrentTrip.PickupAddress.IsEmptyOrUnknown())
            {
                await this._parent.AnimateAddressFrame("selectlocation");
            }
            else
            {
                // Drawings and the old destination are cleared before the search opens, so no
                // previous route stays visible during the new search.
                this._parent.ResetMapDrawings();
                this._tripManager.CurrentTrip.Destination.Reset();
                await this._tripManager.SearchDestination();
            }
        }
    }
}
