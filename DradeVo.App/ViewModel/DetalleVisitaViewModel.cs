/*
 * Fetches the detail of one visit by id, starting from the constructor, and exposes it as
 * Busqueda. An empty DetalleVisita is set first so bindings have an object to read before the
 * result arrives; a successful non-null result replaces it on the main thread, while an error or a
 * null result keeps the current one.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The detail of one visit (entry, exit, vehicle and its photos).</summary>
    public class DetalleVisitaViewModel : VellaroViewModelBase
    {
        private DetalleVisita _busqueda;
        private readonly long _idVisita;

        public DetalleVisita Busqueda
        {
            get { return _busqueda; }
            set
            {
                _busqueda = value;
                RaisePropertyChanged(nameof(Busqueda));
            }
        }

        public DetalleVisitaViewModel(long idVisita)
        {
            _idVisita = idVisita;
            Busqueda = new DetalleVisita();
            // Not awaited; the constructor returns while the request is still running.
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new VisitaModel();
            var result = await model.GetDetalle(_idVisita);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else if (result.Result != null)
                {
                    Busqueda = result.Result;
                }
                // On error this runs only after the alert is dismissed.
                IsLoading = false;
            });
        }
    }
}
