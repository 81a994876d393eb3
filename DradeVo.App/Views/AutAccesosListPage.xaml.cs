/*
 * Code-behind for a list page of access records: it creates its own view model as the binding
 * context and reloads the list when a save message arrives. Tapping a row opens a detail page, the
 * button opens a registration page, and each cell slides in as it appears. A page is not pushed if
 * one of the same type is already on the navigation or modal stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Templates;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutAccesosListPage
    {
        private AutAccesosViewModel _vm;
        public AutAccesosListPage()
        {
            NavigationPage.SetHasNavigationBar(this,false);
            InitializeComponent();
            _vm = new AutAccesosViewModel();
            BindingContext = _vm;
            
            // Only messages sent by NuevoAccesoAutViewModel under "GuardadoAcceso" with a bool
            // payload reach Callback.
            MessagingCenter.Subscribe<NuevoAccesoAutViewModel, bool>(this, "GuardadoAcceso", Callback);
        }
        
        private void Callback(NuevoAccesoAutViewModel nuevoIncidenteViewModel, bool b)
        {
            // A false payload leaves the list unchanged; true reruns the search on the view model.
            if (b)
            {
                _vm.Buscar();
            }
           
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The row comes from the ListView's SelectedItem, and its Id is cast to int for the
            // detail view model.
            var acceso = (sender as ListView).SelectedItem as vAccesosLista;

            var pageAccesoPage = new AccesoPage(new AccesoViewModel((int)acceso.Id));
            // Checking both stacks stops a quick double tap from pushing a second AccesoPage; the
            // page built above is simply dropped in that case.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(AccesoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(AccesoPage)))
                {
                    await Navigation.PushAsync(pageAccesoPage);
                }
            }
        }

        private async void RoundedButton_OnClicked(object sender, EventArgs e)
        {
            var registroIncidenciaPage = new RegistroAutorizacionPage();
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(RegistroAutorizacionPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(RegistroAutorizacionPage)))
                {
                    await Navigation.PushAsync(registroIncidenciaPage);
                }
            }
        }

        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
            var view = (sender as ViewCell).View;
            // The cell starts 100 units to the left at half opacity; WhenAny completes when the
            // 250 ms slide ends, while the 500 ms fade keeps running.
            view.TranslationX = -100;
            view.Opacity = 0.5;
            await Task.WhenAny(
                view.TranslateTo(0, 0, easing: Easing.SinIn, length: 250),
                view.FadeTo(1, easing: Easing.BounceIn, length: 500));
        }


    }
}
