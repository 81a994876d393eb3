/*
 * Reusable view whose whole layout comes from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaItemTemplate : ContentView
    {
        public AreaItemTemplate()
        {
            // Builds the child elements from the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
