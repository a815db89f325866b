// Stand-in for the Forms9Patch package (not served by NuGet here): the controls and members that
// the phone app's XAML and code use, built on Xamarin.Forms' own views. No nine-patch rendering.
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Forms9Patch
{
    public enum AutoFit { None, Width, Lines }

    public enum Fill { None, Fill, AspectFill, AspectFit, Tile }

    /// <summary>
    /// BorderRadius, HasShadow and the outline properties are only stored here and nothing draws
    /// them, unlike Forms9Patch, which renders the rounded border, shadow and outline.
    /// </summary>
    public class ContentView : Xamarin.Forms.ContentView
    {
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(float), typeof(ContentView), 0f);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(ContentView), false);
        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(ContentView), Color.Default);
        public static readonly BindableProperty OutlineWidthProperty = BindableProperty.Create(nameof(OutlineWidth), typeof(float), typeof(ContentView), 0f);
        public static readonly BindableProperty OutlineRadiusProperty = BindableProperty.Create(nameof(OutlineRadius), typeof(float), typeof(ContentView), 0f);

        public float BorderRadius { get => (float)GetValue(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Color OutlineColor { get => (Color)GetValue(OutlineColorProperty); set => SetValue(OutlineColorProperty, value); }
        public float OutlineWidth { get => (float)GetValue(OutlineWidthProperty); set => SetValue(OutlineWidthProperty, value); }
        public float OutlineRadius { get => (float)GetValue(OutlineRadiusProperty); set => SetValue(OutlineRadiusProperty, value); }
    }

    public class Frame : ContentView
    {
    }

    /// <summary>
    /// A frame that shows its text in a label and raises Clicked when tapped.
    /// </summary>
    public class Button : Frame
    {
        readonly Xamarin.Forms.Label _label = new Xamarin.Forms.Label();

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null,
            propertyChanged: (b, o, n) => ((Button)b)._label.Text = (string)n);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default,
            propertyChanged: (b, o, n) => ((Button)b)._label.TextColor = (Color)n);
        /// <summary>
        /// FontSize, FontFamily, FontAttributes, the border values and HorizontalTextAlignment are
        /// stored but never passed to the inner label, unlike Forms9Patch, which styles the
        /// button's text and border with them.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), -1.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Button), null);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Button), FontAttributes.None);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(Button), 0f);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Button), TextAlignment.Center);

        public event EventHandler Clicked;

        public Button()
        {
            Content = _label;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty); }) });
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public float BorderWidth { get => (float)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        /// <summary>
        /// Lines, AutoFit, TintIcon, HasTightSpacing and Spacing are plain properties with no
        /// effect here, unlike Forms9Patch, where they shape the layout of the button's text and
        /// icon.
        /// </summary>
        public int Lines { get; set; }
        public AutoFit AutoFit { get; set; }
        public bool TintIcon { get; set; }
        public bool HasTightSpacing { get; set; }
        public double Spacing { get; set; }
    }

    public class Label : Xamarin.Forms.Label
    {
        /// <summary>
        /// Lines and AutoFit are ignored, so the text is not fitted to a line count or width as
        /// Forms9Patch does.
        /// </summary>
        public int Lines { get; set; }
        public AutoFit AutoFit { get; set; }
    }

    public class Image : Xamarin.Forms.Image
    {
        public Thickness CapInsets { get; set; }
        public Fill Fill { get; set; }
    }

    public static class ImageSource
    {
        /// <summary>
        /// An image embedded in the calling app's assembly, named without its extension.
        /// </summary>
        public static Xamarin.Forms.ImageSource FromMultiResource(string resourceId)
        {
            var assembly = Assembly.GetCallingAssembly();
            foreach (var name in assembly.GetManifestResourceNames())
                if (name.StartsWith(resourceId + ".", StringComparison.Ordinal))
                    return Xamarin.Forms.ImageSource.FromResource(name, assembly);
            return null;
        }
    }
}
