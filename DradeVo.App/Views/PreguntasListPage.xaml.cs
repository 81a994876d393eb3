/*
 * Binds the page to a PreguntasViewModel built from the questionnaire id and name, and calls
 * Buscar each time the page appears. Tapping a question whose resReactivo is null pushes a
 * ReactivosListPage with that question's id, text and media URLs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreguntasListPage : ContentPage
    {
        private PreguntasViewModel _vm;
        public PreguntasListPage(int idCuestionario, string Nombre)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new PreguntasViewModel(idCuestionario, Nombre);
            BindingContext = _vm;
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Preguntas;
            // Taps on items that are not Preguntas, or whose resReactivo is already set, do
            // nothing.
            if (item!=null && item.resReactivo == null)
            {
                await Navigation.PushAsync(new ReactivosListPage(item.IdPreguntaCuestionario, item.Pregunta, item.UrlImagen,item.UrlDocumento,item.UrlSonido, item.UrlVideo));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This also runs when returning from the pushed page, so the list is searched again.
            _vm.Buscar();
        }
    }
}
