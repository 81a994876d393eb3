/*
 * Shows the questionnaires of one assembly together with the Asamblea object handed in by the
 * caller. Only the id is sent to the server; the Asamblea instance is kept as given for display
 * and never refreshed. Each load swaps in a new collection on the main thread, alerts on error,
 * and updates SinCuestionarios, which is true whether the fetch failed or returned nothing.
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
    /// <summary>An assembly and its questionnaires.</summary>
    public class CuestionariosViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Cuestionario> _cuestionarios;
        private bool _sinCuestionarios;
        private readonly int _idAsamblea;

        /// <summary>
        /// Set once from the constructor argument; it may be null if the caller passes null.
        /// </summary>
        public Asamblea Asamblea { get; }

        public ObservableCollection<Cuestionario> Cuestionarios
        {
            get { return _cuestionarios; }
            set
            {
                _cuestionarios = value;
                RaisePropertyChanged(nameof(Cuestionarios));
            }
        }

        public bool SinCuestionarios
        {
            get { return _sinCuestionarios; }
            set
            {
                _sinCuestionarios = value;
                RaisePropertyChanged(nameof(SinCuestionarios));
            }
        }

        /// <summary>
        /// The id and the object are separate arguments, and nothing here checks that they match.
        /// </summary>
        public CuestionariosViewModel(int idAsamblea, Asamblea asamblea)
        {
            _idAsamblea = idAsamblea;
            Asamblea = asamblea;
            Cuestionarios = new ObservableCollection<Cuestionario>();
            // Not awaited; the constructor returns with an empty list.
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new CuestionariosModel();
            var result = await model.GetAsync(_idAsamblea);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Replaced even on error, so a failed reload shows an empty list.
                Cuestionarios = new ObservableCollection<Cuestionario>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var cuestionario in result.Result)
                    {
                        Cuestionarios.Add(cuestionario);
                    }
                }
                SinCuestionarios = !Cuestionarios.Any();
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Repeats the full load; there is no paging here.
                    await Buscar();
                });
            }
        }
    }
}
