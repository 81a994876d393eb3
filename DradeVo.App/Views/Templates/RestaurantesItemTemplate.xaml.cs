/*
 * Code-behind for a ContentView whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantesItemTemplate : ContentView
    {
        public RestaurantesItemTemplate()
        {
            // Loads the XAML content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
