/*
 * Loads one notification by id for display. The constructor installs an empty Notificacion so
 * bindings have an object at once, then starts Buscar without waiting for it. Buscar fetches
 * through NotificacionesModel and swaps in the result on the main thread.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class NotificacionViewModel : VellaroViewModelBase
    {
        private Notificacion _notificacion;
        public Notificacion Notificacion { get { return _notificacion; } set { _notificacion = value; RaisePropertyChanged(nameof(Notificacion)); } }

        public NotificacionViewModel(long idNotificacion)
        {
            Notificacion = new Notificacion();
            Buscar(idNotificacion);
        }
        public async Task Buscar(long idNotificacion)
        {
            IsLoading = true;
            var recursos = new Models.NotificacionesModel();
            var respuesta = await recursos.GetAsync(idNotificacion);

            // Results are applied on the UI thread. IsLoading clears only after any error alert is
            // dismissed, and on error the empty placeholder stays in place.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (respuesta.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", respuesta.ErrorDescription, "OK");
                }
                else
                {
                    Notificacion = respuesta.Result;
                }
                IsLoading = false;
            });
        }
    }
}
