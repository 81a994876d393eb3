using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    /// <summary>
    /// Service directory item: the service picture with its name and description over it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicioItemTemplate : ContentView
    {
        public ServicioItemTemplate()
        {
            InitializeComponent();
        }
    }
}
