/*
 * Shows a page whose bindings come from a view model built from the given area documents, and
 * opens a PDF page for each document tapped.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaDocumentos : ContentPage
    {
        private readonly DocumentosAreaViewModel _vm;
        public AreaDocumentos(List<DocumentosArea> documentosAreas)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new DocumentosAreaViewModel(documentosAreas);
            BindingContext = _vm;
        }

        public async void DocumentosArea_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as DradeVo.App.Entities.DocumentosArea;
            // Pushes onto the navigation stack, so going back returns to this list; only the
            // tapped item's Url reaches the PDF page.
            await Navigation.PushAsync(new PdfPage(item.Url));
        }
    }
}
