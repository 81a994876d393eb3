using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaBuscadorPage : ContentPage
    {
        // Instancia del ViewModel que se encarga de guardar la info de la página
        private ListaBuscadorViewModel _vm;

        /// <summary>
        /// Construuye la instancia de la página y el ViewModel
        /// </summary>
        /// <param name="data">info que usará al inicicar el VM</param>
        public ListaBuscadorPage(Busqueda data)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _vm = new ListaBuscadorViewModel(data);
            BindingContext = _vm;
        }
      
        /// <summary>
        /// verifica la cantidad de páginas que se han abierto y las que puede abrir
        /// no puede haber mas de 1 página de un mismo tipo abierta
        /// </summary>
        private async void ListViewVisitas_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var busqueda = e.Item as Busqueda;

            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(DetalleVisitaPage)) == false)
            {
                if (Navigation.ModalStack.Any(x => x.GetType() == typeof(DetalleVisitaPage)) == false)
                {
                    await Navigation.PushAsync(new DetalleVisitaPage(busqueda.IdVisita));
                }
            }

        }
    }
}
