/*
 * Contract for payment views hosted by a PayWithCardPage, with visibility control.
 */
using Customer.Pages.Cards;
using Xamarin.Forms;

namespace Customer.Views.Cards
{
    public interface IPaymentView
    {
        void SetParent(PayWithCardPage parent);
        void SetVisibility(bool value);
    }
}
