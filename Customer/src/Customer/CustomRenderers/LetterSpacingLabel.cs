/*
 * Label carrying an extra LetterSpacing value in a plain auto-property.
 */
using Xamarin.Forms;

namespace Customer.CustomRenderers
{
    public class LetterSpacingLabel : Label
    {
        public float LetterSpacing { get; set; }
    }
}
