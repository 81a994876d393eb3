/*
 * Code-behind for a reusable Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorarioAreaItemTemplate : ContentView
    {
        public HorarioAreaItemTemplate()
        {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
