using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Common
{
    /// <summary>
    /// Shows one image (an address or a file name) on its own page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagenPage : ContentPage
    {
        public ImagenPage(string imagen)
        {
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(imagen))
                ImagenView.Source = imagen;
        }
    }
}
