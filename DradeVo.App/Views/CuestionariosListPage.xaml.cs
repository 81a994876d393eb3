/*
 * Lists an assembly's questionnaires on a page without a navigation bar, bound to a view model
 * built from the assembly id and object; tapping a questionnaire pushes its question list.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuestionariosListPage : ContentPage
    {
        private CuestionariosViewModel _vm;


        public CuestionariosListPage(int idAsamblea, Asamblea asamblea)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            // The view model becomes the binding context once the XAML is loaded.
            _vm = new CuestionariosViewModel(idAsamblea,asamblea);
            BindingContext = _vm;
        }
        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Cuestionario;
            // Tapped items that are not a Cuestionario are ignored.
            if (item != null)
            {
                await this.Navigation.PushAsync(new PreguntasListPage(item.IdCuestionario, item.Nombre));

            }
        }
    }
}
