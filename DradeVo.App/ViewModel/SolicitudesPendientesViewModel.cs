/*
 * Loads one pending join request when constructed, lets the user accept or reject it through two
 * commands, and raises Cerrar when the flow ends. Buscar fills Solicitud on the main thread, and
 * Contestar needs that value, so the commands do nothing until a load succeeds. Cerrar becomes
 * true after a load error or after a saved answer, and no code in this class sets it back to
 * false.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>A pending request of a user to join the account: accept or reject it, then close.</summary>
    public class SolicitudesPendientesViewModel : VellaroViewModelBase
    {
        private UserSolicitud _solicitud;
        private bool _cerrar;

        public UserSolicitud Solicitud
        {
            get { return _solicitud; }
            set
            {
                _solicitud = value;
                RaisePropertyChanged(nameof(Solicitud));
            }
        }

        public bool Cerrar
        {
            get { return _cerrar; }
            set
            {
                _cerrar = value;
                RaisePropertyChanged(nameof(Cerrar));
            }
        }

        /// <summary>
        /// Starts Buscar without awaiting it, so the instance is returned while Solicitud is still
        /// null and IsLoading is true.
        /// </summary>
        public SolicitudesPendientesViewModel()
        {
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new SolicitudesPendientesModel();
            var result = await model.GetAsync();
            // Results are applied on the main thread. On error the alert is awaited first, so
            // Cerrar is raised only after the user dismisses it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsLoading = false;
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    Cerrar = true;
                }
                else
                {
                    Solicitud = result.Result;
                }
            });
        }

        public RelayCommand AceptarCommand
        {
            // Each read of this property builds a new RelayCommand; accepting and rejecting differ
            // only in the flag passed to Contestar.
            get { return new RelayCommand(async () => await Contestar(true)); }
        }

        public RelayCommand RechazarCommand
        {
            get { return new RelayCommand(async () => await Contestar(false)); }
        }

        private async Task Contestar(bool aceptar)
        {
            if (Solicitud == null)
            {
                return;
            }

            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new SolicitudesPendientesModel();
            // Accepting posts the requester's IdUser and rejecting deletes by the same id; both
            // results carry Error and ErrorDescription.
            var result = aceptar ? await model.PostAsync(Solicitud.IdUser) : await model.DeleteAsync(Solicitud.IdUser);
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                // On failure Cerrar is left unchanged, so the user can answer again with the same
                // Solicitud.
                return;
            }
            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("LosDatosSeGuardaronConExito", ci), "OK");
            Cerrar = true;
        }
    }
}
