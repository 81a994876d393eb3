/*
 * Code-behind for the associated-accounts page. It binds the page to a CuentasAsociadasViewModel
 * and forwards each button tap to it, passing the tapped button's ClassId parsed as a numeric
 * account id. It also keeps a notifications switch in step with Settings.NotificacionesTitular by
 * posting each change through UserModel.
 */
using System;
using System.ComponentModel;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuentasAsociadasListPage
    {
        private CuentasAsociadasViewModel _vm;

        public CuentasAsociadasListPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new CuentasAsociadasViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;

            SwitchEstado.IsToggled = Settings.NotificacionesTitular;
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
        }

        private void BtnAceptar_OnClicked(object sender, EventArgs e)
        {
            var elem = sender as GradientButton;
            var id = elem?.ClassId;
            // ClassId must hold an integer string; a null or non-numeric value makes long.Parse
            // throw. Here true means accept.
            _vm.AceptarRechazarCuenta(long.Parse(id), true);
        }

        private void BtnRechazar_OnClicked(object sender, EventArgs e)
        {
            var elem = sender as GradientButtonSec;
            var id = elem?.ClassId;
            // Same call as accept, with false meaning reject; this handler expects the sender to
            // be a GradientButtonSec.
            _vm.AceptarRechazarCuenta(long.Parse(id), false);
        }

        private void BtnDesasociar_OnClicked(object sender, EventArgs e)
        {
            var elem = sender as GradientButton;
            var id = elem?.ClassId;
            _vm.DesasociarCuenta(long.Parse(id));
        }

        private void ListViewCuentas_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private async void SwitchEstado_OnToggled(object sender, ToggledEventArgs e)
        {
            // The new value is captured before the await, so the post and any revert use the value
            // the user chose.
            var notificacionesTitular = SwitchEstado.IsToggled;
            UserModel user = new UserModel();
            RootObject<int> apiResult = await user.PostAsync(notificacionesTitular);
            if (apiResult.Error)
            {
                await DisplayAlert("Error", apiResult.ErrorDescription, "OK");
                // The handler is detached while reverting, so the programmatic toggle does not
                // re-enter it and post the old value again.
                SwitchEstado.Toggled -= SwitchEstado_OnToggled;
                SwitchEstado.IsToggled = !notificacionesTitular;
                SwitchEstado.Toggled += SwitchEstado_OnToggled;
            }
            else
            {
                // Only a successful post updates the setting, so the constructor restores the last
                // value the server accepted.
                Settings.NotificacionesTitular = notificacionesTitular;
            }
        }
    }
}
