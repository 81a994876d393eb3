/*
 * Drives a two-step date-range picker for reserving an area: the user picks a start day, then an
 * end day, and each day is combined with a fixed start or end time. The constructor stores the
 * area, times and labels, then starts loading the current month's reservations.
 * BuscarReservacionesMes turns those reservations into FechasBloqueadas. SeleccionaInicio uses
 * that list to cap the end date through MaxFechaFin, and SeleccionaFin returns the chosen span.
 * EstablecerFechasTapped checks that both days are set, publishes a FechasEvento through
 * MessagingCenter and raises Close, while the header and footer texts follow each step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Lottie.Forms;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class FechasNuevoEventoViewModel : VellaroViewModelBase
    {
        public bool Close { get; set; }
        private TimeSpan horaInicio;
        private TimeSpan horaFin;
        private string etiquetaInicio;
        private string etiquetaFin;

        /// <summary>
        /// Localized texts come from the app resource file. ci is captured once per instance, so
        /// the header texts keep the culture active at construction, while the footers read
        /// CrossMultilingual.Current on each change.
        /// </summary>
        ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        private int IdArea { get; set; }
        private List<DateTime> selectedDates;

        DateTime? fechaInicio;
        public DateTime? FechaInicio
        {
            get { return fechaInicio; }
            set
            {
                fechaInicio = value;
                RaisePropertyChanged("FechaInicio");

                // The footer joins the chosen day with horaInicio and uses the full 'F' pattern of
                // the current app culture. For example, 10 June with 14:00 shows that day at 14:00
                // after etiquetaInicio. A null date empties the footer.
                if (value.HasValue)
                {
                    var FechaInicioTexto = value.Value.Add(horaInicio);
                    TextFooter1 = $"{etiquetaInicio}: {FechaInicioTexto.ToString("F", CrossMultilingual.Current.CurrentCultureInfo)}";
                }
                else
                {
                    TextFooter1 = string.Empty;
                }
            }
        }

        DateTime? fechaFin;
        public DateTime? FechaFin
        {
            get { return fechaFin; }
            set
            {
                fechaFin = value;
                RaisePropertyChanged("FechaFin");

                // Same as the start footer, but uses horaFin and etiquetaFin.
                if (value.HasValue)
                {
                    var FechaInicioTexto = value.Value.Add(horaFin);
                    TextFooter2 = $"{etiquetaFin}: {FechaInicioTexto.ToString("F", CrossMultilingual.Current.CurrentCultureInfo)}";
                }
                else
                {
                    TextFooter2 = string.Empty;
                }
            }
        }

        /// <summary>
        /// Upper bound for the end date: the day after the first blocked date that follows the
        /// chosen start, or null when no blocked date follows it.
        /// </summary>
        DateTime? maxFechaFin;
        public DateTime? MaxFechaFin
        {
            get { return maxFechaFin; }
            set
            {
                maxFechaFin = value;
                RaisePropertyChanged("MaxFechaFin");
            }
        }

        string textoEncabezado1;
        public string TextoEncabezado1
        {
            get { return textoEncabezado1; }
            set
            {
                textoEncabezado1 = value;
                RaisePropertyChanged("TextoEncabezado1");
            }
        }

        string textoEncabezado2;
        public string TextoEncabezado2
        {
            get { return textoEncabezado2; }
            set
            {
                textoEncabezado2 = value;
                RaisePropertyChanged("TextoEncabezado2");
            }
        }

        string textFooter1;
        public string TextFooter1
        {
            get { return textFooter1; }
            set
            {
                textFooter1 = value;
                RaisePropertyChanged("TextFooter1");
            }
        }

        string textFooter2;
        public string TextFooter2
        {
            get { return textFooter2; }
            set
            {
                textFooter2 = value;
                RaisePropertyChanged("TextFooter2");
            }
        }

        /// <summary>
        /// Days taken by existing reservations in the last loaded month. Each
        /// BuscarReservacionesMes call replaces it with a new list.
        /// </summary>
        public List<DateTime> FechasBloqueadas { get; set; }
        
        public RelayCommand EstablecerFechasCommand { get; set; }
            

        public FechasNuevoEventoViewModel(int idArea, TimeSpan horaInicio, TimeSpan horaFin, string etiquetaEntrada, string etiquetaSalida)
        {
            EstablecerFechasCommand = new RelayCommand(EstablecerFechasTapped);
            IdArea = idArea;
            this.horaInicio = horaInicio;
            this.horaFin = horaFin;
            this.etiquetaInicio = etiquetaEntrada;
            this.etiquetaFin = etiquetaSalida;

            var today = DateTime.Today;

            // Not awaited: the call runs synchronously up to its first await, which comes after
            // FechasBloqueadas is assigned. The list is therefore non-null once the constructor
            // returns, and the rest of the load finishes later.
            BuscarReservacionesMes(today.Month, today.Year);

            // Step-one headers ask for the start date and show horaInicio as 'hh:mm tt' in the
            // thread culture.
            TextoEncabezado1 = $"{resmgr.GetString("PrimeroSeleccioneFechaDe", ci)} {etiquetaInicio}";
            TextoEncabezado2 = $"{resmgr.GetString("HoraDe", ci)} {etiquetaInicio} { DateTime.Today.Add(horaInicio).ToString("hh:mm tt")}";
        }

        private async void EstablecerFechasTapped()
        {
            // Both days must be picked. Only the first missing one is reported, and nothing is
            // sent.
            if (!FechaInicio.HasValue)
            {
                await Application.Current.MainPage.DisplayAlert("", $"{resmgr.GetString("TieneQueSeleccionarFechaDe", ci)} {etiquetaInicio}.", "Ok");
                return;
            }
            else if (!FechaFin.HasValue)
            {
                await Application.Current.MainPage.DisplayAlert("", $"{resmgr.GetString("TieneQueSeleccionarFechaDe", ci)} {etiquetaFin}.", "Ok");
                return;
            }

            // Each picked day is combined with its fixed time. FechasTexto uses 'F' without a
            // culture argument, so it follows the thread culture rather than CrossMultilingual.
            FechasEvento result = new FechasEvento();
            result.FechaInicio = FechaInicio.Value.Add(horaInicio);
            result.FechaFin = FechaFin.Value.Add(horaFin);

            result.FechasTexto = $"{FechaInicio.Value.Add(horaInicio).ToString("F")} - {FechaFin.Value.Add(horaFin).ToString("F")}";
            MessagingCenter.Send(this, "FechasNuevoEvento", result);
            // Close itself is not assigned; the change notification serves as the signal and is
            // raised after the message has been sent.
            RaisePropertyChanged("Close");
        }

        /// <summary>
        /// Loads the area's reservations for a whole month, from day 1 to DaysInMonth (28 to 31),
        /// sending both ends as dd/MM/yyyy in the invariant culture. On error an alert is shown and
        /// the blocked list stays empty.
        /// </summary>
        public async Task BuscarReservacionesMes(int mes, int anio)
        {
            IsLoading = true;
            FechasBloqueadas = new List<DateTime>();

            DateTime firstDayMonth = new DateTime(anio, mes, 1);
            DateTime lastDayMonth = new DateTime(anio, mes, DateTime.DaysInMonth(anio, mes));

            ReservacionesModel modelReservLista = new ReservacionesModel();
            var eventosResult = await modelReservLista.GetListAsync(IdArea, firstDayMonth.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), lastDayMonth.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));

            if (eventosResult.Error)
            {
                await Application.Current.MainPage.DisplayAlert("", eventosResult.ErrorDescription, "Ok");
            }
            else
            {
                foreach (var item in eventosResult.Result)
                {
                    // Each reservation expands to every day from its start to its end inclusive.
                    // For example, 3 to 5 adds 3, 4 and 5, each keeping the start's time of day.
                    for (DateTime f = item.FechaInicio; f <= item.FechaFin; f = f.AddDays(1))
                    {
                        FechasBloqueadas.Add(f);
                    }
                }

                // If a start is already chosen but no bound exists yet, the bound is recomputed
                // from the new blocks; FechasBloqueadas is then not re-announced. Otherwise only
                // the change to the block list is raised.
                if (FechaInicio != null && MaxFechaFin == null)
                {
                    var FechaBloqueo = FechasBloqueadas.Any(x => x > FechaInicio) ? FechasBloqueadas
                    .OrderBy(x => x)
                    .FirstOrDefault(x => x > FechaInicio).AddDays(1) : (DateTime?)null;
                    MaxFechaFin = FechaBloqueo;
                }
                else
                {
                    RaisePropertyChanged("FechasBloqueadas");
                }
            }

            IsLoading = false;
        }

        /// <summary>
        /// First step of the picker. The end is cleared before the start is set, so its footer
        /// empties. Example: a start of 10 June with blocks on 12 and 15 June gives MaxFechaFin 13
        /// June; with no later block, the end date has no bound.
        /// </summary>
        public void SeleccionaInicio(DateTime fecha)
        {
            FechaFin = null;
            FechaInicio = fecha;

            if (FechasBloqueadas.Any(x => x > fecha))
            {
                var fechaBloqueo = FechasBloqueadas
                .OrderBy(x => x)
                .FirstOrDefault(x => x > fecha);

                MaxFechaFin = fechaBloqueo.AddDays(1);
            }
            else
            {
                MaxFechaFin = null;
            }
            // Headers move to the second step, asking for the end date and showing horaFin.
            TextoEncabezado1 = $"{resmgr.GetString("AhoraSeleccioneFechaDe", ci)} {etiquetaFin}";
            TextoEncabezado2 = $"{resmgr.GetString("HoraDe", ci)} {etiquetaFin} { DateTime.Today.Add(horaFin).ToString("hh:mm tt")}";
        }

        /// <summary>
        /// Second step; FechaInicio must already be set, or .Value throws. Returns every day from
        /// start to end inclusive: 10 to 12 gives three dates, and an end before the start gives an
        /// empty list. The local list hides the selectedDates field.
        /// </summary>
        public List<DateTime> SeleccionaFin(DateTime fecha)
        {
            FechaFin = fecha;
            List<DateTime> selectedDates = new List<DateTime>();

            for (DateTime f = FechaInicio.Value; f <= FechaFin.Value; f = f.AddDays(1))
            {
                selectedDates.Add(f);
            }
            return selectedDates;
        }

        /// <summary>
        /// Returns the picker to step one and re-announces FechasBloqueadas so bindings on the
        /// blocked days refresh. The loaded blocks themselves are kept.
        /// </summary>
        public void ResetCalendario()
        {
            FechaInicio = null;
            FechaFin = null;
            MaxFechaFin = null;

            TextoEncabezado1 = $"{resmgr.GetString("PrimeroSeleccioneFechaDe", ci)} {etiquetaInicio}";
            TextoEncabezado2 = $"{resmgr.GetString("HoraDe", ci)} {etiquetaInicio} { DateTime.Today.Add(horaInicio).ToString("hh:mm tt")}";

            RaisePropertyChanged("FechasBloqueadas");
        }
    }
}
