/*
 * Loads the classifications for the zone in Settings.IdZona from ClasificacionesModel on demand,
 * through BuscarCommand or a direct Buscar call; the constructor only creates an empty collection.
 * Results are applied on the main thread, and SinCategorias reports whether the last load failed.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class ClasificacionesViewModel : VellaroViewModelBase
    {
        ObservableCollection<Clasificacion> _clasificaciones;
        bool _sinCategorias;
        public ObservableCollection<Clasificacion> Clasificaciones
        {
            get => _clasificaciones;
            set
            {
                _clasificaciones = value;
                RaisePropertyChanged("Clasificaciones");
            }
        }
        public bool SinCategorias
        {
            get => _sinCategorias;
            set
            {
                _sinCategorias = value;
                RaisePropertyChanged("SinCategorias");
            }
        }

        public ClasificacionesViewModel()
        {
            Clasificaciones = new ObservableCollection<Clasificacion>();
        }
        public async Task Buscar()
        {
            if (!IsLoading)
            {
                IsLoading = true;
                // Each run replaces the collection, so repeated searches do not accumulate items
                // from earlier ones.
                Clasificaciones = new ObservableCollection<Clasificacion>();
                var model = new ClasificacionesModel();

                var result = await model.GetListAsync(Settings.IdZona);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        SinCategorias = true;
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        // A successful load sets SinCategorias to false even when the list has
                        // zero items; only an error sets it to true.
                        SinCategorias = false;
                        foreach (var item in result.Result)
                        {
                            Clasificaciones.Add(item);
                        }
                    }
                    // IsLoading is reset inside the callback, so the guard at the top keeps
                    // blocking new searches until the results have been applied.
                    IsLoading = false;
                });
            }
        }
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Buscar is started without awaiting it. The IsLoading guard makes repeated
                    // taps during a load return without a second request.
                    Buscar();
                });
            }
        }
    }
}
