/*
 * Fetches the residential's emergency phone list when constructed and again whenever BuscaCommand
 * runs, rebuilding TelefonosEmergencias on the main thread. SinTelefonos is recomputed from the
 * rebuilt collection after each load, so it is true both when the server returns no numbers and
 * when the request fails.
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
    /// <summary>The residential's emergency phone numbers.</summary>
    public class TelefonosEmergenciaListViewModel : VellaroViewModelBase
    {
        private ObservableCollection<TelefonosEmergencia> _telefonosEmergencias;
        private bool _sinTelefonos;

        public ObservableCollection<TelefonosEmergencia> TelefonosEmergencias
        {
            get { return _telefonosEmergencias; }
            set
            {
                _telefonosEmergencias = value;
                RaisePropertyChanged(nameof(TelefonosEmergencias));
            }
        }

        public bool SinTelefonos
        {
            get { return _sinTelefonos; }
            set
            {
                _sinTelefonos = value;
                RaisePropertyChanged(nameof(SinTelefonos));
            }
        }

        public TelefonosEmergenciaListViewModel()
        {
            // An empty collection is set first so bindings have a non-null source before the
            // asynchronous load finishes.
            TelefonosEmergencias = new ObservableCollection<TelefonosEmergencia>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new TelefonosEmergenciasModel();
            var result = await model.GetListAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A new collection replaces the old one, so a reload never mixes earlier entries
                // with new ones; on error it stays empty.
                TelefonosEmergencias = new ObservableCollection<TelefonosEmergencia>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var telefono in result.Result)
                    {
                        TelefonosEmergencias.Add(telefono);
                    }
                }
                // Example: three numbers give false, while an error or an empty list gives true.
                SinTelefonos = !TelefonosEmergencias.Any();
                IsLoading = false;
            });
        }

        public RelayCommand BuscaCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
