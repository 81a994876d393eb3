/*
 * Backs a screen that loads and saves one record's weekly working schedule: a flag per day and a
 * start and end time per day. The constructor either leaves a blank RegistrosUser for a new entry
 * or starts Buscar to fetch an existing one through PersonalHorarioModel. The seven Work*
 * properties hold the day flags apart from Persona, so they are copied into Persona only when
 * Guardar runs. Guardar clears the hours of days not worked and checks each remaining day's end
 * against its start, then posts. Results of both network calls are shown on the main thread, and
 * IsLoading brackets each call.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class AddHorarioViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// Key of the record being edited, taken from the constructor; it stays 0 for a new entry
        /// and is copied into Persona by Buscar so a later save carries it.
        /// </summary>
        long IdRegistro;
        /// <summary>
        /// True for a new entry; after a load it mirrors Persona.IsEditable.
        /// </summary>
        bool _isEnabled;

        /// <summary>
        /// Backing fields for the Work* day flags, Monday to Sunday; they are the editable copy,
        /// and Persona's Trabajo* values are overwritten from them on save.
        /// </summary>
        bool _lunes;
        bool _martes;
        bool _miercoles;
        bool _jueves;
        bool _viernes;
        bool _sabado;
        bool _domingo;

        RegistrosUser _persona;

        INavigation Navigation;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// With an id, Buscar is started without being awaited and the constructor returns at once,
        /// so IsEnabled stays false until the load callback sets it from the record; without an id,
        /// editing is enabled straight away on an empty RegistrosUser.
        /// </summary>
        public AddHorarioViewModel(INavigation navigation, long? idRegistro = null)
        {
            Navigation = navigation;
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;


            // Assigned before any load so that Persona is never null; Buscar falls back to this
            // instance when the service returns no record.
            Persona = new RegistrosUser();

            if (idRegistro != null)
            {
                this.IdRegistro = idRegistro.Value;
                // Not awaited: the returned task is dropped, so the view model is built before the
                // data arrives and the load's alerts appear later.
                Buscar();
                return;
            }


            IsEnabled = true;

        }

        /// <summary>
        /// Fetches the record for IdRegistro and fills Persona and the day flags. The method
        /// finishes once the UI callback is queued, so IsLoading is cleared later, inside that
        /// callback, not when the returned task completes.
        /// </summary>
        public async Task Buscar()
        {
            this.IsLoading = true;

            PersonalHorarioModel Model = new PersonalHorarioModel();

            var result
                = await Model.GetAsync(this.IdRegistro);

            // The continuation after GetAsync may not be on the UI thread, so every property
            // change and alert is queued to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error == true)
                {
                    await Application.Current.MainPage.DisplayAlert("Error",
                                                             result.ErrorDescription, "OK");
                }
                else
                {
                    // A successful call with a null Result keeps the existing empty Persona, which
                    // still gets the id and the editable flag below.
                    Persona = result.Result ?? Persona;
                    Persona.IdRegistro = this.IdRegistro;
                    IsEnabled = Persona.IsEditable;
                    if (result.Result != null)
                    {
                        // Trabajo* values are nullable; null becomes false, so a day with no
                        // stored flag shows as not worked.
                        WorkLunes = result.Result.TrabajoLunes ?? false;
                        WorkMartes = result.Result.TrabajoMartes ?? false;
                        WorkMiercoles = result.Result.TrabajoMiercoles ?? false;
                        WorkJueves = result.Result.TrabajoJueves ?? false;
                        WorkViernes = result.Result.TrabajoViernes ?? false;
                        WorkSabado = result.Result.TrabajoSabado ?? false;
                        WorkDomingo = result.Result.TrabajoDomingo ?? false;

                        // Any day not flagged as worked (false or null) gets a default 08:00 to
                        // 12:00 range, so its pickers show a usable time if the user switches the
                        // day on. These defaults are not saved unless that day is enabled, because
                        // Guardar nulls them again.
                        if (result.Result.TrabajoLunes != true)
                        {
                            Persona.HoraInicioLunes = new TimeSpan(08, 00, 00);
                            Persona.HoraFinLunes = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoMartes != true)
                        {
                            Persona.HoraInicioMartes = new TimeSpan(08, 00, 00);
                            Persona.HoraFinMartes = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoMiercoles != true)
                        {
                            Persona.HoraInicioMiercoles = new TimeSpan(08, 00, 00);
                            Persona.HoraFinMiercoles = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoJueves != true)
                        {
                            Persona.HoraInicioJueves = new TimeSpan(08, 00, 00);
                            Persona.HoraFinJueves = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoViernes != true)
                        {
                            Persona.HoraInicioViernes = new TimeSpan(08, 00, 00);
                            Persona.HoraFinViernes = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoSabado != true)
                        {
                            Persona.HoraInicioSabado = new TimeSpan(08, 00, 00);
                            Persona.HoraFinSabado = new TimeSpan(12, 00, 00);
                        }
                        if (result.Result.TrabajoDomingo != true)
                        {
                            Persona.HoraInicioDomingo = new TimeSpan(08, 00, 00);
                            Persona.HoraFinDomingo = new TimeSpan(12, 00, 00);
                        }

                    }
                    // Raised again after the hours are changed in place on the same Persona
                    // object, so views bound to Persona re-read the sub-properties set after the
                    // setter's own notification.
                    RaisePropertyChanged("Persona");
                }
                // Runs on both the error and success paths, so the loading state ends either way
                // once the callback runs.
                this.IsLoading = false;
            });
        }

        /// <summary>
        /// Validates and saves the schedule. The order is fixed: flags are copied first, hours of
        /// days off are cleared next, then the remaining days are checked Monday to Sunday. Only
        /// after every check passes is PostAsync called.
        /// </summary>
        public async Task Guardar()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;


            this.IsLoading = true;

            PersonalHorarioModel Model = new PersonalHorarioModel();

            // The Work* properties are the source of truth at save time, so any Trabajo* value
            // already on Persona is replaced.
            Persona.TrabajoLunes = this.WorkLunes;
            Persona.TrabajoMartes = WorkMartes;
            Persona.TrabajoMiercoles = WorkMiercoles;
            Persona.TrabajoJueves = WorkJueves;
            Persona.TrabajoViernes = WorkViernes;
            Persona.TrabajoSabado = WorkSabado;
            Persona.TrabajoDomingo = WorkDomingo;

            // A day that is not worked is sent with no start or end time, whatever the pickers
            // showed, and the check below then skips that day.
            if (WorkLunes == false)
            {
                Persona.HoraInicioLunes = null;
                Persona.HoraFinLunes = null;
            }
            if (WorkMartes == false)
            {
                Persona.HoraInicioMartes = null;
                Persona.HoraFinMartes = null;
            }
            if (WorkMiercoles == false)
            {
                Persona.HoraInicioMiercoles = null;
                Persona.HoraFinMiercoles = null;
            }
            if (WorkJueves == false)
            {
                Persona.HoraInicioJueves = null;
                Persona.HoraFinJueves = null;
            }
            if (WorkViernes == false)
            {
                Persona.HoraInicioViernes = null;
                Persona.HoraFinViernes = null;
            }
            if (WorkSabado == false)
            {
                Persona.HoraInicioSabado = null;
                Persona.HoraFinSabado = null;
            }
            if (WorkDomingo == false)
            {
                Persona.HoraInicioDomingo = null;
                Persona.HoraFinDomingo = null;
            }


            // Each day is checked only when both times are set; a day with just one of them passes
            // through unchecked. The check compares whole hours on today's date: an end whose
            // Hours is 0 or less (midnight) counts as 23:59:59, so a 22:00 to 00:00 shift is
            // valid. Minutes are ignored, so 08:30 to 08:45 is rejected because both reduce to
            // 08:00.
            if (Persona.HoraInicioLunes != null)
            {
                if (Persona.HoraFinLunes != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinLunes.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinLunes.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioLunes.Value.Hours);

                    // The first failing day shows its message, clears IsLoading and ends the save,
                    // so later days are not checked and nothing is posted.
                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Lunes", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        // On success a midnight end is stored as 23:59:59, so the saved end time
                        // is later than the start in a plain time comparison. Example: end 00:00
                        // becomes 23:59:59, while end 17:30 is kept as entered.
                        Persona.HoraFinLunes = Persona.HoraFinLunes.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinLunes;
                    }
                }
            }
            // Same check as Monday for Tuesday; the variable names are reused from the Monday
            // block, but the values come from the Tuesday times.
            if (Persona.HoraInicioMartes != null)
            {
                if (Persona.HoraFinMartes != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinMartes.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinMartes.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioMartes.Value.Hours);

                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Martes", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinMartes = Persona.HoraFinMartes.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinMartes;
                    }
                }
            }
            // Same hour-only check for Wednesday, with midnight counted as end of day.
            if (Persona.HoraInicioMiercoles != null)
            {
                if (Persona.HoraFinMiercoles != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinMiercoles.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinMiercoles.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioMiercoles.Value.Hours);

                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Miercoles", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinMiercoles = Persona.HoraFinMiercoles.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinMiercoles;
                    }
                }
            }
            // Same hour-only check for Thursday, with midnight counted as end of day.
            if (Persona.HoraInicioJueves != null)
            {
                if (Persona.HoraFinJueves != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinJueves.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinJueves.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioJueves.Value.Hours);

                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Jueves", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinJueves = Persona.HoraFinJueves.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinJueves;
                    }
                }
            }
            // Same hour-only check for Friday, with midnight counted as end of day.
            if (Persona.HoraInicioViernes != null)
            {
                if (Persona.HoraFinViernes != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinViernes.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinViernes.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioViernes.Value.Hours);

                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Viernes", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinViernes = Persona.HoraFinViernes.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinViernes;
                    }
                }
            }
            // Same hour-only check for Saturday, with midnight counted as end of day.
            if (Persona.HoraInicioSabado != null)
            {
                if (Persona.HoraFinSabado != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinSabado.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinSabado.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioSabado.Value.Hours);
                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Sabado", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinSabado = Persona.HoraFinSabado.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinSabado;
                    }
                }
            }
            // Same hour-only check for Sunday, the last day checked before posting.
            if (Persona.HoraInicioDomingo != null)
            {
                if (Persona.HoraFinDomingo != null)
                {
                    DateTime targetLunesHoraFin;
                    if (Persona.HoraFinDomingo.Value.Hours <= 0)
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                    }
                    else
                    {
                        targetLunesHoraFin = DateTime.Now.Date.AddHours(Persona.HoraFinDomingo.Value.Hours);
                    }

                    var targetLunesHoraInicio = DateTime.Now.Date.AddHours(Persona.HoraInicioDomingo.Value.Hours);

                    if (targetLunesHoraFin <= targetLunesHoraInicio)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Hora Final no puede ser menor o igual a la Hora de Inicio del dia Domingo", "OK");
                        this.IsLoading = false;
                        return;
                    }
                    else
                    {
                        Persona.HoraFinDomingo = Persona.HoraFinDomingo.Value.Hours <= 0 ? new TimeSpan(23, 59, 59) : Persona.HoraFinDomingo;
                    }
                }
            }



            // Reached only when every day with both times passed the check; Persona now holds the
            // copied flags, the cleared hours and the normalized end times.
            var result
                = await Model.PostAsync(Persona);

            // The result is shown on the main thread; the success alert uses the "Correcto" and
            // "ElPersonalSeRegistroDeManeraExitosa" resources looked up for the current culture.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error == true)
                {
                    await Application.Current.MainPage.DisplayAlert("Error",
                                                             result.ErrorDescription, "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci),
                                                             resmgr.GetString("ElPersonalSeRegistroDeManeraExitosa", ci), "OK");
                }
                // Loading ends only here after a post, whatever its outcome, and this line runs
                // after Guardar's task has already completed.
                this.IsLoading = false;
            });
        }




        /// <summary>
        /// A new command instance is built on each read of the property. The async lambda runs as a
        /// fire-and-forget delegate, so the command returns before Guardar finishes, and any
        /// exception thrown by Guardar does not reach the command's caller.
        /// </summary>
        public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

                    await Guardar();
                }, false);
            }
        }

        /// <summary>
        /// The setter always raises a change notification, even when the same object is assigned
        /// again.
        /// </summary>
        public RegistrosUser Persona
        {
            get
            {
                return _persona;
            }
            set
            {
                this._persona = value;
                RaisePropertyChanged("Persona");
            }
        }

        /// <summary>
        /// Each day flag raises a notification under its own property name; the string must match
        /// the property name exactly, or bindings to it will not refresh.
        /// </summary>
        public bool WorkLunes
        {
            get
            {
                return _lunes;
            }
            set
            {
                this._lunes = value;
                RaisePropertyChanged("WorkLunes");
            }
        }
        public bool WorkMartes
        {
            get
            {
                return _martes;
            }
            set
            {
                this._martes = value;
                RaisePropertyChanged("WorkMartes");
            }
        }
        public bool WorkMiercoles
        {
            get
            {
                return _miercoles;
            }
            set
            {
                this._miercoles = value;
                RaisePropertyChanged("WorkMiercoles");
            }
        }
        public bool WorkJueves
        {
            get
            {
                return _jueves;
            }
            set
            {
                this._jueves = value;
                RaisePropertyChanged("WorkJueves");
            }
        }
        public bool WorkViernes
        {
            get
            {
                return _viernes;
            }
            set
            {
                this._viernes = value;
                RaisePropertyChanged("WorkViernes");
            }
        }
        public bool WorkSabado
        {
            get
            {
                return _sabado;
            }
            set
            {
                this._sabado = value;
                RaisePropertyChanged("WorkSabado");
            }
        }
        /// <summary>
        /// Sunday's flag, the last of the seven days copied into Persona.TrabajoDomingo by Guardar.
        /// </summary>
        public bool WorkDomingo
        {
            get
            {
                return _domingo;
            }
            set
            {
                this._domingo = value;
                RaisePropertyChanged("WorkDomingo");
            }
        }
    }
}
