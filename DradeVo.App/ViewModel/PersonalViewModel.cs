/*
 * Backs the screen that registers, edits, deactivates and reactivates one personnel record,
 * holding the record in Persona, the four document photo previews, and the visibility flags the
 * view binds to. The constructor picks register mode or edit mode from the optional id. Edit mode
 * starts Buscar, which loads the record and then adjusts the buttons from its type and status.
 * TakePicture and PickPicture fill Persona's photo bytes, and Guardar checks them before posting
 * the record. The deactivation commands send Motivo plus a separate photo held in FotoBytes, and
 * successful changes send MessagingCenter messages named PersonalEditado or PersonalRegistrado.
 */
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using DradeVo.App.Models;
using DradeVo.App.Helpers;
using DradeVo.App.Resources;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace DradeVo.App.ViewModel
{
    /// <summary>
    /// Every setter below raises PropertyChanged even when the new value equals the old one, so any
    /// assignment refreshes its binding; IsLoading comes from the base class.
    /// </summary>
    public class PersonalViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// Replaced as a whole by Buscar, while the photo and save methods change fields inside it
        /// and then raise Persona by hand, because those inner assignments do not pass through this
        /// setter.
        /// </summary>
        private Entities.RegistrosUser _persona;
        public Entities.RegistrosUser Persona
        {
            get { return _persona; }
            set { _persona = value; RaisePropertyChanged(nameof(Persona)); }
        }

        /// <summary>
        /// Stays 0 when the constructor gets no id; Buscar, Guardar and every server command below
        /// send or test this value.
        /// </summary>
        private long IdRegistro;
        /// <summary>
        /// True only when the constructor received an id, including an explicit 0; Guardar reads it
        /// to choose which message to send.
        /// </summary>
        private bool IsEdit;

        private string _pageTitle;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; RaisePropertyChanged(nameof(PageTitle)); }
        }

        /// <summary>
        /// The four previews are filled only by TakePicture and PickPicture; Buscar does not set
        /// them.
        /// </summary>
        private ImageSource _imageAvatar;
        public ImageSource ImageAvatar
        {
            get { return _imageAvatar; }
            set { _imageAvatar = value; RaisePropertyChanged(nameof(ImageAvatar)); }
        }

        private ImageSource _imageIdentificacion;
        public ImageSource ImageIdentificacion
        {
            get { return _imageIdentificacion; }
            set { _imageIdentificacion = value; RaisePropertyChanged(nameof(ImageIdentificacion)); }
        }

        private ImageSource _imageIdentificacionTrasera;
        public ImageSource ImageIdentificacionTrasera
        {
            get { return _imageIdentificacionTrasera; }
            set { _imageIdentificacionTrasera = value; RaisePropertyChanged(nameof(ImageIdentificacionTrasera)); }
        }

        private ImageSource _imageDomicilio;
        public ImageSource ImageDomicilio
        {
            get { return _imageDomicilio; }
            set { _imageDomicilio = value; RaisePropertyChanged(nameof(ImageDomicilio)); }
        }

        /// <summary>
        /// The constructor sets defaults for these flags, and Buscar overrides them from the loaded
        /// record's type and status.
        /// </summary>
        private bool _isVisibleSwitchNotificacion;
        public bool IsVisibleSwitchNotificacion
        {
            get { return _isVisibleSwitchNotificacion; }
            set { _isVisibleSwitchNotificacion = value; RaisePropertyChanged(nameof(IsVisibleSwitchNotificacion)); }
        }

        private bool _isVisibleSwitchCartaResponsiva;
        public bool IsVisibleSwitchCartaResponsiva
        {
            get { return _isVisibleSwitchCartaResponsiva; }
            set { _isVisibleSwitchCartaResponsiva = value; RaisePropertyChanged(nameof(IsVisibleSwitchCartaResponsiva)); }
        }

        private bool _isVisibleButtonGuardar;
        public bool IsVisibleButtonGuardar
        {
            get { return _isVisibleButtonGuardar; }
            set { _isVisibleButtonGuardar = value; RaisePropertyChanged(nameof(IsVisibleButtonGuardar)); }
        }

        private bool _isVisibleButtonEliminar;
        public bool IsVisibleButtonEliminar
        {
            get { return _isVisibleButtonEliminar; }
            set { _isVisibleButtonEliminar = value; RaisePropertyChanged(nameof(IsVisibleButtonEliminar)); }
        }

        private bool _isVisibleButtonEliminarDef;
        public bool IsVisibleButtonEliminarDef
        {
            get { return _isVisibleButtonEliminarDef; }
            set { _isVisibleButtonEliminarDef = value; RaisePropertyChanged(nameof(IsVisibleButtonEliminarDef)); }
        }

        private bool _isVisibleButtonActivar;
        public bool IsVisibleButtonActivar
        {
            get { return _isVisibleButtonActivar; }
            set { _isVisibleButtonActivar = value; RaisePropertyChanged(nameof(IsVisibleButtonActivar)); }
        }

        private bool _isVisibleButtonPaseInvitado;
        public bool IsVisibleButtonPaseInvitado
        {
            get { return _isVisibleButtonPaseInvitado; }
            set { _isVisibleButtonPaseInvitado = value; RaisePropertyChanged(nameof(IsVisibleButtonPaseInvitado)); }
        }


        /// <summary>
        /// True in register mode; in edit mode it stays false until Buscar copies
        /// Persona.IsEditable into it.
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; RaisePropertyChanged(nameof(IsEnabled)); }
        }

        /// <summary>
        /// Supplied by the view; the temporary and definitive deactivation commands pop with it
        /// after success, and GenerarPaseInvitado pushes the pass page with it.
        /// </summary>
        private INavigation Navigation;

        /// <summary>
        /// GenerarPaseInvitado fills the name, user id and type on this object just before posting
        /// it, keeping any other fields the view set.
        /// </summary>
        private Entities.PaseInvitado _paseInvitado;
        public Entities.PaseInvitado PaseInvitado
        {
            get { return _paseInvitado; }
            set { _paseInvitado = value; RaisePropertyChanged(nameof(PaseInvitado)); }
        }


        private bool _fechaFinVisible;
        public bool FechaFinVisible
        {
            get { return _fechaFinVisible; }
            set { _fechaFinVisible = value; RaisePropertyChanged(nameof(FechaFinVisible)); }
        }

        /// <summary>
        /// Set true only in edit mode, by the constructor; nothing else changes it.
        /// </summary>
        private bool _isVisibleClasificacionOption;
        public bool IsVisibleClasificacionOption
        {
            get { return _isVisibleClasificacionOption; }
            set { _isVisibleClasificacionOption = value; RaisePropertyChanged(nameof(IsVisibleClasificacionOption)); }
        }
        /// <summary>
        /// Like IsVisibleClasificacionOption, true only in edit mode.
        /// </summary>
        private bool _isVisibleHorario;
        public bool IsVisibleHorario
        {
            get { return _isVisibleHorario; }
            set { _isVisibleHorario = value; RaisePropertyChanged(nameof(IsVisibleHorario)); }
        }

        /// <summary>
        /// A plain field, so setting it raises no change notification; Guardar refuses to save
        /// while it is false.
        /// </summary>
        public bool AceptoCarta;

        // Propiedades para reemplazar las etiquetas en la vista para la regsitracion de baja definitiva
        private long IdRegistroB;
        /// <summary>
        /// The setter ignores the assigned value and always stores the BAJADEFINITIVA resource text
        /// for the current culture, or an empty string when the lookup returns null, so any
        /// assignment just refreshes the title.
        /// </summary>
        private string _pageTitleB;
        public string PageTitleB
        {
            get { return _pageTitleB; }
            set
            {
                var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                _pageTitleB = resmgr.GetString("BAJADEFINITIVA", ci) ?? "";
                RaisePropertyChanged(nameof(PageTitleB));
            }
        }
        /// <summary>
        /// Same pattern as PageTitleB: whatever is assigned, the stored text is the BAJATEMPORAL
        /// resource text or an empty string.
        /// </summary>
        private string _pageTitleTemporal;
        public string PageTitleTemporal
        {
            get { return _pageTitleTemporal; }
            set
            {
                var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                _pageTitleTemporal = resmgr.GetString("BAJATEMPORAL", ci) ?? "";
                RaisePropertyChanged(nameof(PageTitleTemporal));
            }
        }
        /// <summary>
        /// Reason text sent in both the temporary and the definitive deactivation payloads; nothing
        /// here requires it to be filled.
        /// </summary>
        private string _motivo;
        public string Motivo
        {
            get { return _motivo; }
            set { _motivo = value; RaisePropertyChanged(nameof(Motivo)); }
        }

        /// <summary>
        /// Preview of FotoBytes, set together with it by the two BajaD photo methods.
        /// </summary>
        private ImageSource _image;
        public ImageSource Image
        {
            get { return _image; }
            set { _image = value; RaisePropertyChanged(nameof(Image)); }
        }
        /// <summary>
        /// Photo for the definitive deactivation, sent by EliminarCommandDefinitive as ArchivoFile;
        /// it stays null until TakePictureBajaD or PickPictureBajaD succeeds.
        /// </summary>
        public byte[] FotoBytes { get; set; }

        /// <summary>
        /// Creates an empty Persona and PaseInvitado, then sets the flags for one of two modes.
        /// With an id it starts Buscar without awaiting it, so flags set here can be overwritten
        /// later when the load finishes on the main thread. For example, a loaded record with
        /// status 2 ends with both delete buttons hidden even though this branch shows them.
        /// </summary>
        public PersonalViewModel(INavigation navigation, long? idRegistro = null)
        {
            Navigation = navigation;

            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            Persona = new Entities.RegistrosUser();

            EtiquetasModel etiquetasModel = new EtiquetasModel();

            PaseInvitado = new Entities.PaseInvitado();

            // The end-date field shows only when the stored pass-duration setting equals the
            // RangoFechas value.
            FechaFinVisible = Settings.IdModalidadDuracionPasesInvitado == (int)Enumerators.ModalidadDuracionPasesInvitado.RangoFechas;

            // Defaults shared by both modes; Buscar hides the two switches and the save button for
            // type 146 records.
            IsVisibleSwitchNotificacion = true;
            IsVisibleSwitchCartaResponsiva = true;
            IsVisibleButtonGuardar = true;
            IsVisibleButtonPaseInvitado = false;

            // This branch does not set IsEnabled or IsVisibleButtonActivar; both wait for the
            // values Buscar derives from the loaded record.
            if (idRegistro != null)
            {
                IdRegistro = idRegistro.Value;
                Buscar();
                // The title is the localized Editar word, a space, and label 1 from
                // EtiquetasModel; register mode uses Registrar the same way.
                PageTitle = resmgr.GetString("Editar", ci) + " " + etiquetasModel.GetEtiqueta(1);

                AceptoCarta = true; // en edición es true para que solo por exepción se pueda ver y no quiten el check de nuevo
                IsVisibleButtonEliminar = true;
                IsVisibleButtonEliminarDef = true;

                IsEdit = true;

                IsVisibleClasificacionOption = true; //que se muestre la vista de la clasificacion en la edición
                IsVisibleHorario = true;
            }
            else
            {
                // In register mode every delete and activate button is hidden and the form is
                // enabled, and AceptoCarta starts false, so the user must tick it before Guardar
                // will post.
                PageTitle = resmgr.GetString("Registrar", ci) + " " + etiquetasModel.GetEtiqueta(1);
                AceptoCarta = false; // en registro se debe dar click para aceptar
                IsVisibleButtonEliminar = false;
                IsVisibleButtonEliminarDef = false;
                IsEnabled = true;
                IsEdit = false;
                IsVisibleClasificacionOption = false;
                IsVisibleButtonActivar = false;
                IsVisibleHorario = false;
            }
        }

        /// <summary>
        /// Fetches the record for IdRegistro, then either shows the server error or replaces
        /// Persona and derives the screen flags from it. IsLoading goes true before the request and
        /// is cleared at the end of the main-thread callback on both outcomes.
        /// </summary>
        public async Task Buscar()
        {
            IsLoading = true;

            PersonalModel personalModel = new PersonalModel();
            var res = await personalModel.GetAsync(IdRegistro);

            // BeginInvokeOnMainThread queues the callback, so a caller awaiting Buscar may resume
            // before Persona has been replaced.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res.Error)
                    await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                else
                {
                    Persona = res.Result;

                    // An empty or null classification is swapped for the localized
                    // SinClasificacion text, so the view never shows a blank value.
                    Persona.ClasificacionPersonal = !string.IsNullOrEmpty(Persona.ClasificacionPersonal) ? Persona.ClasificacionPersonal : AppResources.SinClasificacion;

                    IsEnabled = Persona.IsEditable;

                    // Type 146 hides the notification and letter switches and the save and delete
                    // buttons, and shows the guest-pass button instead.
                    if (Persona.IdTipoRegistro == 146) //proveedor
                    {
                        IsVisibleSwitchNotificacion = false;
                        IsVisibleSwitchCartaResponsiva = false;
                        IsVisibleButtonGuardar = false;
                        IsVisibleButtonEliminar = false;
                        IsVisibleButtonPaseInvitado = true;
                    }

                    // This runs after the type check and can undo part of it: a type 146 record
                    // with status 1 or no status ends with IsVisibleButtonEliminar true again.
                    // Status 1 or null shows both delete buttons and hides activate, status 2 does
                    // the reverse, and any other status keeps the earlier values.
                    if (Persona.IdCatEstatusPersonal == 1 || Persona.IdCatEstatusPersonal == null)
                    {
                        IsVisibleButtonEliminar = true;
                        IsVisibleButtonEliminarDef = true;
                        IsVisibleButtonActivar = false;
                    }
                    else if (Persona.IdCatEstatusPersonal == 2)
                    {
                        IsVisibleButtonEliminar = false;
                        IsVisibleButtonEliminarDef = false;
                        IsVisibleButtonActivar = true;
                    }
                    // Raised again because ClasificacionPersonal was changed inside Persona after
                    // the setter had already notified.
                    RaisePropertyChanged(nameof(Persona));
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Takes a photo and stores it by numeroImagen: 1 fills Foto_1 and ImageAvatar, 2 fills
        /// Foto_2 and ImageIdentificacion, 3 fills Foto_3 and ImageDomicilio, and 4 fills Foto_4
        /// and ImageIdentificacionTrasera. Any other number stores nothing but still raises
        /// Persona. Returns early without changing state when no camera is usable, the permission
        /// check fails, or the capture yields no file.
        /// </summary>
        public async Task TakePicture(int numeroImagen)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // The media plugin is initialized before its availability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            // When the camera permission check returns false, the method ends here with no alert
            // from this code.
            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosCamara())
                return;

            // Quality 30 and medium size keep the bytes small, since they are held in Persona and
            // posted with it by Guardar; SaveToAlbum false keeps the shot out of the device
            // gallery.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium,
            });

            // Null means the capture was cancelled or no file was produced.
            if (file == null)
                return;

            byte[] bytesArray;

            // The media file and the buffer are both disposed at the end of this block; bytesArray
            // is a separate array made by ToArray, so it stays valid afterwards.
            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int intentos = 0;
                using (var s = file.GetStream()) s.CopyTo(memoryStream);
                bytesArray = memoryStream.ToArray();

                // Each of the 10 passes rereads the file and waits one second only while
                // bytesArray is still empty, so a late write can take up to about 10 seconds to
                // appear, and once bytes arrive the remaining passes do nothing. The reread
                // appends to memoryStream, but that stream is still empty at that point, so
                // ToArray returns only the new read. If every read stays empty, an empty array is
                // stored.
                while (intentos < 10)
                {
                    if (bytesArray.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memoryStream);
                        bytesArray = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    intentos++;
                }
            }

            // The factory builds a fresh MemoryStream over the same array on every call, so the
            // image can be decoded again after an earlier stream is consumed.
            ImageSource imageSource = ImageSource.FromStream(() =>
            {
                return new MemoryStream(bytesArray);
            });

            switch (numeroImagen)
            {
                case 1:
                    Persona.Foto_1 = bytesArray;
                    ImageAvatar = imageSource;
                    break;
                case 2:
                    Persona.Foto_2 = bytesArray;
                    ImageIdentificacion = imageSource;
                    break;
                case 3:
                    Persona.Foto_3 = bytesArray;
                    ImageDomicilio = imageSource;
                    break;
                case 4:
                    Persona.Foto_4 = bytesArray;
                    ImageIdentificacionTrasera = imageSource;
                    break;
            }


            // Needed because the switch changed a Foto field inside Persona, which does not go
            // through the Persona setter.
            RaisePropertyChanged(nameof(Persona));
        }

        /// <summary>
        /// Same flow and slot numbers as TakePicture, but the image is picked from the gallery
        /// after the storage permission check.
        /// </summary>
        public async Task PickPicture(int numeroImagen)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            // Only IsPickPhotoSupported is checked here; when it is false, the alert uses the
            // permissions message text.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
                return;
            }

            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosAlmacenamiento())
                return;

            // No album or camera options apply when picking; quality and size match TakePicture.
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
                return;

            byte[] bytesArray;

            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int intentos = 0;
                using (var s = file.GetStream()) s.CopyTo(memoryStream);
                bytesArray = memoryStream.ToArray();

                // Same empty-read retry as in TakePicture: at most 10 passes one second apart,
                // waiting only while no bytes were read.
                while (intentos < 10)
                {
                    if (bytesArray.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memoryStream);
                        bytesArray = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    intentos++;
                }
            }

            ImageSource imageSource = ImageSource.FromStream(() =>
            {
                return new MemoryStream(bytesArray);
            });

            switch (numeroImagen)
            {
                case 1:
                    Persona.Foto_1 = bytesArray;
                    ImageAvatar = imageSource;
                    break;
                case 2:
                    Persona.Foto_2 = bytesArray;
                    ImageIdentificacion = imageSource;
                    break;
                case 3:
                    Persona.Foto_3 = bytesArray;
                    ImageDomicilio = imageSource;
                    break;
                case 4:
                    Persona.Foto_4 = bytesArray;
                    ImageIdentificacionTrasera = imageSource;
                    break;
            }
            RaisePropertyChanged(nameof(Persona));
        }

        /// <summary>
        /// Checks the four required photos and the letter acceptance, then posts Persona. Each
        /// photo passes if either a new byte array (Foto_1 to Foto_4) or a non-blank string on the
        /// record (Foto1 to Foto4) is present. Checks run in the order 1, 2, 4, 3 and stop at the
        /// first failure, clearing IsLoading before returning.
        /// </summary>
        public async Task Guardar()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;

            if (Persona.Foto_1 == null && string.IsNullOrWhiteSpace(Persona.Foto1))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeAgregarUnaFotoDeLaPersona", ci), "OK");
                IsLoading = false;
                return;
            }

            if (Persona.Foto_2 == null && string.IsNullOrWhiteSpace(Persona.Foto2))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeAgregarUnaFotodeLaIdentificaciónDeLaPersona", ci), "OK");
                IsLoading = false;
                return;
            }

            if (Persona.Foto_4 == null && string.IsNullOrWhiteSpace(Persona.Foto4))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeAgregarUnaFotoDeLaParteAtrasDeLaIdentificaciónDeLaPersona", ci), "OK");
                IsLoading = false;
                return;
            }

            if (Persona.Foto_3 == null && string.IsNullOrWhiteSpace(Persona.Foto3))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeAgregarUnaFotoDelComprobanteDeDomicilioDeLaPersona", ci), "OK");
                IsLoading = false;
                return;
            }

            // In edit mode the constructor already set this true, so the check only stops a new
            // registration that was never ticked.
            if (!AceptoCarta)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeAceptarLaCartaResponsiva", ci), "OK");
                IsLoading = false;
                return;
            }

            PersonalModel personalModel = new PersonalModel();
            // The exit permission is always overwritten with the entry permission before posting.
            Persona.PermitirSalida = Persona.PermitirEntrada;
            // This also replaces any type Buscar loaded, including 146.
            Persona.IdTipoRegistro = 40;//Esto define que el usuario que se esta registrando desde la aplicación es un personal.
            var res = await personalModel.PostAsync(Persona);

            // The result is handled on the main thread, and IsLoading is cleared there after the
            // alert on both error and success.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res.Error)
                    await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPersonalSeRegistroDeManeraExitosa", ci), "OK");

                    // Messages go out only when IdRegistro is 0, so a screen opened with a nonzero
                    // id shows the success alert but sends neither message. With 0, IsEdit is true
                    // only if the constructor received an explicit 0, which gives PersonalEditado;
                    // otherwise PersonalRegistrado is sent.
                    if (IdRegistro == 0)
                    {
                        if (IsEdit)
                            MessagingCenter.Send(this, "PersonalEditado");
                        else
                            MessagingCenter.Send(this, "PersonalRegistrado");
                    } 
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Camera capture for the definitive deactivation, with the same checks, options and
        /// empty-read retry as TakePicture, but the bytes go to FotoBytes and the preview to Image,
        /// leaving Persona untouched.
        /// </summary>
        public async Task TakePictureBajaD()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosCamara())
                return;

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium,
            });

            if (file == null)
                return;

            byte[] bytesArray;

            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int intentos = 0;
                using (var s = file.GetStream()) s.CopyTo(memoryStream);
                bytesArray = memoryStream.ToArray();

                while (intentos < 10)
                {
                    if (bytesArray.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memoryStream);
                        bytesArray = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    intentos++;
                }
            }


            // Replaces any earlier deactivation photo; EliminarCommandDefinitive sends only the
            // last one.
            FotoBytes = bytesArray;

            ImageSource imageSource = ImageSource.FromStream(() =>
            {
                return new MemoryStream(bytesArray);
            });
            Image = imageSource;
        }

        /// <summary>
        /// Gallery counterpart of TakePictureBajaD, gated by IsPickPhotoSupported and the storage
        /// permission check, storing into FotoBytes and Image the same way.
        /// </summary>
        public async Task PickPictureBajaD()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }

            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosAlmacenamiento())
                return;

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
                return;

            byte[] bytesArray;

            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int intentos = 0;
                using (var s = file.GetStream()) s.CopyTo(memoryStream);
                bytesArray = memoryStream.ToArray();

                while (intentos < 10)
                {
                    if (bytesArray.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memoryStream);
                        bytesArray = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    intentos++;
                }
            }

            FotoBytes = bytesArray;

            ImageSource imageSource = ImageSource.FromStream(() =>
            {
                return new MemoryStream(bytesArray);
            });

            Image = imageSource;
        }


        /// <summary>
        /// Each get returns a new RelayCommand. It checks the name, the type and photo 1, then
        /// hands over to Guardar. These early returns never touch IsLoading, and Guardar checks
        /// photo 1 again with a different message before checking the rest.
        /// </summary>
        public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    if (string.IsNullOrWhiteSpace(Persona.Nombre))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarUnNombre", ci), "OK");
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(Persona.Tipo))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarElTipoDePersonal", ci), "OK");
                        return;
                    }

                    if (Persona.Foto_1 == null && string.IsNullOrWhiteSpace(Persona.Foto1))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("AgregeUnaFotografiaDelPersonal", ci), "OK");
                        return;
                    }

                    // Guardar adds the checks for photos 2 to 4 and AceptoCarta.
                    await Guardar();
                });
            }
        }


        /// <summary>
        /// After a yes in the confirmation dialog, deletes by IdRegistro through DeleteAsync.
        /// Success sends PersonalEditado but stays on the page, unlike the temporary and definitive
        /// commands, which pop. A no leaves everything unchanged, and the prompt reuses the
        /// DarBajaUnaPersonaTemporal text of EliminarTemporalCommand.
        /// </summary>
        public RelayCommand EliminarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;


                    if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmación", ci), resmgr.GetString("DarBajaUnaPersonaTemporal", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        IsLoading = true;

                        PersonalModel personalModel = new PersonalModel();
                        var res = await personalModel.DeleteAsync(IdRegistro);

                        if (res.Error)
                            await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPersonalSeDioDeBajaTemporalmente", ci), "OK");
                            MessagingCenter.Send(this, "PersonalEditado");
                        }
                        IsLoading = false;
                    }
                });
            }
        }

        // registro de baja temporal
        public RelayCommand EliminarTemporalCommand
        {
            get
            {
                // Builds the same BajaDefinitivaPersonal payload as the definitive command but
                // with ArchivoFile null, and sends it through PutTemporalAsync, so no photo is
                // involved; Motivo is sent as it stands.
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmación", ci), resmgr.GetString("DarBajaUnaPersonaTemporal", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        IsLoading = true;

                        PersonalModel personalModel = new PersonalModel();

                        var bajaTemporal = new Entities.BajaDefinitivaPersonal
                        {
                            IdRegistro = IdRegistro,
                            Motivo = Motivo,
                            ArchivoFile = null
                        };

                        var res = await personalModel.PutTemporalAsync(bajaTemporal);

                        if (res.Error)
                            await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPersonalSeDioDeBajaTemporalmente", ci), "OK");
                            MessagingCenter.Send(this, "PersonalEditado");
                            // The page is popped only on success, after the message is sent;
                            // IsLoading is cleared afterwards on both outcomes.
                            await Navigation.PopAsync();
                        }
                        IsLoading = false;
                    }
                });
            }
        }

        /// <summary>
        /// With no confirmation dialog, copies the loaded person's name and IdRegistro plus type
        /// 150 into PaseInvitado and posts it. On success it opens PaseInvitadoPage with the
        /// returned pass.
        /// </summary>
        public RelayCommand GenerarPaseInvitado
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    IsLoading = true;

                    PaseInvitadoModel paseInvitadoModel = new PaseInvitadoModel();
                    PaseInvitado.NombreInvitado = Persona.Nombre;
                    PaseInvitado.IdRegistroUser = Persona.IdRegistro;
                    PaseInvitado.IdTipoPaseInvitadoo = 150;

                    var res = await paseInvitadoModel.PostAsync(PaseInvitado);

                    if (res.Error)
                        await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "Ok");
                    else
                    {
                        // PushAsync is not awaited, so IsLoading is cleared on the next line while
                        // the page may still be opening.
                        Navigation.PushAsync(new Views.PaseInvitadoPage(res.Result));
                    }
                    IsLoading = false;
                });
            }
        }

        /// <summary>
        /// After confirmation, sends IdRegistro, Motivo and the photo from TakePictureBajaD or
        /// PickPictureBajaD through PutAsync. FotoBytes goes as it is, null if no photo was chosen.
        /// Success sends PersonalEditado and pops the page.
        /// </summary>
        public RelayCommand EliminarCommandDefinitive
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmación", ci), resmgr.GetString("DarBajaUnaPersona", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        IsLoading = true;

                        PersonalModel personalModel = new PersonalModel();

                        var bajaDefinitive = new Entities.BajaDefinitivaPersonal
                        {
                            IdRegistro = IdRegistro,
                            Motivo = Motivo,
                            ArchivoFile = FotoBytes
                        };

                        var res = await personalModel.PutAsync(bajaDefinitive);

                        if (res.Error)
                            await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPersonalSeDioDeBajaDefinitivamente", ci), "OK");
                            MessagingCenter.Send(this, "PersonalEditado");
                            await Navigation.PopAsync();
                        }
                        IsLoading = false;
                    }
                });
            }
        }

        /// <summary>
        /// After confirmation, calls ActivarAsync for IdRegistro and on success sends
        /// PersonalEditado. The record is not reloaded here, so the activate and delete button
        /// flags stay as Buscar left them.
        /// </summary>
        public RelayCommand ActivarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmación", ci), resmgr.GetString("ActivarPersona", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        IsLoading = true;

                        PersonalModel personalModel = new PersonalModel();
                        var res = await personalModel.ActivarAsync(IdRegistro);

                        if (res.Error)
                            await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPersonalSeActivo", ci), "OK");
                            MessagingCenter.Send(this, "PersonalEditado");
                        }
                        IsLoading = false;
                    }
                });
            }
        }
    }
}
