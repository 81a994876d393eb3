/*
 * Lets the user pick a start and end date for a new event on a calendar, using a view model built
 * from the constructor arguments. Property-change notifications from the view model drive the
 * calendar: Close pops the page, FechasBloqueadas marks blocked dates, and MaxFechaFin caps the
 * selectable range. Calendar events flow the other way. Month changes ask the view model for that
 * month's reservations. Date clicks update the start and end, then mark the dates that
 * SeleccionaFin returns.
 */
using System;
using System.ComponentModel;
using DradeVo.App.Helpers;
using DradeVo.App.Views.Common;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FechasNuevoEventoPage : ContentPage
    {
        FechasNuevoEventoViewModel vm;
        public FechasNuevoEventoPage(int idArea, TimeSpan horaInicio, TimeSpan horaFin, string etiquetaInicio, string etiquetaFin)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            vm = new FechasNuevoEventoViewModel(idArea, horaInicio, horaFin, etiquetaInicio, etiquetaFin);
            // Only changes raised after this subscription reach the calendar; anything the view
            // model raises inside its own constructor is missed.
            vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = vm;
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(vm.Close))
            {
                Navigation.PopAsync();
            }

            if(e.PropertyName == nameof(vm.FechasBloqueadas))
            {
                foreach (var fecha in vm.FechasBloqueadas)
                {
                    // The day before MaxFechaFin stays clickable. For example, with MaxFechaFin on
                    // the 10th, the 9th is not blocked even if it is listed. This matches the
                    // unblocking done when MaxFechaFin changes.
                    if (vm.MaxFechaFin.HasValue && fecha == vm.MaxFechaFin.Value.AddDays(-1))
                        continue;
                    CalendarControl.SetFechaBloqueada(fecha);
                }
            }

            if (e.PropertyName == nameof(vm.MaxFechaFin))
            {
                if (vm.MaxFechaFin.HasValue)
                {
                    // That day may have been blocked by an earlier FechasBloqueadas notification,
                    // so it is unblocked before the new maximum is applied.
                    CalendarControl.DesbloquearFecha(vm.MaxFechaFin.Value.AddDays(-1));
                }
                CalendarControl.SetMaxFecha(vm.MaxFechaFin);
            }
        }

        private void CalendarControl_OnMonthChanged(object sender, MonthChangedEventArgs e)
        {
            vm.BuscarReservacionesMes(e.Mes, e.Anio);
        }

        private void CalendarControl_OnDateClicked(object sender, DateClickedEventArgs e)
        {
            if (e.Selected)
            {
                // The first selected date only sets the start; nothing is marked here because the
                // calendar already shows the clicked date.
                if (!vm.FechaInicio.HasValue)
                {
                    vm.SeleccionaInicio(e.Date);
                    return;
                }

                // An earlier date while no end exists restarts the selection from that date
                // instead of forming a backwards range.
                if (e.Date < vm.FechaInicio && !vm.FechaFin.HasValue)
                {
                    CalendarControl.ClearFechasSeleccionadas();
                    vm.ResetCalendario();
                    vm.SeleccionaInicio(e.Date);
                    CalendarControl.SetFechaSeleccionada(e.Date);
                    return;
                }

                // With a start but no end, the clicked date becomes the end, and every date
                // returned is marked.
                if (!vm.FechaFin.HasValue)
                {
                    foreach (var date in vm.SeleccionaFin(e.Date))
                    {
                        CalendarControl.SetFechaSeleccionada(date);
                    }
                    return;
                }

                // With a full range, an earlier date moves the start and re-extends to the
                // previous end, which is saved first because SeleccionaInicio runs before it is
                // reused.
                if (e.Date < vm.FechaInicio)
                {
                    var fechaAnterior = vm.FechaFin.Value;
                    vm.SeleccionaInicio(e.Date);
                    foreach (var date in vm.SeleccionaFin(fechaAnterior))
                    {
                        CalendarControl.SetFechaSeleccionada(date);
                    }
                    return;
                }

                // A later date extends the end. A date inside the range falls through unchanged.
                if (e.Date > vm.FechaFin)
                {
                    foreach (var date in vm.SeleccionaFin(e.Date))
                    {
                        CalendarControl.SetFechaSeleccionada(date);
                    }
                }
            }
            else
            {
                //Deseleccionando inicio
                if (e.Date == vm.FechaInicio)
                {
                    // Deselecting the start drops the whole range.
                    vm.FechaInicio = vm.FechaFin = null;
                    CalendarControl.ClearFechasSeleccionadas();
                    vm.ResetCalendario();
                    return;
                }

                //Deseleccionando fin
                if (e.Date == vm.FechaFin)
                {
                    // Deselecting the end pulls it back one day, so a 5th–8th range is reselected
                    // to end on the 7th.
                    foreach (var date in vm.SeleccionaFin((e.Date).AddDays(-1)))
                    {
                        CalendarControl.SetFechaSeleccionada(date);
                    }
                }

                // Deselecting a date inside the range clears all marks and repaints the range
                // ending at that date.
                if (e.Date < vm.FechaFin)
                {
                    CalendarControl.ClearFechasSeleccionadas();
                    
                    foreach (var date in vm.SeleccionaFin(e.Date))
                    {
                        CalendarControl.SetFechaSeleccionada(date);
                    }

                    return;
                }
            }

            return;
        }

        private void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            // This button leaves the page the same way a Close notification does.
            Navigation.PopAsync();
        }
    }
}
