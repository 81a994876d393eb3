using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    public partial class PaseInvitadoItemTemplate : ContentView
    {
        public PaseInvitadoItemTemplate()
        {
            // Builds the layout declared in this view's XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
