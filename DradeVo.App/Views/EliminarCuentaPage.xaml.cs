/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EliminarCuentaPage : ContentPage
    {
        public EliminarCuentaPage()
        {
            // Builds the XAML-declared controls, so it must run before any are accessed.
            InitializeComponent();
        }
    }
}
