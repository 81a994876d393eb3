/*
 * Loads one access record by id through TipoServicioModel and exposes it for binding as Evento,
 * with two flags that choose between showing the provider type or a free-text other-service field.
 * The constructor starts Buscar without awaiting it, so Evento is an empty instance until the
 * response is applied on the main thread.
 */
using DradeVo.App.Entities;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
   public class AccesoViewModel : VellaroViewModelBase
    {
       private Entities.vAccesosLista _evento;

       public Entities.vAccesosLista Evento { get => _evento; set { _evento = value; RaisePropertyChanged("Evento"); } }

        private bool isVisibleOtro;

        public bool IsVisibleOtroServicio
        {
            get { return isVisibleOtro; }
            set { isVisibleOtro = value; RaisePropertyChanged("IsVisibleOtroServicio"); }
        }
        private bool isVisibleProveedor;

        public bool IsVisibleProveedor
        {
            get { return isVisibleProveedor; }
            set { isVisibleProveedor = value; RaisePropertyChanged("IsVisibleProveedor"); }
        }

        public AccesoViewModel(int idEvento)
        {
            Evento = new Entities.vAccesosLista();
             // Set through the field, so no change notification is raised for this initial value.
             isVisibleProveedor =true;
             IsVisibleOtroServicio = false;
            Buscar(idEvento);
        }
    public async Task Buscar(int idEvento)
        {
            IsLoading = true;
            TipoServicioModel model = new ViewModel.TipoServicioModel();
            var response = await model.GetAsyncIdAcceso(idEvento);
            // The alert and property changes run on the UI thread, and IsLoading is cleared there
            // on both the error and success paths.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                }
                else
                {
                    Evento = response.Result;
                    // Without a provider type id, the free-text OtroTipoProveedor is copied into
                    // TipoProveedor and the visibility flags swap to the other-service field.
                    if (!response.Result.IdTipoProveedor.HasValue)
                    {
                        response.Result.TipoProveedor= response.Result.OtroTipoProveedor;
                        Evento.TipoProveedor = response.Result.OtroTipoProveedor;

                        IsVisibleProveedor = false;
                        IsVisibleOtroServicio = true;
                    }
                }
                IsLoading = false;
            });

        }
    }

}
