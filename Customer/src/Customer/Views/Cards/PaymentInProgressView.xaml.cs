/*
 * Shows a spinning loading image while a card payment runs. Making the view visible starts an
 * endless rotation loop, and hiding it stops the loop and resets the image. The view is its own
 * binding context, so the XAML can bind to IsIPhone.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Customer.Interfaces;
using Customer.Pages.Cards;

namespace Customer.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentInProgressView : ContentView, IPaymentView
    {
        PayWithCardPage _parent;

        IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone
        {
            get
            {
                return _deviceManager.IsIPhone;
            }
        }

        public PaymentInProgressView()
        {
            _deviceManager = DependencyService.Get<IDeviceManager>();

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            // XAML bindings such as IsIPhone are resolved against this view's own properties.
            BindingContext = this;
        }

        public void SetParent(PayWithCardPage parent)
        {
            _parent = parent;
        }

        public void SetVisibility(bool value)
        {
            IsVisible = value;

            // IsVisible is set first because the animation method checks it before starting
            // another turn.
            if (value == true)
            {
               OnOneRotationAnimationFinished(true, false);
            }
            else
            {
               OnOneRotationAnimationFinished(true, true);
            }
        }

        /// <summary>
        /// Aborts any running "animation" and resets the rotation to 0. Unless canceled or hidden,
        /// it then commits one linear 0-to-360 turn lasting 1000 ms with 16 ms frames. Its finish
        /// callback calls this method again, which repeats the turn.
        /// </summary>
        void OnOneRotationAnimationFinished(bool finalValue, bool canceled)
        {
            //reset animation
            this.AbortAnimation("animation");
            loadingImage.Rotation = 0;
            
            if (!canceled && this.IsVisible == true)
            {
                var animation = new Animation();

                animation.Add(0, 1, new Animation(v => loadingImage.Rotation = v, 0, 360));

                animation.Commit(this, "animation", 16, 1000, Easing.Linear, (v, c) => OnOneRotationAnimationFinished(true, false));
            }
        }

    }
}
