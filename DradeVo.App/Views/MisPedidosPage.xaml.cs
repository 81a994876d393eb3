/*
 * Builds a Xamarin.Forms page with its navigation bar hidden, using a new MisPedidosViewModel as
 * the source for its XAML bindings.
 */
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisPedidosPage : ContentPage
    {
        MisPedidosViewModel _vm;

        public MisPedidosPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new MisPedidosViewModel();

            // The XAML bindings have no source to read from until this assignment runs.
            BindingContext = _vm;
        }
    }
}
