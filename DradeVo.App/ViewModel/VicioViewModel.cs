/*
 * Shows one warranty claim and sends the user's two kinds of answer. The constructor seeds
 * Incidente with the given id and loads the full record unless the id is 0. ContestarPropuesta and
 * ContestarAdministracion both post against Incidente.IdIncidente and show a localized
 * confirmation on success. They then reload through Buscar, so the view shows the state stored on
 * the server.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using Plugin.Multilingual;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>
    /// One warranty claim (vicio oculto): its details, the answer to the proposed repair
    /// appointment and the replies to the administration.
    /// </summary>
    public class VicioViewModel : VellaroViewModelBase
    {
        /// <summary>idEstatusCita sent when the proposed appointment is accepted or rejected.</summary>
        public const int EstatusCitaAceptada = 2;
        public const int EstatusCitaRechazada = 3;

        private IncidenteVicioOculto _incidente;

        public IncidenteVicioOculto Incidente
        {
            get { return _incidente; }
            set
            {
                _incidente = value;
                RaisePropertyChanged(nameof(Incidente));
            }
        }

        public VicioViewModel(long idIncidente)
        {
            // Seeding the id first keeps Incidente non-null, so the answer methods can read
            // IdIncidente before or without a load.
            Incidente = new IncidenteVicioOculto { IdIncidente = idIncidente };
            if (idIncidente != 0)
            {
                // Buscar is not awaited, so the constructor returns while the load is still
                // running.
                Buscar(idIncidente);
            }
        }

        public async Task Buscar(long idIncidente)
        {
            IsLoading = true;
            var model = new ViciosOcultosModel();
            var result = await model.GetAsync(idIncidente);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On an error or a null result the previous Incidente is kept, and IsLoading is
                // cleared in every case.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else if (result.Result != null)
                {
                    Incidente = result.Result;
                }
                IsLoading = false;
            });
        }

        public async void AceptarPropuesta()
        {
            // Being async void, this returns to its caller at the first await, and its completion
            // cannot be awaited.
            await ContestarPropuesta(EstatusCitaAceptada);
        }

        public async void RechazarPropuesta()
        {
            await ContestarPropuesta(EstatusCitaRechazada);
        }

        private async Task ContestarPropuesta(int idEstatusCita)
        {
            // AppResources is read from the assembly that holds TranslateExtension, using the
            // culture CrossMultilingual reports, so the confirmation follows the app language.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new ViciosOcultosModel();
            // Example: rejecting posts IdIncidente with 3, and accepting posts it with 2.
            var result = await model.PostAsync(Incidente.IdIncidente, idEstatusCita);
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                // On failure no reload happens, and Incidente keeps its current values.
                return;
            }
            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("TuRespuestaSeGuardoCorrectamente", ci), "OK");
            await Buscar(Incidente.IdIncidente);
        }

        public async void ContestarAdministracion(string mensaje)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new ViciosOcultosModel();
            // Follows the same flow as ContestarPropuesta, but the PostAsync overload taking a
            // string sends the message text instead of a status.
            var result = await model.PostAsync(Incidente.IdIncidente, mensaje);
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                return;
            }
            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("TuRespuestaSeGuardoCorrectamente", ci), "OK");
            await Buscar(Incidente.IdIncidente);
        }
    }
}
