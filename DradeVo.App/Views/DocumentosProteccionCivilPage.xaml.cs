/*
 * Shows a page with no navigation bar, bound to a documents view model; tapping a listed document
 * opens a PDF page for that document's Url.
 */
using System;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentosProteccionCivilPage : ContentPage
    {
        private ProteccionCivilDocumentosVIewModel _vm;
        public DocumentosProteccionCivilPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The view model is kept in _vm and set as BindingContext, so the XAML bindings read
            // their data from it.
            _vm = new ProteccionCivilDocumentosVIewModel();
            BindingContext = _vm;
        }
        
        [Obsolete]
        public async void Documentos_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Entities.ProteccionCivilDocumentos;
            // The PDF page receives only the tapped document's Url, and is pushed on this page's
            // navigation stack.
            await Navigation.PushAsync(new PdfPage(item.Url));
        }
    }
}
