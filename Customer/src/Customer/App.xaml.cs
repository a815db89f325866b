/*
 * Loads the compiled XAML for the application object when InitializeApp is called.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Customer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        void InitializeApp()
        {
            InitializeComponent();
        }
    }
}
