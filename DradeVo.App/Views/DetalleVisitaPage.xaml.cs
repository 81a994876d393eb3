/*
 * Shows the details of one visit, bound to a view model built from its id, and opens either of the
 * visit's two photos full screen. Each image handler looks up localized text for the current
 * culture. If the chosen photo string is blank, it shows an error alert instead of navigating.
 */
using System;
using System.Reflection;
using System.Text;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleVisitaPage : ContentPage
    {
        DetalleVisitaViewModel _vm;
        public DetalleVisitaPage(long idVisita)
        {
            // Set before InitializeComponent runs, so the page is laid out without a navigation
            // bar.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // Kept in _vm so the click handlers can read the Busqueda photos.
            _vm = new DetalleVisitaViewModel(idVisita);
            BindingContext = _vm;
        }

        private async void Imagen_Clicked(object sender, EventArgs e)
        {
            var translator = new global::System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.FotoAuto))
            {
                await Application.Current.MainPage.DisplayAlert(translator.GetString("Error", ci), translator.GetString("NohayImagen", ci), "OK");
                return;
            }
            await Navigation.PushAsync(new ImagenPage(_vm.Busqueda.FotoAuto));
        }

        /// <summary>
        /// Follows the same flow as Imagen_Clicked, but uses the exit photo FotoAutoSalida and the
        /// NohayImagen2 message.
        /// </summary>
        private async void Imagenn_Clicked(object sender, EventArgs e)
        {
            var translator = new global::System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.FotoAutoSalida))
            {
                await Application.Current.MainPage.DisplayAlert(translator.GetString("Error", ci), translator.GetString("NohayImagen2", ci), "OK");
                return;
            }
            await Navigation.PushAsync(new ImagenPage(_vm.Busqueda.FotoAutoSalida));
        }
    }
}
