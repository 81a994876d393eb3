/*
 * Loads the user's reservations from ReservacionesModel into Eventos, once when constructed
 * (without awaiting) and again on each BuscarCommand. Each reload swaps in a fresh collection on
 * the main thread and fills it item by item.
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
    /// <summary>The user's events (reservations), as ReservacionesViewModel.</summary>
    public class EventosViewModel : VellaroViewModelBase
    {
        ObservableCollection<Evento> _eventos;
        bool _sinEventos;

        public ObservableCollection<Evento> Eventos
        {
            get { return _eventos; }
            set
            {
                _eventos = value;
                RaisePropertyChanged("Eventos");
            }
        }

        public bool SinEventos
        {
            get { return _sinEventos; }
            set
            {
                _sinEventos = value;
                RaisePropertyChanged("SinEventos");
            }
        }

        public EventosViewModel()
        {
            // Starts as true so an empty-state view shows before the first load completes.
            SinEventos = true;
            Eventos = new ObservableCollection<Evento>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;

            var model = new ReservacionesModel();
            var result = await model.GetListAsync();

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Replaced even on error, so a failed reload leaves the list empty while
                // SinEventos keeps its earlier value.
                Eventos = new ObservableCollection<Evento>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // Computed from the result before copying; for example, 3 results give false
                    // and 0 give true.
                    SinEventos = !result.Result.Any();

                    foreach (var ev in result.Result)
                    {
                        Eventos.Add(ev);
                    }
                }
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Awaited here, unlike the constructor's call, so the command's task ends only
                    // after the fetch, though the list itself fills later in the main-thread
                    // callback.
                    await Buscar();
                });
            }
        }
    }
}
