/*
 * Loads one event by id and offers its cancellation. The constructor starts Buscar without
 * awaiting it, so Evento is a blank Evento until the fetch lands on the main thread, and an id of
 * 0 skips the fetch altogether. CancelarEventoCommand deletes through the reservations model using
 * the id of the loaded Evento. On success it sets Close to true, which bound views observe through
 * the property change.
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
    /// <summary>One reservation (event): its details and its cancellation.</summary>
    public class EventoViewModel : VellaroViewModelBase
    {
        private Evento _evento;
        private bool _close;
        /// <summary>
        /// Kept for Buscar; cancellation reads Evento.IdEvento instead, so it acts on whatever
        /// event was last loaded.
        /// </summary>
        private readonly long _idEvento;

        public Evento Evento
        {
            get { return _evento; }
            set
            {
                _evento = value;
                RaisePropertyChanged(nameof(Evento));
            }
        }

        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged(nameof(Close));
            }
        }

        public EventoViewModel(long idEvento)
        {
            _idEvento = idEvento;
            Evento = new Evento();
            if (idEvento != 0)
            {
                Buscar();
            }
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new EventosModel();
            var result = await model.GetAsync(_idEvento);
            // Results are applied on the main thread because they change bound properties and show
            // an alert; a null Result with no error leaves the blank Evento in place.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else if (result.Result != null)
                {
                    Evento = result.Result;
                }
                IsLoading = false;
            });
        }

        public RelayCommand CancelarEventoCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;

                    IsLoading = true;
                    var model = new ReservacionesModel();
                    var result = await model.DeleteAsync(Evento.IdEvento);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Loading ends before the alert, so the indicator is gone while the
                        // message waits for OK.
                        IsLoading = false;
                        if (result.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
                            // Set only after the user dismisses the success alert.
                            Close = true;
                        }
                    });
                });
            }
        }
    }
}
