using System;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReglamentoSeguridadPage : ContentPage
    {
        private ReglamentosViewModel _vm;
        public ReglamentoSeguridadPage()
        {
            // Set on the page object itself, so it can hide this page's navigation bar before the
            // XAML is loaded.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ReglamentosViewModel();
            // XAML bindings on this page resolve against this view model.
            BindingContext = _vm;
        }
        /// <summary>
        /// Async void fits the event-handler signature, so the caller cannot await the navigation.
        /// </summary>
        public async void Documentos_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var documento = e.Item as ProteccionCivilDocumentos;
            // Opens a PdfPage built from the tapped document's Url on top of this page.
            await Navigation.PushAsync(new PdfPage(documento.Url));
        }
    }
}
