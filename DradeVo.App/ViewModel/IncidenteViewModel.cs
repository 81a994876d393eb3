/*
 * Loads one incident by id through IncidentesModel and exposes it for binding, together with an
 * Observacion flag and a chat label; it also submits a rating for the incident. The constructor
 * puts an empty Incidentes in place so bindings have an object, then starts Buscar. Buscar awaits
 * the request and applies the outcome on the main thread, where IsLoading is cleared.
 * GuardarCalificacion checks that a rating was chosen and posts it. On success it calls Buscar to
 * reload the incident, which is also what ends the loading state on that path.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class IncidenteViewModel : VellaroViewModelBase
    {
        #region Declarations

        Incidentes _incidente;
        bool _observacion;
        string _chatText;

        #endregion

        #region Properties

        public bool Observacion
        {
            get { return _observacion; }
            set
            {
                _observacion = value;
                RaisePropertyChanged("Observacion");
            }
        }

        public Incidentes Incidente
        {
            get { return _incidente; }
            set
            {
                _incidente = value;
                RaisePropertyChanged("Incidente");
            }
        }

        public string ChatText
        {
            get {
                return _chatText;
                }
            set
            {
                _chatText = value;
                RaisePropertyChanged("ChatText");
            }
        }
        #endregion

        #region Constructors
        public IncidenteViewModel(long idIncidente) : base()
        {
            Incidente = new Incidentes();
            Buscar(idIncidente);
        }
        #endregion

        #region Methods

        public async Task PlayAudio()
        {


        }
        public async Task Buscar(long idIncidente)
        {
            IsLoading = true;
            IncidentesModel newRestService = new IncidentesModel();
            RootObject<Incidentes> response = await newRestService.GetAsync(idIncidente);
            RootObject<Incidentes> result = response;
            // Property changes and alerts are made on the UI thread, and IsLoading is reset after
            // either branch, so an error response also ends the loading state.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    Incidente = result.Result;
                    Observacion = true;

                    // Observacion stays true only when the incident has non-blank observations;
                    // null, empty or whitespace text turns it off.
                    if (string.IsNullOrWhiteSpace(result.Result.Observaciones))
                    {
                        Observacion = false;
                    }

                    // The label carries the unread count only when it is positive: 3 unread gives
                    // "Chat (3)", while 0 gives "Chat " with a trailing space.
                    ChatText = "Chat " + ((Incidente.SocioMensajesNoLeidos > 0) ? string.Format("({0})", Incidente.SocioMensajesNoLeidos) : string.Empty);
                }
                IsLoading = false;
            });
        }

        public async Task GuardarCalificacion()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            // A null or zero Calificacion counts as no rating chosen, so the localized message is
            // shown and nothing is posted.
            if (Incidente.Calificacion == null || Incidente.Calificacion == 0)
            {
                await App.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeSeleccionarCalificacion", ci), "Ok");
                IsLoading = false;
                return;
            }

            IncidentesModel newRestService = new IncidentesModel();
            // The cast to int relies on the null check above.
            RootObject<int> result = await newRestService.PostAsync(Incidente.IdIncidente, (int)Incidente.Calificacion);
            if (result.Error)
            {
                await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                IsLoading = false;
            }
            else
            {
                Buscar(Incidente.IdIncidente);
            }
        }

        #endregion
    }
}
