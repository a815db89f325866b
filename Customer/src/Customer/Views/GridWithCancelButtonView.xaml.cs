/*
 * Content view whose cancel handler removes the current page from the navigation stack, returning
 * to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GridWithCancelButtonView : ContentView
	{
		public GridWithCancelButtonView()
		{
			InitializeComponent();
		}

        async void DoOnCancel(object sender, EventArgs e)
        {
            // This uses the view's Navigation.
            await Navigation.PopAsync();
        }
    }
}
