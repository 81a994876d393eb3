/*
 * Lists the user's warranty claims, loading them when constructed and again on BuscarCommand. Each
 * load replaces Incidentes with a new collection on the main thread and sets SinVicios from it, so
 * a failed request shows as an empty list after its alert.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The user's warranty claims (vicios ocultos).</summary>
    public class ViciosViewModel : VellaroViewModelBase
    {
        private ObservableCollection<IncidenteVicioOculto> _incidentes;
        private bool _sinVicios;

        public ObservableCollection<IncidenteVicioOculto> Incidentes
        {
            get { return _incidentes; }
            set
            {
                _incidentes = value;
                RaisePropertyChanged(nameof(Incidentes));
            }
        }

        public bool SinVicios
        {
            get { return _sinVicios; }
            set
            {
                _sinVicios = value;
                RaisePropertyChanged(nameof(SinVicios));
            }
        }

        public ViciosViewModel()
        {
            // Starts empty so the view binds to a non-null list until the first load completes.
            Incidentes = new ObservableCollection<IncidenteVicioOculto>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ViciosOcultosModel();
            var result = await model.GetListAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Rebuilding rather than clearing means bindings receive a new instance through
                // RaisePropertyChanged.
                Incidentes = new ObservableCollection<IncidenteVicioOculto>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var incidente in result.Result)
                    {
                        Incidentes.Add(incidente);
                    }
                }
                // Example: an error leaves zero items, so SinVicios is true, while two claims give
                // false.
                SinVicios = !Incidentes.Any();
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                // Each read of BuscarCommand creates a new command that awaits Buscar.
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
