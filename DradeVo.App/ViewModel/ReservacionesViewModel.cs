/*
 * Loads the event list from ReservacionesModel into Eventos and flags the empty state. Nothing
 * loads at construction. Buscar runs when called directly or through BuscarCommand, and the list
 * is filled on the main thread after the request returns.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class ReservacionesViewModel : VellaroViewModelBase
    {
        ObservableCollection<Evento> _eventos;
        bool _sinReservaciones;

        public ObservableCollection<Evento> Eventos
        {
            get { return _eventos; }
            set
            {
                _eventos = value;
                RaisePropertyChanged("Eventos");
            }
        }

        public bool SinReservaciones
        {
            get { return _sinReservaciones; }
            set
            {
                _sinReservaciones = value;
                RaisePropertyChanged("SinReservaciones");
            }
        }

        public ReservacionesViewModel()
        {
            // Starts true so the empty state shows until a load returns events.
            SinReservaciones = true;
        }

        public async Task Buscar()
        {
            // There is no check of IsLoading here, so a call made during a running load starts
            // another request.
            IsLoading = true;

            var model = new ReservacionesModel();
            var result = await model.GetListAsync();

            // Replaced after the request and before the main-thread step. On error the list stays
            // empty and SinReservaciones keeps its previous value.
            Eventos = new ObservableCollection<Evento>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    SinReservaciones = !result.Result.Any();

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
                    // Clears the displayed list immediately, before the request starts.
                    Eventos = new ObservableCollection<Evento>();
                    await Buscar();
                });
            }
        }
    }
}
