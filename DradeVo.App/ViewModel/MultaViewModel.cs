/*
 * Loads one notification by id through ComunicadoModel and exposes it as Multa. The constructor
 * stores the id, sets an empty placeholder and starts Buscar without awaiting it. Bindings see the
 * empty object first and the loaded one after the main-thread callback replaces it.
 */
namespace DradeVo.App.ViewModel
{
    using System;
    using System.Threading.Tasks;
    using DradeVo.App.Models;
    using DradeVo.App.Entities;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;
    using Xamarin.Forms;

    public class MultaViewModel : VellaroViewModelBase
    {
        #region Atributos

        private Notificaciones _multa;
        private long _idNotificacion;

        #endregion

        #region Propiedades

        public Notificaciones Multa
        {
            set
            {
                _multa = value;
                RaisePropertyChanged(nameof(Multa));
            }
            get { return _multa; }
        }

        #endregion

        #region Constructores

        public MultaViewModel(long idNotificacion)
        {
            _idNotificacion = idNotificacion;
            Multa = new Notificaciones();
            Buscar();
        }
        #endregion

        #region Métodos

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ComunicadoModel();
            var result = await model.GetAsync(_idNotificacion);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On error, Multa keeps its previous value, which is the empty placeholder on the
                // first load. IsLoading is cleared in both branches.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    Multa = result.Result;
                }
                IsLoading = false;
            });
        }

        #endregion
    }
}
