/*
 * Loads the months that have consumption, once from the constructor and again on each
 * BuscarCommand run. Every load swaps in a fresh collection on the main thread before filling it,
 * so results never pile up across reloads, and an error leaves the list empty with an alert.
 * SinConsumos then tells whether anything arrived.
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
    /// <summary>The months with consumption; a month opens its detail (ConsumosListViewModel).</summary>
    public class ConsumoViewModel : VellaroViewModelBase
    {
        private ObservableCollection<ConsumoMes> _consumosMes;
        private bool _sinConsumos;

        public ObservableCollection<ConsumoMes> ConsumosMes
        {
            get { return _consumosMes; }
            set
            {
                _consumosMes = value;
                RaisePropertyChanged(nameof(ConsumosMes));
            }
        }

        public bool SinConsumos
        {
            get { return _sinConsumos; }
            set
            {
                _sinConsumos = value;
                RaisePropertyChanged(nameof(SinConsumos));
            }
        }

        public ConsumoViewModel()
        {
            ConsumosMes = new ObservableCollection<ConsumoMes>();
            // Not awaited; the constructor returns with an empty collection.
            Buscar();
        }

        /// <summary>
        /// Unlike the paged lists, the whole set of months comes back in a single call.
        /// </summary>
        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ConsumosModel();
            var result = await model.Get();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Replaced even on error, so a failed reload empties the shown list.
                ConsumosMes = new ObservableCollection<ConsumoMes>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var mes in result.Result)
                    {
                        ConsumosMes.Add(mes);
                    }
                }
                // True both when the server returns no months and when the request fails.
                SinConsumos = !ConsumosMes.Any();
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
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
