/*
 * Loads one service record by id for a detail view and exposes it through the bindable Servicio
 * property; when the lookup reports an error, it shows an alert instead.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DradeVo.App.Entities;

using DradeVo.App.ViewModel;
namespace DradeVo.App.ViewModel
{
    public class ServicioViewModel : VellaroViewModelBase
    {
        private Servicios _servicio;

        public Servicios Servicio
        {
            get { return _servicio; }
            set
            {
                _servicio = value;
                RaisePropertyChanged("Servicio");
            }
        }

        public ServicioViewModel(long idServicio)
        {
            // An empty record is set first so bindings have an object while the lookup runs.
            // Buscar is started but not awaited, so the constructor returns before the data
            // arrives.
            Servicio = new Servicios();
            Buscar(idServicio);
        }

        public async Task Buscar(long idServicio)
        {
            IsLoading = true;

            //Efectuar la busqueda
            var serModel = new Models.ServiciosModel();
            var result = await serModel.GetAsync(idServicio);

            // Results are handled on the main thread because they update bound properties and may
            // show an alert; IsLoading is cleared in both branches.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    Servicio = result.Result;

                    RaisePropertyChanged("Servicio");

                    
                } //else result.Error

                IsLoading = false;
            });
        }


    }
}
