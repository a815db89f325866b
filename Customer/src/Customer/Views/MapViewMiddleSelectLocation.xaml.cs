/*
 * Code-behind for a map overlay view: after the XAML loads, callers can show or hide the
 * addressInfo element and run a PulseEffects animation on it.
 */
using System.Threading.Tasks;
using Customer.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    /// <summary>
    /// The pickup address above the map's centre, bound to MapPage's PickupAddress.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapViewMiddleSelectLocation : ContentView
    {
        public MapViewMiddleSelectLocation()
        {
            InitializeComponent();
        }

        public void SetVisibilityOnAddressInfo(bool value)
        {
            addressInfo.IsVisible = value;
        }

        public async Task AnimateAddressFrame()
        {
            // The caller's await finishes only when the task from PulseEffects does.
            await PulseEffects.ShakeFrame(addressInfo);
        }
    }
}
