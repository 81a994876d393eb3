/*
 * Loads one area's details, menu list and weekly opening hours for display, and lets the user ask
 * the server to open an account for that area after confirming. The constructor stores the area id
 * and starts Buscar without awaiting it, so the page first binds to empty strings and an empty
 * Areas object and is updated through property change notifications when the model calls return.
 * Buscar fetches the area and its schedule entries, then applies every property update on the main
 * thread. AbrirCuenta shares only IdArea and the IsLoading flag with it.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class AreaViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// Schedule strings start empty rather than null so bound labels show nothing until Buscar
        /// fills them; IdArea is set before Buscar runs because both model requests use it.
        /// </summary>
        public AreaViewModel(int idArea)
        {
            IdArea = idArea;
            Area = new Areas();
            HorarioLunes = "";
            HorarioMartes = "";
            HorarioMiercoles = "";
            HorarioJueves = "";
            HorarioViernes = "";
            HorarioSabado = "";
            HorarioDomingo = "";
            DocumentosArea = new DocumentosArea();
            SinDocumentos = true;
            Buscar();
        }

        private Entities.Areas _areas;
        private string _horarioLunes;
        private string _horarioMartes;
        private string _horarioMiercoles;
        private string _horarioJueves;
        private string _horarioViernes;
        private string _horarioSabado;
        private string _horarioDomingo;
        private bool _hasMenu;
        private List<Menus> _menus;
        private DocumentosArea _DocAreas;
        private bool _SinDocs;

        public Entities.Areas Area { get { return _areas; } set { _areas = value; RaisePropertyChanged("Area"); } }
        public DocumentosArea DocumentosArea { get { return _DocAreas; } set { _DocAreas = value; RaisePropertyChanged("DocumentosArea"); } }
        public bool SinDocumentos { get { return _SinDocs; } set { _SinDocs = value; RaisePropertyChanged("SinDocumentos"); } }

        public string HorarioLunes { get { return _horarioLunes; } set { _horarioLunes = value; RaisePropertyChanged("HorarioLunes"); } }
        public string HorarioMartes { get { return _horarioMartes; } set { _horarioMartes = value; RaisePropertyChanged("HorarioMartes"); } }
        public string HorarioMiercoles { get { return _horarioMiercoles; } set { _horarioMiercoles = value; RaisePropertyChanged("HorarioMiercoles"); } }
        public string HorarioJueves { get { return _horarioJueves; } set { _horarioJueves = value; RaisePropertyChanged("HorarioJueves"); } }
        public string HorarioViernes { get { return _horarioViernes; } set { _horarioViernes = value; RaisePropertyChanged("HorarioViernes"); } }
        public string HorarioSabado { get { return _horarioSabado; } set { _horarioSabado = value; RaisePropertyChanged("HorarioSabado"); } }
        public string HorarioDomingo { get { return _horarioDomingo; } set { _horarioDomingo = value; RaisePropertyChanged("HorarioDomingo"); } }
        public bool HasMenu { get { return _hasMenu; } set { _hasMenu = value; RaisePropertyChanged("HasMenu"); } }
        public List<Menus> Menus { get { return _menus; } set { _menus = value; RaisePropertyChanged("Menus"); } }

        public int IdArea { get; set; }

        /// <summary>
        /// The two requests run one after the other before switching to the main thread; on an area
        /// error the dispatched block returns early, leaving Area, Menus and the schedule strings
        /// with their previous values.
        /// </summary>
        public async Task Buscar()
        {
            // Localized texts come from the AppResources table in the assembly holding
            // TranslateExtension, looked up in the culture chosen through CrossMultilingual.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;

            AreasModel areasModel = new AreasModel();
            var area = await areasModel.GetAsync(IdArea);
            var horarios = await areasModel.GetListAsync(IdArea);

            // Bound properties and dialogs are touched only inside this callback; Buscar's task
            // completes once the callback is queued, not when it finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (DocumentosArea != null)
                {
                    
                    SinDocumentos = true;
                }
                else
                {
                    SinDocumentos = false;
                }
                if (area.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", area.ErrorDescription, "OK");
                    IsLoading = false;
                    return;
                }

                Area = area.Result;

                try
                {
                    // Any exception while parsing the menu JSON falls back to an empty list so the
                    // rest of the area still shows.
                    Menus = JsonConvert.DeserializeObject<List<Menus>>(Area.MenusJson);
                }
                catch (Exception)
                {
                    Menus = new List<Menus>();
                }
                // The menu section appears only when the area flag is set and at least one menu
                // was parsed.
                HasMenu = Area.HasMenu && Menus.Any();

                // On a schedule error the message is shown first, then every day gets the
                // localized not-available text plus a newline, matching the trailing newline each
                // real time range carries.
                if (horarios.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", horarios.ErrorDescription, "OK");
                    HorarioLunes = resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioMartes =  resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioMiercoles =  resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioJueves =  resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioViernes =  resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioSabado =  resmgr.GetString("NoDisponible", ci) + "\n";
                    HorarioDomingo = resmgr.GetString("NoDisponible", ci) + "\n"; 

                }
                else
                {
                    // Cleared before appending so a repeated Buscar does not add ranges after
                    // those from the previous run.
                    HorarioLunes = "";
                    HorarioMartes = "";
                    HorarioMiercoles = "";
                    HorarioJueves = "";
                    HorarioViernes = "";
                    HorarioSabado = "";
                    HorarioDomingo = "";
                    // Several entries for the same day accumulate one range per line in the order
                    // returned; entries with a day code outside the listed ones are ignored.
                    foreach (var horario in horarios.Result)
                    {
                        switch (horario.IdCatalogoDia)
                        {

                            //Dias
                            //5 Lunes
                            //6 Martes
                            //7 Miercoles
                            //8	Jueves
                            //9	Viernes
                            //10 Sabado
                            //11 Domingo


                            case 5:
                                // Each TimeSpan is added to today's midnight only to format it as
                                // a 12-hour clock time in the current culture; for example 09:00
                                // and 14:30 give "09:00 AM - 02:30 PM" plus a newline, with the
                                // AM/PM designator taken from the culture.
                                HorarioLunes += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 6:
                                HorarioMartes += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 7:
                                HorarioMiercoles += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 8:
                                HorarioJueves += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 9:
                                HorarioViernes += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 10:
                                HorarioSabado += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                            case 11:
                                HorarioDomingo += DateTime.Today.Add(horario.HoraInicio).ToString("hh:mm tt") + " - " + DateTime.Today.Add(horario.HoraFin).ToString("hh:mm tt") + "\n";
                                break;
                        }
                    }
                }
                // Reached only when the area request succeeded, after all properties are set; this
                // also re-enables the view through the base class.
                IsLoading = false;
            });
        }

        /// <summary>
        /// IsLoading is set before the confirmation dialog so the page stays disabled while it is
        /// open; declining returns without sending any request.
        /// </summary>
        public async Task AbrirCuenta()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var confirma = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", ci),
                                                                           resmgr.GetString("ConfirmarAbirCuentaSoftRestaurant", ci),
                                                                           resmgr.GetString("Si", ci),
                                                                           resmgr.GetString("No", ci));
            if (!confirma)
            {
                IsLoading = false;
                return;
            }

            SoftRestaurantCuentasModel model = new SoftRestaurantCuentasModel();
            var result = await model.PutAsync(IdArea);
            // A failed PUT shows the server's error text under a localized denial title; success
            // shows a fixed localized message, and in both cases IsLoading is cleared only after
            // the dialog is dismissed.
            if(result.Error)
            {
               await Application.Current.MainPage.DisplayAlert(resmgr.GetString("SolicitudDenegada", ci), result.ErrorDescription, "Ok");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("CuentaEnviadaCorrectamente", ci), "Ok");
            }
            IsLoading = false;
        }

    }
}
