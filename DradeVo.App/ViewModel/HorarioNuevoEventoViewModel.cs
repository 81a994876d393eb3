/*
 * Builds the list of bookable time slots for one area on a chosen day, and turns the user's chosen
 * slots into a single time range. Buscar fetches the area settings, the opening ranges for that
 * weekday and the day's events. It cuts each range into slots of the area's minimum booking length
 * and marks each slot free or blocked by summing overlapping events. EstablecerHorarioCommand then
 * checks that the chosen slots are contiguous and within the length limit. It publishes the merged
 * range through MessagingCenter and sets Close. Fecha and Horarios are shared state: Buscar writes
 * them and the command reads them.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class HorarioNuevoEventoViewModel : VellaroViewModelBase
    {
        private readonly int IdArea;
        private readonly int MaxHorasEvento;
        /// <summary>
        /// Day whose slots are shown. Buscar sets it before its first request, and the command
        /// stamps it on the published range and its text.
        /// </summary>
        public DateTime Fecha;
        private bool _close;
        /// <summary>
        /// Seats the caller wants, parsed from the constructor string. Only "Lugares" mode compares
        /// it against the remaining capacity of each slot.
        /// </summary>
        private int Reserva;
        private ObservableCollection<HorarioAreas> _horarios;
        private bool _sinHorarios;
        /// <summary>
        /// Slot length in minutes, taken from the area on each search. Every slot Buscar builds
        /// spans exactly this much.
        /// </summary>
        private int _tiempoMinReserva;

        /// <summary>
        /// The getter builds a new RelayCommand on every read, so nothing carries over between
        /// invocations.
        /// </summary>
        public RelayCommand EstablecerHorarioCommand
        {
            get
            {
                return new RelayCommand(async delegate
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

                    // A slot counts as chosen only when both Disponible and Ocupado are true.
                    // Slots that Buscar blocks have Disponible false, so they never count even
                    // though their Ocupado is true.
                    if (!Horarios.Any(x => x.Disponible && x.Ocupado))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci),
                            resmgr.GetString("DebeSeleccionarUnHorario", ci), "Ok");
                        return;
                    }

                    HorarioAreas firstHorario =
                        Horarios.FirstOrDefault(x => x.Ocupado && x.Disponible);

                    // Walks the chosen slots in list order, and each one after the first must
                    // start exactly where the previous chosen one ended. For example, 09:00-10:00
                    // followed by 10:00-11:00 passes, but 09:00-10:00 followed by 11:00-12:00 is
                    // refused as a skipped hour.
                    HorarioAreas lastHorario = firstHorario;
                    int x1 = 0;
                    foreach (HorarioAreas item in Horarios)
                    {
                        if (item.Ocupado && item.Disponible && item != firstHorario)
                        {
                            if (lastHorario.HoraFin != item.HoraInicio)
                            {
                                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci),
                                    resmgr.GetString("NoPuedeSaltarseHoras", ci), "Ok");
                                return;
                            }

                            lastHorario = item;
                            x1++;
                        }
                    }

                    // Area 43 shows only the start time. Every other area shows a start-to-end
                    // range, both in the slot text and in the published text.
                    FormatoTextoHorario formatoHorario = IdArea != 43 ? FormatoTextoHorario.HoraInicioAHoraFin : FormatoTextoHorario.HoraInicio;

                    if (IdArea == 43)
                    {
                        formatoHorario = FormatoTextoHorario.HoraInicio;
                        // For area 43 the whole selection may span at most 15 minutes. For
                        // example, 10:00 to 10:30 is 30 minutes, so it is refused.
                        if (lastHorario.HoraFin.TotalMinutes - firstHorario.HoraInicio.TotalMinutes > 15)
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci),
                                resmgr.GetString("ErrorHorarioSeleccionadoSuperaHorasMaximasDeEvento", ci), "Ok");
                            return;
                        }
                    }
                    else if (lastHorario.HoraFin.TotalHours - firstHorario.HoraInicio.TotalHours > MaxHorasEvento)
                    {
                        // Reached when the span in hours exceeds MaxHorasEvento. For example,
                        // 09:00 to 12:00 is 3 hours, so with a limit of 2 it is refused, while
                        // exactly 2 hours passes.
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci),
                            resmgr.GetString("ErrorHorarioSeleccionadoSuperaHorasMaximasDeEvento", ci), "Ok");
                        return;
                    }


                    // End times past midnight are kept as spans over one day. For example, a range
                    // ending at 01:00 the next day has HoraFin 25:00, which gives true. An end of
                    // exactly 24:00 gives false.
                    bool nextDay = lastHorario.HoraFin > TimeSpan.FromDays(1);

                    CultureInfo culture = new CultureInfo("es-MX");

                    // Publishes one merged range under the "HorarioNuevoEvento" key with this view
                    // model as sender. It runs from the first chosen slot's start to the last
                    // one's end.
                    MessagingCenter.Send(this, "HorarioNuevoEvento", new HorarioAreas
                    {
                        HoraInicio = firstHorario.HoraInicio,
                        HoraFin = lastHorario.HoraFin,
                        Fecha = Fecha,
                        Texto = GetTextoHorarioEstablecido(firstHorario.HoraInicio, nextDay, lastHorario.HoraFin, formatoHorario)
                    });

                    // Set only after a valid range has been sent, so failed checks leave the view
                    // open.
                    Close = true;
                });
            }
        }

        public bool Close
        {
            get => _close;
            set
            {
                _close = value;
                RaisePropertyChanged(nameof(Close));
            }
        }

        public ObservableCollection<HorarioAreas> Horarios
        {
            get => _horarios;
            set
            {
                _horarios = value;
                RaisePropertyChanged(nameof(Horarios));
            }
        }

        public bool SinHorarios
        {
            get => _sinHorarios;
            set
            {
                _sinHorarios = value;
                RaisePropertyChanged(nameof(SinHorarios));
            }
        }

        /// <summary>
        /// Buscar is not awaited. It runs until its first request and returns, and SinHorarios then
        /// starts as true until the main-thread callback sets it from the fetched ranges.
        /// </summary>
        public HorarioNuevoEventoViewModel(int idArea, int maxHorasEvento, string reser)
        {
            Horarios = new ObservableCollection<HorarioAreas>();
            IdArea = idArea;
            MaxHorasEvento = maxHorasEvento;
            Reserva = Convert.ToInt32(reser);
            Buscar(DateTime.Today);
            SinHorarios = true;
        }

        /// <summary>
        /// Reloads the slots for the given day. It always replaces Horarios with an empty
        /// collection first, then fills that collection on the main thread after three requests
        /// finish.
        /// </summary>
        public async Task Buscar(DateTime fecha)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            int reservaArea = 0;
            int cupoMaximo = 0;
            // Stored before any await, so the command and the overlap checks below use the day
            // being searched.
            Fecha = fecha;
            IsLoading = true;
            Horarios = new ObservableCollection<HorarioAreas>();

            int idDia = 0;
            // Converts the .NET weekday into the Dias value that the schedule request expects.
            switch (Fecha.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    idDia = (int)Dias.Domingo;
                    break;
                case DayOfWeek.Monday:
                    idDia = (int)Dias.Lunes;
                    break;
                case DayOfWeek.Tuesday:
                    idDia = (int)Dias.Martes;
                    break;
                case DayOfWeek.Wednesday:
                    idDia = (int)Dias.Miercoles;
                    break;
                case DayOfWeek.Thursday:
                    idDia = (int)Dias.Jueves;
                    break;
                case DayOfWeek.Friday:
                    idDia = (int)Dias.Viernes;
                    break;
                case DayOfWeek.Saturday:
                    idDia = (int)Dias.Sabado;
                    break;
            }

            AreasModel modelArea = new AreasModel();
            EventosModel modelEvento = new EventosModel();

            // The three requests run one after another. The schedule request sends the date as
            // two-digit day and month and four-digit year, separated by slashes, in the invariant
            // culture whatever the device culture is.
            RootObject<Areas> area = await modelArea.GetAsync(IdArea);
            RootObject<List<AreasHorario>> horario =
                await modelArea.GetListAsync(idDia, IdArea, Fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            RootObject<List<Evento>> eventos = await modelEvento.GetListAsync(Fecha, IdArea);


            // Collection and property updates are marshalled to the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // If either list request failed, the alert shows the schedule error first, or else
                // the event error, and no slots are built.
                if (horario.Error || eventos.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", horario.Error ? horario.ErrorDescription : eventos.ErrorDescription, "OK");
                    SinHorarios = true;
                    IsLoading = false;
                    return;
                }

                FormatoTextoHorario formato = FormatoTextoHorario.HoraInicioAHoraFin;
                if (IdArea == 43)
                {
                    formato = FormatoTextoHorario.HoraInicio;
                }

                _tiempoMinReserva = area.Result.TiempoMinReservacion;

                // Reflects the number of opening ranges, not of slots. A range shorter than one
                // slot still makes this false while adding nothing.
                SinHorarios = horario.Result.Count == 0;
                foreach (AreasHorario item in horario.Result)
                {
                    TimeSpan horainicio = item.HoraInicio;
                    // A range that ends before it starts crosses midnight. For example,
                    // 22:00-02:00 becomes 22:00-26:00, so the loop and the date checks continue
                    // into the next day.
                    if (item.HoraFin < item.HoraInicio)
                        item.HoraFin += TimeSpan.FromDays(1);

                    // Emits slots only while a full slot still fits. For example, a 09:00-11:30
                    // range with 60-minute slots yields 09:00-10:00 and 10:00-11:00, then stops
                    // because 12:00 passes 11:30.
                    while (horainicio < item.HoraFin && horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)) <= item.HoraFin)
                    {
                        // In seat mode, a slot stays bookable while the seats left after
                        // overlapping events can hold Reserva.
                        if (area.Result.ModoReservacion == "Lugares")//Modo Por lugares
                        {
                            reservaArea = 0;
                            bool disponible = true;
                            bool ocupado = false;
                            foreach (Evento evento in eventos.Result)
                            {
                                // An event overlaps the slot when the slot start lies in the
                                // event's span, or when the event starts or ends strictly inside
                                // the slot. For example, with a 10:00-11:00 slot, an event from
                                // 10:30 to 12:00 counts because it starts inside.
                                if ((Fecha.Add(horainicio) >= evento.FechaInicio && Fecha.Add(horainicio) <
                                     evento.FechaFin) ||
                                    (evento.FechaInicio > Fecha.Add(horainicio) &&
                                     evento.FechaInicio < Fecha.Add(horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))) ||
                                    (evento.FechaFin > Fecha.Add(horainicio) &&
                                     evento.FechaFin < Fecha.Add(horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))))
                                {
                                    reservaArea = reservaArea + evento.LugaresReserva;
                                }
                            }

                            // Remaining seats are capacity minus the summed seats of overlapping
                            // events. For example, capacity 10 with events of 4 and 3 leaves 3, so
                            // a Reserva of 4 blocks the slot. The 3 is also shown in the slot's
                            // availability text.
                            cupoMaximo = area.Result.CupoMaximo - reservaArea;
                            if (cupoMaximo <= 0 || Reserva > cupoMaximo)
                            {
                                disponible = false;
                                ocupado = true;
                            }

                            Horarios.Add(new HorarioAreas
                            {
                                Texto = GetTextoHorario(horainicio, horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)), formato),
                                HoraInicio = horainicio,
                                HoraFin = horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)),
                                Disponible = disponible,
                                Ocupado = ocupado,
                                LugaresDisponibles = cupoMaximo + " " + resmgr.GetString("Disponibles", ci)
                            });

                            horainicio = horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva));
                        }
                        else if (area.Result.ModoReservacion == "Evento")
                        {
                            // In whole-event mode, any overlapping booking blocks the slot.
                            reservaArea = 0;
                            bool disponible = true;
                            bool ocupado = false;
                            foreach (Evento evento in eventos.Result)
                            {
                                if ((Fecha.Add(horainicio) >= evento.FechaInicio && Fecha.Add(horainicio) <
                                     evento.FechaFin) ||
                                    (evento.FechaInicio > Fecha.Add(horainicio) &&
                                     evento.FechaInicio < Fecha.Add(horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))) ||
                                    (evento.FechaFin > Fecha.Add(horainicio) &&
                                     evento.FechaFin < Fecha.Add(horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)))))
                                {
                                    reservaArea = reservaArea + evento.LugaresReserva;
                                }
                            }

                            // Capacity is fixed at one, so a slot is blocked once the overlapping
                            // events' LugaresReserva sum to 1 or more.
                            cupoMaximo = 1;
                            if (cupoMaximo <= 0 || reservaArea >= cupoMaximo)
                            {
                                disponible = false;
                                ocupado = true;
                            }

                            Horarios.Add(new HorarioAreas
                            {
                                Texto = GetTextoHorario(horainicio, horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)), formato),
                                HoraInicio = horainicio,
                                HoraFin = horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva)),
                                Disponible = disponible,
                                Ocupado = ocupado,
                                LugaresDisponibles = ocupado ? resmgr.GetString("NoDisponible", ci) : resmgr.GetString("Disponible", ci)
                            });

                            horainicio = horainicio.Add(TimeSpan.FromMinutes(_tiempoMinReserva));
                        }
                        else
                        {
                            // An unrecognised mode leaves only this range's loop, so this range
                            // adds no slots while later ranges are still processed.
                            break;
                        }
                    }
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Hours are formatted through DateTime.Today, so spans past 24 hours wrap onto the clock.
        /// For example, 25:00 prints as 01:00 AM.
        /// </summary>
        private string GetTextoHorario(TimeSpan horaInicio, TimeSpan horaFin, FormatoTextoHorario formato)
        {
            switch (formato)
            {
                case FormatoTextoHorario.HoraInicio:
                    return DateTime.Today.Add(horaInicio).ToString("hh:mm tt") ?? "";
                default:
                    return DateTime.Today.Add(horaInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horaFin).ToString("hh:mm tt");
            }
        }

        /// <summary>
        /// Builds the published text with Fecha in the es-MX long date pattern. When nextDay is
        /// true, the next day's long date is inserted before the end time.
        /// </summary>
        private string GetTextoHorarioEstablecido(TimeSpan horaInicio, bool nextDay, TimeSpan horaFin, FormatoTextoHorario formato)
        {
            CultureInfo culture = new CultureInfo("es-MX");

            switch (formato)
            {
                case FormatoTextoHorario.HoraInicio:
                    return Fecha.ToString(culture.DateTimeFormat.LongDatePattern) + " " +
                           DateTime.Today.Add(horaInicio).ToString("hh:mm tt");
                default:
                    return Fecha.ToString(culture.DateTimeFormat.LongDatePattern) + " " + DateTime.Today.Add(horaInicio).ToString("hh:mm tt")  + " - " +
                       (nextDay ? Fecha.AddDays(1).ToString(culture.DateTimeFormat.LongDatePattern) : "")  + " " + DateTime.Today.Add(horaFin).ToString("hh:mm tt");
            }
        }
    }
}
