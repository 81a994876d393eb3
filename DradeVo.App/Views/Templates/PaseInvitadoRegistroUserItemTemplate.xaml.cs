/*
 * Code-behind for a reusable XAML view whose markup is compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaseInvitadoRegistroUserItemTemplate : ContentView
    {
        public PaseInvitadoRegistroUserItemTemplate()
        {
            // Builds the child elements declared in the paired XAML; it must run before they are
            // used.
            InitializeComponent();
        }

    }
}
