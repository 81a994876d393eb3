/*
 * Loads one announcement by id and lets the user accept or reject a proposal in it. The load
 * starts in the constructor; its result is applied on the main thread, showing an alert on error
 * or replacing Comunicado on success. Answering posts the id and the choice, shows a localized
 * confirmation, then reloads so the shown announcement carries the saved answer. IsLoading from
 * the base class marks each request.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using Plugin.Multilingual;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>One announcement, and the answer to the appointment it may propose.</summary>
    public class ComunicadoViewModel : VellaroViewModelBase
    {
        private Notificaciones _comunicado;
        private readonly long _idNotificacion;

        public Notificaciones Comunicado
        {
            get { return _comunicado; }
            set
            {
                _comunicado = value;
                RaisePropertyChanged(nameof(Comunicado));
            }
        }

        public ComunicadoViewModel(long idNotificacion)
        {
            _idNotificacion = idNotificacion;
            // The returned task is not awaited, so the constructor returns before the data arrives
            // and Comunicado is null until then.
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ComunicadoModel();
            var result = await model.GetAsync(_idNotificacion);
            // Alerts and bound properties are touched on the UI thread; IsLoading is cleared only
            // after an error alert is dismissed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On error the previous Comunicado is kept.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    Comunicado = result.Result;
                }
                IsLoading = false;
            });
        }

        public void AceptarPropuesta()
        {
            Contestar(true);
        }

        public void RechazarPropuesta()
        {
            Contestar(false);
        }

        /// <summary>Sends the answer (POST ComunicadosApi?idNotificacion&amp;aceptado) and reloads the announcement.</summary>
        private async void Contestar(bool aceptado)
        {
            // Texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, in the culture chosen through the Multilingual plugin.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new ModelBase<int>("ComunicadosApi", 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idNotificacion", _idNotificacion },
                { "aceptado", aceptado }
            };
            var result = await model.PostAsync(null, parametros);
            // Cleared before any alert, unlike in Buscar; the reload below sets it again.
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                // No reload on failure, so the announcement keeps the state it had.
                return;
            }

            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("TuRespuestaSeGuardoCorrectamente", ci), "OK");
            // Replaces Comunicado with the server's copy once the request completes.
            await Buscar();
        }
    }
}
