/*
 * ViewCell with a bindable SelectedBackgroundColor that defaults to Color.Default; the wrapper
 * property goes through GetValue and SetValue, so bindings and styles can set it.
 */
using Xamarin.Forms;

namespace Customer.CustomRenderers
{
    public class ExtendedViewCell : ViewCell
    {
        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(ExtendedViewCell), Color.Default);
    }
}
