/*
 * Content view whose constructor only loads its XAML layout, with no behavior added in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IphoneXUpperView : ContentView
    {
        public IphoneXUpperView()
        {
            InitializeComponent();
        }
    }
}
