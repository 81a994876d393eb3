/*
 * Code-behind whose constructor builds a Xamarin.Forms content view from its XAML markup, which is
 * compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorarioAreaReadOnlyItemTemplate : ContentView
    {
        public HorarioAreaReadOnlyItemTemplate ()
        {
            // Creates the elements declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
