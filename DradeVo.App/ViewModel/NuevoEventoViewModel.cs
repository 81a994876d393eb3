/*
 * Drives the screen for creating an event reservation. The user picks a zone, an area in it, a
 * schedule or date range, an optional resource, photo and participants, and GuardarEventoCommand
 * posts the assembled Evento. The constructor starts BuscarZonas, which loads zones for
 * Settings.IdZona. BuscarAreas needs Zona and BuscarRecursos needs Area and HorarioEvento, so the
 * calls must follow that order. Areas whose IdModoReservacion is 151 use FechasEvento and date
 * labels, and every other area uses HorarioEvento. With a nonzero idZona or idArea, the loaders
 * preselect that entry, or show an error and raise a Close notification when it is not offered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using DradeVo.App.Constants;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Resources;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class NuevoEventoViewModel : VellaroViewModelBase
    {
        private string _maxreservacion;
        private int _reservacionantes;
        private Evento _evento;
        private ObservableCollection<Areas> _areas;
        private ObservableCollection<Zonas> _zonas;
        private Areas _area;
        private Zonas _zona;
        private ImageSource _image;
        private HorarioAreas _horarioEvento;
        public FechasEvento _fechasEvento;
        private bool _close;
        /// <summary>
        /// idArea and idZona hold the constructor arguments: 0 means nothing to preselect, and any
        /// other value must appear in the loaded list or the screen reports an error.
        /// </summary>
        private int idArea;
        private int idZona;
        private bool _hasTolerancia;
        private string _textoTolerancia;
        private bool _hasRecursos;
        private bool _hasRecursosDisponibles;
        private List<Recurso> _recursos;
        private Recurso _selectedRecurso;
        private List<Participantes> _participantes;
        private bool _requiereParticipantes;
        private bool _isVisibleHorario;
        private bool _isVisibleFechas;

        

        private string _textoLabelHorarios;
        private string _textoBotonSeleccionarHorarios;

        /// <summary>
        /// Close is set to true after a successful save; the not-found paths in BuscarZonas and
        /// BuscarAreas only raise its change notification without changing the value.
        /// </summary>
        public bool Close
        {
            get
            {
                return _close;
            }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }
        public Evento Evento
        {
            get
            {
                return _evento;
            }
            set
            {
                _evento = value;
                RaisePropertyChanged("Evento");

            }
        }
        /// <summary>
        /// Kept as text; GuardarEventoCommand converts it to LugaresReserva with Convert.ToInt32,
        /// so null gives 0 and non-numeric text throws FormatException.
        /// </summary>
        public string MaxReservacion
        {
            get
            {
                return _maxreservacion;
            }
            set
            {
                _maxreservacion = value;
                RaisePropertyChanged("MaxReservacion");
            }
        }
        public int ReservacionAntes
        {
            get
            {
                return _reservacionantes;
            }
            set
            {
                _reservacionantes = value;
                RaisePropertyChanged("ReservacionAntes");
            }
        }
        public bool HasTolerancia
        {
            get
            {
                return _hasTolerancia;
            }
            set
            {
                _hasTolerancia = value;
                RaisePropertyChanged("HasTolerancia");
            }
        }
        public string TextoTolerancia
        {
            get
            {
                return _textoTolerancia;
            }
            set
            {
                _textoTolerancia = value;
                RaisePropertyChanged("TextoTolerancia");
            }
        }
        public ObservableCollection<Areas> Areas
        {
            get
            {
                return _areas;
            }
            set
            {
                _areas = value;
                RaisePropertyChanged("Areas");
            }
        }
        public ObservableCollection<Zonas> Zonas
        {
            get
            {
                return _zonas;
            }
            set
            {
                _zonas = value;
                RaisePropertyChanged("Zonas");
            }
        }
        /// <summary>
        /// Setting an area updates the schedule labels. IdModoReservacion 151 switches to the fixed
        /// texts "Fechas:" and "SELECCIONAR FECHAS", and any other mode loads the localized
        /// HorarioP and SELECCIONARHORARIOS strings. A null area leaves the labels as they were.
        /// </summary>
        public Areas Area
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
                if (value != null)
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                    // Lookups use the current CrossMultilingual culture, which App.OnResume sets
                    // to es-MX or en-US.
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    if (value.IdModoReservacion == 151)
                    {
                        TextoLabelHorarios = "Fechas:";
                        TextoBotonSeleccionarHorarios = "SELECCIONAR FECHAS";
                    }
                    else
                    {
                        TextoLabelHorarios = resmgr.GetString("HorarioP", ci);
                        TextoBotonSeleccionarHorarios = resmgr.GetString("SELECCIONARHORARIOS", ci);
                    }
                }
                RaisePropertyChanged("Area");
            }
        }
        public Zonas Zona
        {
            get
            {
                return _zona;
            }
            set
            {
                _zona = value;
                RaisePropertyChanged("Zona");
            }
        }
        public ImageSource Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }
        public HorarioAreas HorarioEvento
        {
            get
            {
                return _horarioEvento;
            }
            set
            {
                _horarioEvento = value;
                RaisePropertyChanged("HorarioEvento");
            }
        }
        /// <summary>
        /// SelectedRecurso restores this schedule when the entry with IdRecurso 0 is chosen. The
        /// other branch of that setter edits HorarioEvento in place, so this must hold the schedule
        /// as it was before a resource extended it.
        /// </summary>
        public HorarioAreas BackupHorario { get; set; }
        public FechasEvento FechasEvento
        {
            get
            {
                return _fechasEvento;
            }
            set
            {
                _fechasEvento = value;
                RaisePropertyChanged("FechasEvento");
            }
        }
        public bool HasRecursos
        {
            get
            {
                return _hasRecursos;
            }
            set
            {
                _hasRecursos = value;
                RaisePropertyChanged("HasRecursos");

            }
        }

        public bool HasRecursosDisponibles
        {
            get
            {
                return _hasRecursosDisponibles;
            }
            set
            {
                _hasRecursosDisponibles = value;
                RaisePropertyChanged("HasRecursosDisponibles");
            }
        }

        public List<Recurso> Recursos
        {
            get
            {
                return _recursos;
            }
            set
            {
                _recursos = value;
                RaisePropertyChanged("Recursos");

            }
        }
        public Recurso SelectedRecurso
        {
            get
            {
                return _selectedRecurso;
            }
            // Selecting a real resource recomputes HoraFin and the display text; selecting
            // IdRecurso 0 puts BackupHorario back. HorarioEvento must already be set, and the new
            // value must not be null, since the setter reads its IdRecurso.
            set
            {
                _selectedRecurso = value;
                RaisePropertyChanged("SelectedRecurso");

                if (_selectedRecurso.IdRecurso != 0)
                {
                    var culture = new CultureInfo("es-MX");
                    HorarioEvento.Fecha = HorarioEvento.Fecha;
                    HorarioEvento.HoraInicio = HorarioEvento.HoraInicio;
                    // Example: HoraInicio 22:00 with TiempoReservaHoras 3 gives HoraFin 1.01:00,
                    // i.e. 25 hours after the start of Fecha.
                    HorarioEvento.HoraFin = HorarioEvento.HoraInicio.Add(TimeSpan.FromHours(Convert.ToDouble(_selectedRecurso.TiempoReservaHoras)));
                    // True only past a full day: the 25-hour case above qualifies, while a HoraFin
                    // of exactly 24:00 does not, so that case shows no second date.
                    var dayIncline = HorarioEvento.HoraFin > TimeSpan.FromDays(1);
                    // The text is the long date, the start time, " - ", the next day's long date
                    // only when dayIncline is true, then the end time, using the es-MX long date
                    // pattern. Times come from adding the TimeSpan to today's midnight and
                    // formatting with "hh:mm tt", so 1.01:00 prints as 01:00 followed by the AM/PM
                    // designator.
                    HorarioEvento.Texto = HorarioEvento.Fecha.ToString(culture.DateTimeFormat.LongDatePattern) + " " + DateTime.Today.Add(HorarioEvento.HoraInicio).ToString("hh:mm tt") + " - " + (!dayIncline ? "" : HorarioEvento.Fecha.AddDays(1).ToString(culture.DateTimeFormat.LongDatePattern) + " ") + DateTime.Today.Add(HorarioEvento.HoraFin).ToString("hh:mm tt");
                }
                else
                {
                    // Assigning the property raises HorarioEvento, so bound views refresh to the
                    // backup schedule.
                    HorarioEvento = BackupHorario;
                }
            }
        }
        public List<Participantes> Participantes
        {
            get
            {
                return _participantes;
            }
            set
            {
                _participantes = value;
                RaisePropertyChanged("Participantes");

            }
        }

        public bool RequiereParticipantes
        {
            get
            {
                return _requiereParticipantes;
            }
            set
            {
                _requiereParticipantes = value;
                RaisePropertyChanged("RequiereParticipantes");

            }
        }
        public bool IsVisibleHorario
        {
            get
            {
                return _isVisibleHorario;
            }
            set
            {
                _isVisibleHorario = value;
                RaisePropertyChanged("IsVisibleHorario");

            }
        }
        public bool IsVisibleFechas
        {
            get
            {
                return _isVisibleFechas;
            }
            set
            {
                _isVisibleFechas = value;
                RaisePropertyChanged("IsVisibleFechas");

            }
        }
        public string TextoLabelHorarios
        {
            get
            {
                return _textoLabelHorarios;
            }
            set
            {
                _textoLabelHorarios = value;
                RaisePropertyChanged("TextoLabelHorarios");
            }
        }
        public string TextoBotonSeleccionarHorarios
        {
            get
            {
                return _textoBotonSeleccionarHorarios;
            }
            set
            {
                _textoBotonSeleccionarHorarios = value;
                RaisePropertyChanged("TextoBotonSeleccionarHorarios");
            }
        }

        /// <summary>
        /// BuscarZonas is started here without awaiting its Task, so the constructor returns while
        /// zones are still loading, and IsLoading reports the progress.
        /// </summary>
        public NuevoEventoViewModel(int idArea, int idZona)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            this.idArea = idArea;
            this.idZona = idZona;
            // The collections and default labels are set before BuscarZonas runs, so the loaders
            // and bindings start from empty lists rather than null.
            HasTolerancia = false;
            Evento = new Evento();
            Areas = new ObservableCollection<Areas>();
            Zonas = new ObservableCollection<Zonas>();
            Participantes = new List<Participantes>();
            TextoLabelHorarios = resmgr.GetString("HorarioP", ci);
            TextoBotonSeleccionarHorarios = resmgr.GetString("SELECCIONARHORARIOS", ci);
            BuscarZonas();
        }
        /// <summary>
        /// Loads zones through ZonasUsuarioModel.GetListAsync(Settings.IdZona, true) and fills
        /// Zonas on the main thread. With a nonzero idZona, the matching zone becomes Zona; if none
        /// matches, an error alert is shown, Close is raised and Zona stays unset.
        /// </summary>
        public async Task BuscarZonas()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            // A new collection replaces the old one before the request, so entries from an earlier
            // call are dropped.
            Zonas = new ObservableCollection<Zonas>();

            ZonasUsuarioModel modelzonas = new ZonasUsuarioModel();
            RootObject<List<Zonas>> result = await modelzonas.GetListAsync(Settings.IdZona, true);

            Device.BeginInvokeOnMainThread(async () =>
            {
                // An error result shows ErrorDescription but still reaches the preselect check,
                // which then fails against the empty list whenever idZona is nonzero.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (Zonas item in result.Result)
                    {
                        Zonas.Add(item);
                    }
                }
                RaisePropertyChanged("Zonas");
                if (idZona != 0)
                {
                    if (!Zonas.Any(x => x.IdZona == idZona))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("PorElMomentoNoPuedesReservarEstaArea", ci), "OK");
                        RaisePropertyChanged("Close");
                        IsLoading = false;
                        return;
                    }
                }
                if (idZona != 0)
                {
                    Zona = Zonas.FirstOrDefault(x => x.IdZona == idZona);
                }
                IsLoading = false;
            });
        }
        /// <summary>
        /// Requires Zona to be set, since it reads Zona.IdZona. It hides the schedule and date
        /// sections and keeps only areas with HabilitadoEventos true. The idArea preselect checks
        /// that filtered list, so an area that exists but is not enabled for events gets the error.
        /// </summary>
        public async Task BuscarAreas()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsVisibleFechas = false;
            IsVisibleHorario = false;
            IsLoading = true;
            Areas = new ObservableCollection<Areas>();

            AreasModel modelCoc = new AreasModel();
            RootObject<List<Areas>> result = await modelCoc.GetListAreasByZonaAsync(Zona.IdZona);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (Areas item in result.Result)
                    {
                        if (item.HabilitadoEventos)
                        {
                            Areas.Add(item);
                        }
                    }
                }
                RaisePropertyChanged("Areas");
                if (idArea != 0)
                {
                    if (!Areas.Any(x => x.IdArea == idArea))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("PorElMomentoNoPuedesReservarEstaArea", ci), "OK");
                        RaisePropertyChanged("Close");
                        IsLoading = false;
                        return;
                    }
                }
                if (idArea != 0)
                {
                    // Assigning through the Area setter also switches the schedule labels to the
                    // area's reservation mode.
                    Area = Areas.FirstOrDefault(x => x.IdArea == idArea);
                }
                IsLoading = false;
            });
        }
        /// <summary>
        /// Picks a gallery photo at CompressionQuality 50, reads it into memory, and stores the
        /// bytes in Evento.FotoByteArray and as the preview Image. A cancelled pick (null file)
        /// returns with nothing changed, and a device that cannot pick photos gets an alert.
        /// </summary>
        public async Task BuscarImagen()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeConcedioPermisosParaAccesarGaleria", ci), "OK");
                return;
            }
            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                CompressionQuality = 50
            });
            if (file == null)
            {
                return;
            }
            using (file)
            using (var memoryStream = new System.IO.MemoryStream())
            {
                int count = 0;
                using (var fileStream = file.GetStream()) fileStream.CopyTo(memoryStream);
                byte[] bytes = memoryStream.ToArray();
                // If the first read returned no bytes, the stream is read again after a one-second
                // pause, up to 10 passes; a file still empty after all passes leaves bytes empty
                // after roughly 10 seconds. Once bytes is non-empty, the remaining passes only
                // increment count.
                while (count < 10)
                {
                    if (bytes.Count() == 0)
                    {
                        using (var fileStream = file.GetStream()) fileStream.CopyTo(memoryStream);
                        bytes = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
                Evento.FotoByteArray = bytes;
                // The factory wraps the same array in a new MemoryStream on each call, so the
                // image can still be loaded after the using blocks dispose the file and the first
                // stream.
                var streamImage = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
                Image = streamImage;
            }
        }
        /// <summary>
        /// Requires Area and HorarioEvento. It calls RecursosModel.GetAsync with Area.IdArea and
        /// the start and end DateTime built from Fecha plus HoraInicio and HoraFin. On an error or
        /// an empty result, HasRecursosDisponibles is false and Recursos stays empty.
        /// </summary>
        public async Task BuscarRecursos()
        {
            IsLoading = true;
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            HasRecursos = true;
            Recursos = new List<Recurso>();

            RecursosModel modelCat = new RecursosModel();
            RootObject<List<Recurso>> result = await modelCat.GetAsync(Area.IdArea, HorarioEvento.Fecha + HorarioEvento.HoraInicio, HorarioEvento.Fecha + HorarioEvento.HoraFin);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                    HasRecursosDisponibles = false;
                    IsLoading = false;
                    return;
                }
                if (!result.Result.Any())
                {
                    HasRecursosDisponibles = false;
                    IsLoading = false;
                    return;
                }
                // The first entry, IdRecurso 0 named with the "Sin" text plus Area.TextoRecursos,
                // lets the user pick no resource: SelectedRecurso then restores BackupHorario, and
                // GuardarEventoCommand sends a null IdRecurso.
                Recursos.Add(new Recurso()
                {
                    IdRecurso = 0,
                    Nombre = resmgr.GetString("Sin", ci) + " " + Area.TextoRecursos
                });
                foreach (Recurso item in result.Result)
                {
                    Recursos.Add(item);
                }
                HasRecursosDisponibles = true;
                // Recursos is a List, not an ObservableCollection, so the additions become visible
                // only through this explicit change notification.
                RaisePropertyChanged("Recursos");
                IsLoading = false;
            });
        }
        /// <summary>
        /// A new RelayCommand is built on every read of the property. It validates the area first,
        /// then FechasEvento or HorarioEvento according to the area's mode, then the participants.
        /// Each failure shows an alert and returns before anything is sent.
        /// </summary>
        public RelayCommand GuardarEventoCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    if (Area == null)
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarUnArea", ci), "ok");
                        return;
                    }
                    if (Area.IdModoReservacion == 151)
                    {
                        if (FechasEvento == null)
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarUnHorario", ci), "ok");
                            return;
                        }
                    }
                    else
                    {
                        if (HorarioEvento == null)
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarUnHorario", ci), "ok");
                            return;
                        }
                    }
                    IsLoading = true;
                    if (RequiereParticipantes)
                    {
                        // With RequiereParticipantes, an empty list or any participant whose
                        // Nombre is null or empty blocks the save; e.g. two participants with one
                        // name "" fail.
                        if (!Participantes.Any() || Participantes.Any(x => string.IsNullOrEmpty(x.Nombre)))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar el nombre de todos los participantes.", "Ok");
                            IsLoading = false;
                            return;
                        }
                    }
                    EventosModel modelEventos = new EventosModel();
                    // The empty Evento created here is replaced in both branches; the bound Evento
                    // property only supplies Nombre, Descripcion and FotoByteArray.
                    Evento evento = new Evento();
                    if (Area.IdModoReservacion == 151)
                    {
                        // Date-range mode (IdModoReservacion 151) sends FechasEvento's start and
                        // end unchanged. In both branches, a selected resource with IdRecurso 0,
                        // or no selection, gives a null IdRecurso.
                        evento = new Evento
                        {
                            FechaInicio = FechasEvento.FechaInicio,
                            FechaFin = FechasEvento.FechaFin,
                            IdArea = Area.IdArea,
                            Nombre = Evento.Nombre,
                            FotoByteArray = Evento.FotoByteArray,
                            Descripcion = Evento.Descripcion,
                            LugaresReserva = Convert.ToInt32(MaxReservacion),
                            IdRecurso = SelectedRecurso?.IdRecurso == 0 ? null : SelectedRecurso?.IdRecurso,
                            IdZona = Zona.IdZona,
                            IdTipoEvento = 21,

                        };
                    }
                    else
                    {
                        // Schedule mode adds the times to Fecha, so a HoraFin past 24 hours lands
                        // on the next day: Fecha plus 1.01:00 gives 01:00 on the following day.
                        evento = new Evento
                        {
                            FechaInicio = HorarioEvento.Fecha + HorarioEvento.HoraInicio,
                            FechaFin = HorarioEvento.Fecha + HorarioEvento.HoraFin,
                            IdArea = Area.IdArea,
                            Nombre = Evento.Nombre,
                            FotoByteArray = Evento.FotoByteArray,
                            Descripcion = Evento.Descripcion,
                            LugaresReserva = Convert.ToInt32(MaxReservacion),
                            IdRecurso = SelectedRecurso?.IdRecurso == 0 ? null : SelectedRecurso?.IdRecurso,
                            IdZona = Zona.IdZona,
                            IdTipoEvento = 21,

                        };
                    }
                    if (RequiereParticipantes)
                    {
                        // Participants are copied with Id 0 and only Nombre and EsSocio, so other
                        // fields on the bound items are not sent.
                        evento.Participantes = Participantes.Select(x => new Participantes()
                        {
                            Id = 0,
                            Nombre = x.Nombre,
                            EsSocio = x.EsSocio

                        }).ToList();
                    }
                    RootObject<int> response;
                    // On success, the "GuardadoEvento" message with true is sent from this view
                    // model and Close is set, both after the success alert is dismissed; on error,
                    // the alert shows ErrorDescription and the screen stays open for another
                    // attempt.
                    response = await modelEventos.PostAsync(evento, true);
                    if (response.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                        IsLoading = false;
                        return;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("LaReservaciónGuardóExitosamente", ci), "Ok");
                        MessagingCenter.Send(this, "GuardadoEvento", true);
                        IsLoading = false;
                        Close = true;
                    }

                });
            }
        }
    }
}
