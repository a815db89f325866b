/*
 * Shows the finished state of a card payment, binding its XAML to its own properties and handing
 * the close action back to the PayWithCardPage given through SetParent, which must be called
 * before the close button is tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Customer.Pages.Cards;
using Customer.Interfaces;

namespace Customer.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentDoneView : ContentView, IPaymentView
    {
        PayWithCardPage _parent;
        IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone { get { return _deviceManager.IsIPhone; } }

        public PaymentDoneView()
        {
            // Resolved before the binding context is set, so bindings that read IsIPhone find a
            // device manager.
            _deviceManager = DependencyService.Get<IDeviceManager>();
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            this.BindingContext = this;

        }

        public void SetParent(PayWithCardPage parent)
        {
            _parent = parent;
        }

        public void SetVisibility(bool value)
        {
            IsVisible = value;
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            await _parent.Close();
        }
    }
}
