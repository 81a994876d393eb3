/*
 * Builds the list of bookable time slots for one area on a given day. Buscar maps the weekday to a
 * day code and fetches the area's opening windows for that day, followed by the day's events. On
 * the main thread it then walks each window in 30-minute steps. Each step yields a slot
 * tiempoMinReserva minutes long, flagged as taken if it overlaps any event. The constructor loads
 * today's slots.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class HorarioAreaViewModel : VellaroViewModelBase
    {
        private ObservableCollection<HorarioAreas> _horarios;
        private int IdArea;
        /// <summary>
        /// Slot length in minutes. Slot starts still advance by 30 minutes, so longer slots overlap
        /// one another.
        /// </summary>
        private int _tiempoMinReserva;

        public ObservableCollection<HorarioAreas> Horarios
        {
            get { return _horarios; }
            set
            {
                _horarios = value;
                RaisePropertyChanged("Horarios");
            }
        }

        public HorarioAreaViewModel(int idArea, int tiempoMinReserva)
        {
            Horarios = new ObservableCollection<HorarioAreas>();
            IdArea = idArea;
            _tiempoMinReserva = tiempoMinReserva;

            Buscar(DateTime.Today);
        }

        /// <summary>
        /// The last requested day; Buscar also reads its parameter fecha, which holds the same
        /// value.
        /// </summary>
        public DateTime Fecha;
        public async Task Buscar(DateTime fecha)
        {
            Fecha = fecha;
            IsLoading = true;
            Horarios = new ObservableCollection<HorarioAreas>();

            var diaSemana = 0;

            // Maps DayOfWeek to the day code passed to AreasModel.GetListAsync, Monday 5 through
            // Sunday 11.
            switch (Fecha.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    diaSemana = 5;
                    break;
                case DayOfWeek.Tuesday:
                    diaSemana = 6;
                    break;
                case DayOfWeek.Wednesday:
                    diaSemana = 7;
                    break;
                case DayOfWeek.Thursday:
                    diaSemana = 8;
                    break;
                case DayOfWeek.Friday:
                    diaSemana = 9;
                    break;
                case DayOfWeek.Saturday:
                    diaSemana = 10;
                    break;
                case DayOfWeek.Sunday:
                    diaSemana = 11;
                    break;
            }

            AreasModel modelAreasHorario = new AreasModel();
            EventosModel modelEvento = new EventosModel();
            // The two requests run one after the other, and Horarios is cleared again once both
            // have returned.
            var horarioResult = await modelAreasHorario.GetListAsync(diaSemana, IdArea, Fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            var eventosResult = await modelEvento.GetListAsync(Fecha, IdArea);
            Horarios = new ObservableCollection<HorarioAreas>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                // If either request failed, the alert prefers the schedule error and no slots are
                // built.
                if (horarioResult.Error || eventosResult.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", horarioResult.Error ? horarioResult.ErrorDescription : eventosResult.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var horario in horarioResult.Result)
                    {
                        var timeBegin = horario.HoraInicio;

                        #region Este codigo busca intersección de fechas cuando se pasa de un día a otro
                        // A window that ends before it starts crosses midnight, so a day is added
                        // to its end. For example, 22:00 to 02:00 becomes 22:00 to 1.02:00, and
                        // the loop continues past 24:00.
                        if (horario.HoraFin < horario.HoraInicio)
                        {
                            horario.HoraFin = horario.HoraFin.Add(TimeSpan.FromDays(1));
                        }
                        #endregion

                        // A slot is created only if it fits entirely inside the window. Example:
                        // window 08:00 to 10:00 with 60 minutes gives slots at 08:00, 08:30 and
                        // 09:00; 09:30 would end at 10:30, so the loop stops.
                        while (timeBegin < horario.HoraFin && timeBegin.Add(TimeSpan.FromMinutes(_tiempoMinReserva)) <= horario.HoraFin)
                        {
                            var disponible = true;
                            var ocupado = false;
                            foreach (var evento in eventosResult.Result)
                            {
                                // Event times become offsets from the day's midnight so they can
                                // be compared with slot TimeSpans. An event on the next day gives
                                // an offset above 24 hours, which matches slots past midnight.
                                var inicioEvento = evento.FechaInicio - fecha.Date;
                                var finEvento = evento.FechaFin - fecha.Date;
                                // A slot is taken when its start falls in [event start, event
                                // end), or when the event starts or ends strictly inside the slot.
                                // Example: slot 09:00 to 10:00 against an event from 09:30 to
                                // 11:00 matches the second test. Disponible and Ocupado always end
                                // up as opposites.
                                if (timeBegin >= inicioEvento && timeBegin < finEvento)
                                {
                                    disponible = false;
                                    ocupado = true;
                                }
                                else if (inicioEvento > timeBegin && inicioEvento < timeBegin.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))
                                {
                                    disponible = false;
                                    ocupado = true;
                                }
                                else if (finEvento > timeBegin && finEvento < timeBegin.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))
                                {
                                    disponible = false;
                                    ocupado = true;
                                }
                            }
                            // The text adds the offset to Today and formats it as 'hh:mm tt', so a
                            // slot past midnight shows only its clock time. For example, 1.00:30
                            // shows 12:30 with the culture's AM designator.
                            Horarios.Add(new HorarioAreas
                            {
                                Texto = $"{DateTime.Today.Add(timeBegin).ToString("hh:mm tt")} - {DateTime.Today.Add(timeBegin.Add(TimeSpan.FromMinutes(_tiempoMinReserva))).ToString("hh:mm tt")}",
                                HoraInicio = timeBegin,
                                HoraFin = timeBegin.Add(TimeSpan.FromMinutes(_tiempoMinReserva)),
                                Disponible = disponible,
                                Ocupado = ocupado
                            });
                            timeBegin = timeBegin.Add(TimeSpan.FromMinutes(30));
                        }
                    }
                }
                IsLoading = false;
            });
        }
    }
}
