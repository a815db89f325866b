/*
 * Spins a loading image continuously while the view is visible. SetVisibility shows or hides the
 * view and starts or stops the spin. Each one-second 0–360 turn restarts itself when it finishes,
 * so the loop runs until the view is hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Customer.Pages.Cards;
using Customer.Interfaces;
using System.Runtime.CompilerServices;

namespace Customer.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardAddInProgressView : ContentView,ICardView
    {
        private IDeviceManager _deviceManager { get; set; }

        public bool IsIPhone
        {
            get
            {
                return _deviceManager.IsIPhone;
            }
        }

        private AddCardPage _parent = null;

        public CardAddInProgressView()
        {
            // GlobalInstance makes this view share one device manager instance with other callers
            // that ask for it.
            _deviceManager =
                DependencyService.Get<IDeviceManager>(DependencyFetchTarget.GlobalInstance);

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // XAML bindings resolve against the view itself, so IsIPhone can be bound directly.
            BindingContext = this;
        }

        public void SetParent(AddCardPage parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Hiding passes canceled=true, which only stops the spin and resets it to 0. Showing
        /// starts the loop.
        /// </summary>
        public void SetVisibility(bool value)
        {
            IsVisible = value;
            if(!value)
            {
                OnOneRotationAnimationFinished(true, true);
            }
            else
            {
                OnOneRotationAnimationFinished(true, false);
            }
        }

        private void OnOneRotationAnimationFinished(bool finalValue,bool canceled)
        {
            // Aborting first keeps at most one "animation" running on this view, so repeated calls
            // don't stack spins.
            this.AbortAnimation("animation");

            loadingImage.Rotation = 0;

            // The finish callback ignores its own cancel flag, so the loop stops only when the
            // view is no longer visible.
            if(!canceled && IsVisible)
            {
                Animation animation = new Animation();
                animation.Add(0.0,1.0,new Animation(
                    v => loadingImage.Rotation = v,0,360));

                // Runs at a 16 ms frame rate and 1000 ms per turn. On finishing, it calls back
                // here to reset the rotation to 0 and start the next turn.
                animation.Commit(this,
                    "animation",
                    16,
                    1000,
                    Easing.Linear,
                    (v, c) => OnOneRotationAnimationFinished(true,false));
            }
        }
    }
}
