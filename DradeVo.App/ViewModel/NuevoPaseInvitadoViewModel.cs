/*
 * View model for a form that creates a guest pass: it holds the PaseInvitado being edited, flags
 * that show or hide parts of the form, and the list of areas to choose from. The constructor reads
 * Settings and localized strings to decide which date and name fields appear, then starts
 * BuscarAreas, which fills Areas on the main thread. GuardarPaseCommand runs Guardar, which checks
 * the names and dates, may fetch the count of remaining passes and ask the user to confirm, joins
 * the name parts into NombreInvitado and posts the pass. On success it sends a
 * GuardadoPaseInvitado message and sets Close, and IsLoading is raised while the remote calls run.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class NuevoPaseInvitadoViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// The pass under edit; the form binds to its fields, and Guardar rewrites its
        /// NombreInvitado before posting.
        /// </summary>
        PaseInvitado _pase;
        bool _close;
        bool _showZonaDestino;
        bool _showPasLimitado;
        ObservableCollection<Areas> _areas;
        Areas _selectedArea;
        bool _fechaFinVisible;
        string _fechaInicioText;
        /// <summary>
        /// Limits for the end-date picker; the constructor sets only the maximum.
        /// </summary>
        DateTime _maxFechaFinal;
        DateTime _minFechaFinal;
        string _titulo;
        string _paseLimit;
        /// <summary>
        /// These two backing fields are set from one setting in the constructor, so exactly one of
        /// the two name layouts is visible.
        /// </summary>
        bool isVisibleNombreCompleto;
        bool isVisibleNombreSimple;

        /// <summary>
        /// Every setter in this class raises PropertyChanged with a literal name, so renaming a
        /// property means changing its string as well, or bindings stop updating.
        /// </summary>
        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }
        public PaseInvitado Pase
        {
            get
            {
                return _pase;
            }
            set
            {
                _pase = value;
                RaisePropertyChanged("Pase");
            }
        }
        public bool ShowZonaDestino
        {
            get
            {
                return _showZonaDestino;
            }
            set
            {
                _showZonaDestino = value;
                RaisePropertyChanged("ShowZonaDestino");
            }
        }
        public bool ShowPasLimitado
        {
            get { return _showPasLimitado; }
            set
            {
                _showPasLimitado = value;
                RaisePropertyChanged("ShowPasLimitado");
            }
        }
        public ObservableCollection<Areas> Areas
        {
            get { return _areas; }
            set
            {
                _areas = value;
                RaisePropertyChanged("Areas");
            }
        }
        public Areas SelectedArea
        {
            get { return _selectedArea; }
            set
            {
                _selectedArea = value;
                RaisePropertyChanged("SelectedArea");
            }
        }
        public bool FechaFinVisible
        {
            get { return _fechaFinVisible; }
            set
            {
                _fechaFinVisible = value;
                RaisePropertyChanged("FechaFinVisible");
            }
        }
        public string FechaInicioText
        {
            get { return _fechaInicioText; }
            set
            {
                _fechaInicioText = value;
                RaisePropertyChanged("FechaInicioText");
            }
        }

        public DateTime MaxFechaFinal
        {
            get { return _maxFechaFinal; }
            set
            {
                _maxFechaFinal = value;
                RaisePropertyChanged("MaxFechaFinal");
            }
        }

        public DateTime MinFechaFinal
        {
            get { return _minFechaFinal; }
            set
            {
                _minFechaFinal = value;
                RaisePropertyChanged("MinFechaFinal");
            }
        }

        public string Titulo
        {
            get { return _titulo; }
            set
            {
                _titulo = value;
                RaisePropertyChanged("Titulo");
            }
        }

        public string PaseLimit
        {
            get { return _paseLimit; }
            set
            {
                _paseLimit = value;
                RaisePropertyChanged("PaseLimit");
            }
        }
        public bool IsVisibleNombreCompleto
        {
            get { return isVisibleNombreCompleto; }
            set
            {
                isVisibleNombreCompleto = value;
                RaisePropertyChanged("IsVisibleNombreCompleto");
            }
        }

        public bool IsVisibleNombreSimple
        {
            get { return isVisibleNombreSimple; }
            set
            {
                isVisibleNombreSimple = value;
                RaisePropertyChanged("IsVisibleNombreSimple");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; the constructor sets it once, and
        /// Guardar copies it into the pass and uses it to choose the limit and success-title paths.
        /// </summary>
        public int IdTipoPaseInvitado { get; set; }

        //Constructor
        public NuevoPaseInvitadoViewModel(int idTipoPaseInvitado, string etiqueta)
        {
            // Strings come from the AppResources resource set in the assembly that holds
            // TranslateExtension, read in the culture that CrossMultilingual reports, so they
            // follow the app's language choice rather than the device's.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            EtiquetasModel etiquetasModel = new EtiquetasModel();

            Pase = new PaseInvitado();
            // Both dates start at today at midnight, so a pass left unchanged covers one day; the
            // maximum end date uses Now and so keeps the current time of day.
            Pase.Fecha = DateTime.Today;
            Pase.FechaFin = DateTime.Today;
            MaxFechaFinal = DateTime.Now.AddDays(10);
            IsLoading = false;


            // Label fetched by GetEtiqueta(6), replaced with an empty string when it is null so
            // the bound text is never null.
            PaseLimit = etiquetasModel.GetEtiqueta(6) ?? "";

            // In the same-day mode only one date is shown and labeled "Fecha"; in any other mode
            // the end date is shown and the first date is labeled as the start.
            if (Settings.IdModalidadDuracionPasesInvitado == (int)Enumerators.ModalidadDuracionPasesInvitado.MismoDia)
            {
                FechaFinVisible = false;
                FechaInicioText = resmgr.GetString("Fecha", ci);
            }
            else
            {
                FechaFinVisible = true;
                FechaInicioText = resmgr.GetString("FechaInicio", ci);
            }

            Titulo = resmgr.GetString("Nuevo", ci) + " " + etiqueta;
            IdTipoPaseInvitado = idTipoPaseInvitado;

            // For pass type 149 the destination-zone selector is hidden, which also skips the area
            // check in Guardar.
            if (IdTipoPaseInvitado == 149)
            {
                ShowZonaDestino = false;
            }

            // Not awaited, so the constructor returns while the areas are still loading.
            BuscarAreas();

            IsVisibleNombreCompleto = Settings.NombreCompletoPasesInvitados;
            IsVisibleNombreSimple = !Settings.NombreCompletoPasesInvitados;
        }

        public async Task BuscarAreas()
        {
            // A new empty collection replaces the old one before the request, so the picker is
            // empty during loading and stays empty if the request fails.
            Areas = new ObservableCollection<Areas>();
            IsLoading = true;
            EstacionamientosModel model = new EstacionamientosModel();
            var result = await model.GetListAsync();
            // The results are added on the main thread because each Add on an ObservableCollection
            // raises a change event that bound controls handle.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    foreach (var area in result.Result)
                    {
                        Areas.Add(area);
                    }
                }
                // Raised after the loop to refresh bindings on the collection as a whole;
                // IsLoading is cleared on both the error path and the success path.
                RaisePropertyChanged("Areas");
                IsLoading = false;
            });
        }

        public async Task Guardar()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Checks run in a fixed order (name, surnames, dates) and stop at the first failure;
            // none of them has set IsLoading yet, so there is nothing to reset.
            if (string.IsNullOrWhiteSpace(Pase.NombreInvitado))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseElNombreDelInvitado", ci), "OK");
                return;
            }

            // The pattern accepts only ASCII letters, whitespace, the listed accented vowels and
            // Ñ/ñ, so "José Luis" passes and "O'Neil" or "Ana2" fail; empty input was already
            // stopped by the check above.
            if (!Regex.IsMatch(Pase.NombreInvitado, @"^([a-zA-Z\sÁÉÍÓÚáéíóúÑñ]+)$"))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "El campo Nombre solo permite letras.", "OK");
                return;
            }

            // With full names both surnames are required and checked; otherwise only the first
            // surname field is required, with its own prompt.
            if (Settings.NombreCompletoPasesInvitados)
            {
                if (string.IsNullOrWhiteSpace(Pase.ApellidoPInvitado))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseElApellidopDelInvitado", ci), "OK");
                    return;
                }
                if (!Regex.IsMatch(Pase.ApellidoPInvitado, @"^([a-zA-Z\sÁÉÍÓÚáéíóúÑñ]+)$"))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "El campo Apellido Paterno solo permite letras.", "OK");
                    return;
                }

                if (string.IsNullOrWhiteSpace(Pase.ApellidoMInvitado))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseElApellidomDelInvitado", ci), "OK");
                    return;
                }

                if (!Regex.IsMatch(Pase.ApellidoMInvitado, @"^([a-zA-Z\sÁÉÍÓÚáéíóúÑñ]+)$"))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "El campo Apellido Materno solo permite letras.", "OK");
                    return;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(Pase.ApellidoPInvitado))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseElApellidoDelInvitado", ci), "OK");
                    return;
                }
                if (!Regex.IsMatch(Pase.ApellidoPInvitado, @"^([a-zA-Z\sÁÉÍÓÚáéíóúÑñ]+)$"))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "El campo Apellido Paterno solo permite letras.", "OK");
                    return;
                }
            }

            // This check applies only when the end date is shown; in the same-day mode the end
            // date is not on screen.
            if (FechaFinVisible && Pase.FechaFin < Pase.Fecha)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "La Fecha Fin no puede ser menor a la Fecha Inicio", "OK");
                return;
            }

            // From here on, every early return clears IsLoading first so the busy indicator does
            // not stay on.
            IsLoading = true;

            PaseInvitadoModel model = new PaseInvitadoModel();
            int? idArea = null;

            //Validamos que tenga estacionamiento y que la zona se esté mostrando en este perfil
            if (Pase.NecesitaEstacionamiento && ShowZonaDestino)
            {
                // The area is required only when parking is requested and the zone selector is
                // visible; in all other cases IdAreaDestino is sent as null.
                if (SelectedArea == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SeleccioneAreaDestino", ci), "Ok");
                    IsLoading = false;
                    return;
                }
                idArea = SelectedArea.IdArea;
            }

            //Agregamos el area y el tipopasoiinvitado al objeto
            Pase.IdAreaDestino = idArea;
            Pase.IdTipoPaseInvitadoo = IdTipoPaseInvitado;

            

            //Si el perfil tiene limite de pases y es un tipo de pase descontable consultamos el limite y si es necesario creamos uno nuevo.
            if (Settings.HasLimitePasesInvitados && IdTipoPaseInvitado == 148)
            {
                // The titular record gives Restantes (passes left) and idModalidad, which set the
                // confirmation text below; if the request fails, saving stops.
                TitularesModel titularesModel = new TitularesModel();
                var restantesResult = await titularesModel.GetAsync();

                if (restantesResult.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", restantesResult.ErrorDescription, "Ok");
                    IsLoading = false;
                    return;
                }

                //Creamos el titulo y el mensaje
                string titulo = "";
                string mensaje = "";

                //si numero restantes es igual a cero mandamos el sigueinte mensaje
                if (restantesResult.Result.Restantes != 0)
                {
                    // Unlike the earlier date check, this one runs even when the end date is
                    // hidden.
                    if (Pase.FechaFin < Pase.Fecha)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Fecha Fin no puede ser menor a la Fecha Inicio", "OK");
                        IsLoading = false;
                        return;
                    }

                    // idModalidad 138 selects the annual title, and any other value selects the
                    // monthly one.
                    if (restantesResult.Result.idModalidad == 138)
                    {
                        titulo = resmgr.GetString("PaseAnual", ci);
                    }
                    else
                    {
                        titulo = resmgr.GetString("PaseMensual", ci);
                    }

                    int nroPasesDescontar = 0;

                    // With date ranges on, the charge is the number of days counted inclusively: a
                    // start and an end two days later give 2 + 1 = 3 passes; with ranges off, one
                    // pass is charged.
                    if (Settings.PaseInvitadosFechas)
                    {
                        nroPasesDescontar = (Pase.FechaFin.Subtract(Pase.Fecha)).Days + 1;
                        if (Pase.FechaFin == Pase.Fecha && nroPasesDescontar == 0)
                        {
                            nroPasesDescontar = 1;
                        }
                    }
                    else
                    {
                        nroPasesDescontar = 1;
                    }

                    // For example, 5 remaining minus 3 charged leaves 2 and the flow goes on; 2
                    // remaining minus 3 gives -1 and the pass is refused.
                    int newRestantes = restantesResult.Result.Restantes - nroPasesDescontar;

                    if (newRestantes < 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "No cuenta con pases suficientes.", "OK");
                        IsLoading = false;
                        return;
                    }
                    // The message shows the current count, asks for confirmation, then gives the
                    // number charged and the count that will be left.
                    mensaje = $"{resmgr.GetString("ActualemteCuentasCon", ci)} {restantesResult.Result.Restantes} {resmgr.GetString("PasesDisponibles", ci)}.{Environment.NewLine}" + Environment.NewLine
                        + resmgr.GetString("DeseasContinuarYGenerarPase", ci) + "." + Environment.NewLine
                        + $"Se te descontaran {nroPasesDescontar} pases. {resmgr.GetString("AlFinalizarContarasCon", ci)} {newRestantes} {resmgr.GetString("PasesDisponibles", ci)}.";
                }
                else
                {

                    // With no passes left nothing is charged here; the message says a new pass
                    // will have a cost and still lets the user go on.
                    titulo = resmgr.GetString("Confirmación", ci);
                    mensaje = resmgr.GetString("NoCuentasPasesDisponibles", ci) + Environment.NewLine +
                        resmgr.GetString("DeseasGenerarNuevoPase", ci) + "." + Environment.NewLine +
                        resmgr.GetString("EstoGeneraraCosto", ci) + Environment.NewLine +
                        resmgr.GetString("ParaMasInformacion", ci);
                }

                // Both branches end in a Yes/No prompt, and answering No cancels without posting.
                var answer = await Application.Current.MainPage.DisplayAlert(titulo, mensaje, resmgr.GetString("Si", ci), resmgr.GetString("No", ci));
                if (!answer)
                {
                    IsLoading = false;
                    return;
                }

            }

            // The entered first name is saved so it can be put back if the post fails; otherwise a
            // retry would add the surnames again onto a name that already contains them.
            string nombreOriginal = Pase.NombreInvitado;
            if (Settings.NombreCompletoPasesInvitados)
            {
                // Each part is trimmed, because the name pattern lets leading and trailing spaces
                // through, and the parts are joined with single spaces.
                Pase.NombreInvitado = $"{Pase.NombreInvitado.Trim()} {Pase.ApellidoPInvitado.Trim()} {Pase.ApellidoMInvitado.Trim()}";
            }
            else
            {
                Pase.NombreInvitado = $"{Pase.NombreInvitado.Trim()} {Pase.ApellidoPInvitado.Trim()}";
            }

            var result = await model.PostAsync(Pase);

            if (result.Error)
            {
                Pase.NombreInvitado = nombreOriginal;
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
            }
            else
            {
                // When pass limits apply, the success title depends on whether the type is 148;
                // otherwise the alert has an empty title.
                if (Settings.HasLimitePasesInvitados)
                {
                    string tituloSucess = string.Empty;
                    if (IdTipoPaseInvitado == 148)
                    {
                        tituloSucess = resmgr.GetString("PaseDescontable", ci);
                    }
                    else
                    {
                        tituloSucess = resmgr.GetString("Pase No Descontable", ci);
                    }
                    await Application.Current.MainPage.DisplayAlert(tituloSucess, resmgr.GetString("TuPaseSeHaGeneradoExitosamentePuedesConsultarListaPases", ci), "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", resmgr.GetString("TuPaseSeHaGeneradoExitosamentePuedesConsultarListaPases", ci), "OK");
                }

                // Subscribers to "GuardadoPaseInvitado" are notified with true, and Close is
                // raised so a bound view can close the form.
                MessagingCenter.Send(this, "GuardadoPaseInvitado", true);
                Close = true;
            }

            // Reached after both success and failure of the post, clearing the busy state set
            // earlier.
            IsLoading = false;


        }

        /// <summary>
        /// Each read returns a new RelayCommand whose async action awaits Guardar; there is no
        /// CanExecute, so repeat taps are not blocked here.
        /// </summary>
        public RelayCommand GuardarPaseCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    
                    await Guardar();

                });
            }
        }


    }
}
