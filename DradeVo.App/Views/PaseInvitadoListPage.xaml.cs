/*
 * Code-behind for the list of guest passes of one type: it builds a PaseInvitadoListViewModel from
 * the type id and label, binds the page to it, and routes taps and menu clicks either to
 * navigation or to view model calls. A "GuardadoPaseInvitado" message from
 * NuevoPaseInvitadoViewModel carrying true re-runs Buscar. Both navigation handlers push their
 * page only when no page of that type is already on the navigation or modal stack, so repeated
 * taps cannot stack duplicates.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class PaseInvitadoListPage : ContentPage
    {
        private PaseInvitadoListViewModel viewModel;
        private CantidadPasesViewModel viewModelPases;

        public PaseInvitadoListPage(int idTipoPaseInvitado, string etiqueta)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            viewModel = new PaseInvitadoListViewModel(idTipoPaseInvitado,etiqueta);
            BindingContext = viewModel;
            // Messages with false, or from other senders, are ignored by Callback.
            MessagingCenter.Subscribe<NuevoPaseInvitadoViewModel,bool>(this, "GuardadoPaseInvitado", Callback);
        }

        private void Callback(NuevoPaseInvitadoViewModel nuevoPaseInvitadoViewModel, bool b)
        {
            if (b)
            {
                viewModel.Buscar();
            }
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The detail page is keyed by the selected item's IdPaseInvitado and built before the
            // duplicate check, so it may be discarded unused.
            var page = new PaseInvitadoPage(((PaseInvitado)((ListView)sender).SelectedItem).IdPaseInvitado);

            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(PaseInvitadoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(PaseInvitadoPage)))
                {
                    await Navigation.PushAsync(page);
                }
            }
        }

        private async void MenuItem_OnClicked(object sender, EventArgs e)
        {
            // The new-pass page gets the same type id and label this list was built with.
            var page = new NuevoPaseInvitadoPage(viewModel.IdTipoPaseInvitado,viewModel.Etiqueta);

            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoPaseInvitadoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoPaseInvitadoPage)))
                {
                    await Navigation.PushAsync(page);
                }
            }
        }

        private void MenuItem_OnClickedPasesDisp(object sender, EventArgs e)
        {
            viewModel.ContarPases();
        }

        private void MenuItemEliminar_OnClicked(object sender, EventArgs e)
        {
            if (sender is MenuItem mi)
            {
                // A null CommandParameter unboxes to an empty long?, so Eliminar runs only when an
                // id was supplied.
                var id = (long?)mi.CommandParameter;
                if (id.HasValue)
                {
                    viewModel.Eliminar(id.Value);
                }
            }
        }
    }
}
