/*
 * Internal contract for card views hosted by an AddCardPage, with visibility control.
 */
using Customer.Pages.Cards;
using Xamarin.Forms;

namespace Customer.Views.Cards
{
    interface ICardView
    {
        void SetParent(AddCardPage parent);
        void SetVisibility(bool value);
    }
}
