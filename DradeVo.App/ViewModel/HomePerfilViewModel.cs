/*
 * Builds the profile menu from the user's roles and permissions, loads the zones tied to the
 * stored user, and can log into another zone. Each menu entry pairs a localized name with a page
 * type and an icon. Zones are listed with the current zone first and marked selected, and the zone
 * switcher shows only when several zones exist. LoginCambioSesion reuses the stored credentials
 * and announces the change through MessagingCenter. The load methods share IsLoading as a guard
 * against overlapping loads.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class HomePerfilViewModel : VellaroViewModelBase
    {
        private ObservableCollection<PantallasPrincipales> _pantallas;
        private ObservableCollection<Zonas> _zonas;
        private bool _showResidenciales;

        public ObservableCollection<PantallasPrincipales> Pantallas
        {
            get { return _pantallas; }
            set
            {
                _pantallas = value;
                RaisePropertyChanged("Pantallas");
            }
        }

        public bool ShowResidenciales
        {
            get { return _showResidenciales; }
            set
            {
                _showResidenciales = value;
                RaisePropertyChanged("ShowResidenciales");
            }
        }

        public ObservableCollection<Zonas> Zonas
        {
            get { return _zonas; }
            set
            {
                _zonas = value;
                RaisePropertyChanged("Zonas");
            }
        }

        /// <summary>
        /// Neither search is awaited. BuscarPantallas has no await, so it runs to completion and
        /// clears IsLoading before BuscarZonas starts, which is why the guard does not skip the
        /// zone search.
        /// </summary>
        public HomePerfilViewModel()
        {
            Pantallas = new ObservableCollection<PantallasPrincipales>();
            BuscarPantallas();
            BuscarZonas();
        }

        /// <summary>
        /// Rebuilds the menu from scratch on each call, and returns at once while another load
        /// holds IsLoading.
        /// </summary>
        public async Task BuscarPantallas()
        {
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            Pantallas = new ObservableCollection<PantallasPrincipales>();

            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            PermisosModel modelPermisos = new PermisosModel();

            // Settings.Roles is a comma-separated list. Holders of role "8" get a short menu:
            // password change if permitted, the account-deletion entry for one specific account,
            // and logout.
            if (Settings.Roles.Split(new char[] { ',' }).Contains("8"))
            {
                if (modelPermisos.TienePermiso(23))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CAMBIARCONTRASEÑAMa", ci), PageType = typeof(ChangePasswordPage), Icon = Icon.FAKey });
                }
                if (Settings.User == "cuenta.prueba@demo.example"){
                    Pantallas.Add(new PantallasPrincipales() { Name = $"ELIMINAR CUENTA", PageType = typeof(DradeVo.App.Views.EliminarCuentaPage), Icon = Icon.FATimesCircle});
                }
                Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CERRARSESIÓNMa", ci), PageType = typeof(CerrarSesionPage), Icon = Icon.FALock });
            }
            else
            {
                // Other users get each entry whose permission id TienePermiso accepts, in a fixed
                // order. The associated-accounts entry also requires IdTipo 2 and IsTitular.
                if (modelPermisos.TienePermiso(34))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CONSUMOS", ci), PageType = typeof(ConsumoPage), Icon = Icon.FAMoney });
                }
                if (modelPermisos.TienePermiso(20))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("NOTIFICACIONESMa", ci), PageType = typeof(NotificacionesPage), Icon = Icon.FABell });
                }
                if (modelPermisos.TienePermiso(21))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("DATOSPERSONALESMa", ci), PageType = typeof(PerfilPage), Icon = Icon.FAInfoCircle });
                }
                if (Settings.IdTipo == 2 && Settings.IsTitular && modelPermisos.TienePermiso(22))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CUENTASASOCIADASMa", ci), PageType = typeof(CuentasAsociadasListPage), Icon = Icon.FAUserPlus });
                }
                if (modelPermisos.TienePermiso(23))
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CAMBIARCONTRASEÑAMa", ci), PageType = typeof(ChangePasswordPage), Icon = Icon.FAKey });
                }
                if (Settings.User == "cuenta.prueba@demo.example")
                {
                    Pantallas.Add(new PantallasPrincipales() { Name = $"ELIMINAR CUENTA", PageType = typeof(DradeVo.App.Views.EliminarCuentaPage), Icon = Icon.FATimesCircle });
                }
                // Logout is added unconditionally and last in both branches, so the menu is never
                // empty.
                Pantallas.Add(new PantallasPrincipales() { Name = resmgr.GetString("CERRARSESIÓNMa", ci), PageType = typeof(CerrarSesionPage), Icon = Icon.FALock });
            }

            IsLoading = false;
        }

        /// <summary>
        /// Loads the zones linked to the stored user e-mail. Zonas is replaced before the request,
        /// so it stays empty when the request fails.
        /// </summary>
        public async Task BuscarZonas()
        {
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            Zonas = new ObservableCollection<Zonas>();

            ZonasUsuarioModel model = new ZonasUsuarioModel();
            var result = await model.GetListByEmailAsync(Settings.User);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    ShowResidenciales = false;
                }
                else
                {
                    // The zone switcher shows only when the user has more than one zone.
                    if (result.Result.Count() > 1)
                    {
                        ShowResidenciales = true;
                    }
                    else
                    {
                        ShowResidenciales = false;
                    }
                    // OrderBy on a bool puts false before true, so the current zone comes first
                    // and the rest keep their order. For example, zones 4, 7, 9 with current zone
                    // 7 become 7, 4, 9, and only 7 is marked selected.
                    foreach (var item in result.Result.OrderBy(x => x.IdZona != Settings.IdZona))
                    {
                        item.Seleccionado = item.IdZona == Settings.IdZona;
                        Zonas.Add(item);
                    }
                    RaisePropertyChanged("Zonas");
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Authenticates again with the stored user and password against the chosen zone. On
        /// success it clears IsLoading and sends CambioSesion from the App instance to its
        /// subscribers; on failure it shows the error first.
        /// </summary>
        public async Task LoginCambioSesion(int idZona)
        {
            IsLoading = true;
            LoginModel model = new LoginModel();
            var result = await model.AutenticarUsuarioAsync(Settings.User, Settings.Password, idZona);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                    IsLoading = false;
                }
                else
                {
                    IsLoading = false;
                    MessagingCenter.Send((App)Application.Current, "CambioSesion");
                }
            });
        }
    }
}
