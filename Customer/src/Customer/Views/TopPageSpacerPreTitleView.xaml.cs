/*
 * Loads a XAML-defined content view and makes its two spacer elements visible when running on iOS.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class TopPageSpacerPreTitleView : ContentView {
		public TopPageSpacerPreTitleView () {
			InitializeComponent ();

			// This must follow InitializeComponent, because spacer1 and spacer2 exist only after
			// the XAML loads.
			if (Device.RuntimePlatform == "iOS") {
                spacer1.IsVisible = spacer2.IsVisible = true;
			}
		}
	}
}
