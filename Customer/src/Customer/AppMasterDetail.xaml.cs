/*
 * Builds the root master-detail layout with a menu pane and a map detail pane, and adds a XAML
 * markup extension that turns a resource name into a Forms9Patch multi-resource image source.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Customer.Pages;

namespace Customer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMasterDetail : MasterDetailPage
    {
        public AppMasterDetail()
        {
            InitializeComponent();
            Master = new MenuPage();
            // The NavigationPage wrapper gives the detail pane a stack that child pages can push
            // onto and pop from.
            Detail = new NavigationPage(new MapPage());
        }
    }

    [ContentProperty(nameof(Source))]
    public class ImageMultiResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // When no Source is set, no image is produced.
            if (Source == null)
            {
                return null;
            }

            return Forms9Patch.ImageSource.FromMultiResource(Source);
        }
    }
}
