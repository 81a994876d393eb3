/*
 * Xamarin.Forms view whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidenteViewItemTemplate : ContentView
    {
        public IncidenteViewItemTemplate()
        {
            // Loads that markup; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
