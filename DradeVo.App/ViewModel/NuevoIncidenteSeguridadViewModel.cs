/*
 * Backs a form that reports a security incident. It loads zones, then areas for the chosen zone,
 * collects up to five photos from the camera or gallery into an IncidenteApp, and posts that
 * incident together with the device's GPS position. Every settable property raises a change
 * notification under its own name so bound views refresh. Photo slot numbers 0 to 4 map to
 * FotoBytes through Foto4Bytes and to Image through Image4. The save command checks the zone and
 * description first, then Guardar gets a position, posts, shows the outcome, broadcasts
 * "GuardadoIncidente" and sets Close.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

using System.Resources;
using System.Globalization;
using Plugin.Multilingual;


namespace DradeVo.App.ViewModel
{
    public class NuevoIncidenteSeguridadViewModel : VellaroViewModelBase
    {
        #region Properties

        private IncidenteApp _incidente;
        /// <summary>
        /// The incident being filled in. The photo methods write its byte arrays, and Guardar sets
        /// its zone, area and coordinates just before posting.
        /// </summary>
        public IncidenteApp Incidente {
            get
            {
                return this._incidente;
            }
            set
            {
                this._incidente = value;
                RaisePropertyChanged("Incidente");
            }
        }

        private ImageSource _image;
        /// <summary>
        /// Preview for photo slot 0. Unlike slots 1 to 4, it has no HasImage flag, so a view cannot
        /// tell from a flag whether it has been filled.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
                RaisePropertyChanged("Image");
            }
        }


        private ImageSource _image1;
        public ImageSource Image1
        {
            get
            {
                return this._image1;
            }
            set
            {
                this._image1 = value;
                RaisePropertyChanged("Image1");
            }
        }
        private ImageSource _image2;
        public ImageSource Image2
        {
            get
            {
                return this._image2;
            }
            set
            {
                this._image2 = value;
                RaisePropertyChanged("Image2");
            }
        }
        private ImageSource _image3;
        public ImageSource Image3
        {
            get
            {
                return this._image3;
            }
            set
            {
                this._image3 = value;
                RaisePropertyChanged("Image3");
            }
        }
        private ImageSource _image4;
        public ImageSource Image4
        {
            get
            {
                return this._image4;
            }
            set
            {
                this._image4 = value;
                RaisePropertyChanged("Image4");
            }
        }

        /// <summary>
        /// Areas of the selected zone. BuscarAreas replaces this with a fresh collection on each
        /// call, so the setter's notification also fires then.
        /// </summary>
        private ObservableCollection<Areas> _areas;
        public ObservableCollection<Areas> Areas
        {
            get
            {
                return this._areas;
            }
            set
            {
                this._areas = value;
                RaisePropertyChanged("Areas");
            }
        }

        /// <summary>
        /// Zones loaded once by the constructor through BuscarZonas, and added to in place on the
        /// main thread.
        /// </summary>
        private ObservableCollection<Zonas> _zonas;
        public ObservableCollection<Zonas> Zonas
        {
            get
            {
                return this._zonas;
            }
            set
            {
                this._zonas = value;
                RaisePropertyChanged("Zonas");
            }
        }

        private Areas _selectedArea;
        /// <summary>
        /// Bound selection only. Guardar sends IdArea as null and does not read this property.
        /// </summary>
        public Areas SelectedArea
        {
            get
            {
                return this._selectedArea;
            }
            set
            {
                this._selectedArea = value;
                RaisePropertyChanged("SelectedArea");
            }
        }

        private Zonas _selectedZona;
        public Zonas SelectedZona
        {
            get
            {
                return this._selectedZona;
            }
            set
            {
                this._selectedZona = value;
                RaisePropertyChanged("SelectedZona");
            }
        }

        private bool _close;
        /// <summary>
        /// Set to true only after a successful post, so the view can react by closing the form.
        /// </summary>
        public bool Close
        {
            get
            {
                return this._close;
            }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        private bool _faltanFotos;
        /// <summary>
        /// Starts true and becomes false once CurrentFoto reaches 5 through additions made with add
        /// set to true.
        /// </summary>
        public bool FaltanFotos
        {
            get
            {
                return this._faltanFotos;
            }
            set
            {
                this._faltanFotos = value;
                RaisePropertyChanged("FaltanFotos");
            }
        }

        private bool _hasImage1;
        /// <summary>
        /// Flags for slots 1 to 4, set to true when a photo lands in that slot and never reset in
        /// this class.
        /// </summary>
        public bool HasImage1
        {
            get
            {
                return this._hasImage1;
            }
            set
            {
                this._hasImage1 = value;
                RaisePropertyChanged("HasImage1");
            }
        }
        private bool _hasImage2;
        public bool HasImage2
        {
            get
            {
                return this._hasImage2;
            }
            set
            {
                this._hasImage2 = value;
                RaisePropertyChanged("HasImage2");
            }
        }
        private bool _hasImage3;
        public bool HasImage3
        {
            get
            {
                return this._hasImage3;
            }
            set
            {
                this._hasImage3 = value;
                RaisePropertyChanged("HasImage3");
            }
        }
        private bool _hasImage4;
        public bool HasImage4
        {
            get
            {
                return this._hasImage4;
            }
            set
            {
                this._hasImage4 = value;
                RaisePropertyChanged("HasImage4");
            }
        }


        /// <summary>
        /// Counts additions starting from 1. It is separate from the slot number the caller passes
        /// to TakePicture or PickPicture, so the caller decides which slot to fill.
        /// </summary>
        public int  CurrentFoto { get; set; }


        #endregion

        #region Contructor

        /// <summary>
        /// The zone list starts loading here without being awaited, so the constructor returns
        /// before Zonas is filled and IsLoading stays true until that load ends.
        /// </summary>
        public NuevoIncidenteSeguridadViewModel()
        {
            Areas = new ObservableCollection<Areas>();
            Zonas = new ObservableCollection<Zonas>();
            Incidente = new IncidenteApp();
            BuscarZonas();
            CurrentFoto = 1;
            FaltanFotos = true;

        }


        #endregion

        #region Methods


        /// <summary>
        /// Requests zones for Settings.IdZona with todas set. The result is applied inside a
        /// main-thread callback because it changes a bound collection and may show an alert.
        /// </summary>
        public async Task BuscarZonas()
        {
            IsLoading = true;
            ZonasUsuarioModel model = new ZonasUsuarioModel();
            RootObject<List<Zonas>> result = await model.GetListAsync(Settings.IdZona, todas: true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On error the alert is shown and Zonas keeps whatever it already held. IsLoading
                // is cleared on both paths.
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (Zonas item in result.Result)
                    {
                        Zonas.Add(item);
                    }
                }
                RaisePropertyChanged("Zonas");
                IsLoading = false;
            });

        }

        /// <summary>
        /// SelectedZona must be non-null here because its IdZona is read directly. Clearing Areas
        /// before the request makes areas from the previous zone disappear at once.
        /// </summary>
        public async Task BuscarAreas()
        {
            IsLoading = true;
            Areas = new ObservableCollection<Areas>();
            AreasModel model = new AreasModel();
            RootObject<List<Areas>> result = await model.GetListAreasByZonaAsync(SelectedZona.IdZona);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Same pattern as BuscarZonas: on error the new collection stays empty, and
                // IsLoading is cleared either way.
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (Areas item in result.Result)
                    {
                        Areas.Add(item);
                    }
                }
                RaisePropertyChanged("Areas");
                IsLoading = false;
            });

        }

        public async Task RecordAudio()
        {

        }

        public async Task Guardar()
        {


            // Localized texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, looked up for the culture that CrossMultilingual reports.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;


            IsLoading = true;
            var gps = await GetCurrentPosition();
            // Without a position nothing is posted. The loading flag is cleared before returning
            // so the view does not stay busy.
            if (gps == null)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroElGPS", ci), "Ok");
                IsLoading = false;
                return;
            }
            IncidentesModel model = new IncidentesModel();
            // The area is always sent as null and the zone comes from SelectedZona, which
            // GuardarIncidenteClicked has already checked. Coordinates are converted from double
            // to decimal.
            Incidente.IdArea = null;
            Incidente.IdZona = SelectedZona.IdZona;
            Incidente.Latitud = (decimal)gps.Latitude;
            Incidente.Longitud = (decimal)gps.Longitude;
            RootObject<int> result = await model.PostAsync(Incidente);
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "OK");
            }
            else
            {
                // The success alert is awaited before the message and Close, so listeners and the
                // view react only after the user dismisses it.
                await Application.Current.MainPage.DisplayAlert(null, resmgr.GetString("ElIncidenteSeReportoExitosamente", ci), "OK");
                MessagingCenter.Send(this, "GuardadoIncidente", true);
                Close = true;
            }
            IsLoading = false;
        }

        /// <summary>
        /// Takes a photo and stores it in slot foto, where 0 to 4 are handled and any other number
        /// leaves the incident unchanged. With add set to true, it also advances CurrentFoto.
        /// </summary>
        public async Task TakePicture(int foto, bool add = false)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // The media plugin must be initialized before its availability properties are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            Permisos permisos = new Permisos();
            bool tienePermiso = await permisos.RevisaPermisosCamara();
            // A denied camera permission returns with no alert from this method.
            if (!tienePermiso)
            {
                return;
            }

            // Photos are not saved to the album, use the rear camera, are compressed to quality 30
            // and come out at medium size.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium

            });
            // A null file, as when the user cancels, leaves every slot untouched.
            if (file == null)
            {
                return;
            };

            byte[] image;
            using (file)
            using (MemoryStream memory = new MemoryStream())
            {
                // If the first copy yields no bytes, up to ten passes reopen the stream, copy
                // again and wait one second after each retry. Once bytes arrive, the remaining
                // passes do nothing. If every pass stays empty, an empty array is stored.
                int count = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                image = memory.ToArray();
                while (count < 10)
                {
                    if (image.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memory);
                        image = memory.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            // The factory builds a new MemoryStream over the same array each time it runs, so the
            // image can be loaded more than once.
            ImageSource photo = ImageSource.FromStream(() => new MemoryStream(image));
            switch (foto)
            {
                case 0:
                    Incidente.FotoBytes = image;
                    Image = photo;
                    break;

                case 1:
                    Incidente.Foto1Bytes = image;
                    Image1 = photo;
                    HasImage1 = true;
                    break;
                case 2:
                    Incidente.Foto2Bytes = image;
                    Image2 = photo;
                    HasImage2 = true;
                    break;
                case 3:
                    Incidente.Foto3Bytes = image;
                    Image3 = photo;
                    HasImage3 = true;
                    break;
                case 4:
                    Incidente.Foto4Bytes = image;
                    Image4 = photo;
                    HasImage4 = true;
                    break;
            }
            // Example: starting at 1, four calls with add set to true bring CurrentFoto to 5, and
            // FaltanFotos becomes false.
            if (add)
            {
                CurrentFoto++;
                if (CurrentFoto >= 5)
                {
                    FaltanFotos = false;
                }
            }
        }

        /// <summary>
        /// Same flow as TakePicture, except the photo comes from the gallery, the check is for
        /// picking support and storage permission, and no camera or album options apply.
        /// </summary>
        public async Task PickPicture(int foto, bool add = false)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            // When picking is unsupported, the alert shows the localized no-photo-access text
            // under a literal "Error" title.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }

            Permisos permisos = new Permisos();
            bool tienePermiso = await permisos.RevisaPermisosAlmacenamiento();
            if (!tienePermiso)
            {
                return;
            }

            // Picked photos are resized to medium and compressed to quality 30, the same as camera
            // shots, so stored byte sizes stay comparable.
            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });
            if (file == null)
            {
                return;
            };

            byte[] image;
            using (file)
            using (MemoryStream memory = new MemoryStream())
            {
                int count = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                image = memory.ToArray();
                while (count < 10)
                {
                    if (image.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memory);
                        image = memory.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            ImageSource photo = ImageSource.FromStream(() => new MemoryStream(image));
            switch (foto)
            {
                case 0:
                    Incidente.FotoBytes = image;
                    Image = photo;
                    break;

                case 1:
                    Incidente.Foto1Bytes = image;
                    Image1 = photo;
                    HasImage1 = true;
                    break;
                case 2:
                    Incidente.Foto2Bytes = image;
                    Image2 = photo;
                    HasImage2 = true;
                    break;
                case 3:
                    Incidente.Foto3Bytes = image;
                    Image3 = photo;
                    HasImage3 = true;
                    break;
                case 4:
                    Incidente.Foto4Bytes = image;
                    Image4 = photo;
                    HasImage4 = true;
                    break;
            }
            if (add)
            {
                CurrentFoto++;
                if (CurrentFoto >= 5)
                {
                    FaltanFotos = false;
                }
            }
        }

        /// <summary>
        /// Returns null when no position can be had. Any exception from the geolocator is caught
        /// here, leaving position null, so callers only need a null check.
        /// </summary>
        public static async Task<Plugin.Geolocator.Abstractions.Position> GetCurrentPosition()
        {
            Plugin.Geolocator.Abstractions.Position position = null;
            try
            {
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                // With the geolocator plugin, DesiredAccuracy is given in meters.
                locator.DesiredAccuracy = 100;

                // The first attempt waits up to five seconds. A non-null result returns at once,
                // without checking availability.
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(5));
                if (position != null)
                {
                    return position;
                }

                // Only if the first attempt gave nothing and geolocation is unavailable or
                // disabled does it give up early. Otherwise a second attempt with the same
                // five-second timeout follows.
                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    //not available or enabled
                    return null;
                }

                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(5));

            }
            catch (Exception)
            {
            }

            if (position == null)
                return null;

            var output = string.Format("Time: {0} \nLat: {1} \nLong: {2} \nAltitude: {3} \nAltitude Accuracy: {4} \nAccuracy: {5} \nHeading: {6} \nSpeed: {7}",
                    position.Timestamp, position.Latitude, position.Longitude,
                    position.Altitude, position.AltitudeAccuracy, position.Accuracy, position.Heading, position.Speed);


            return position;
        }


        #endregion

        #region Commands

        public RelayCommand GuardarIncidenteCommand
        {
            // Each read of the property creates a new RelayCommand wrapping
            // GuardarIncidenteClicked.
            get { return new RelayCommand(GuardarIncidenteClicked); }
        }

        /// <summary>
        /// Async void because RelayCommand takes a plain Action, so exceptions from Guardar are not
        /// returned to the caller. Validation runs in order, zone first and then description, and
        /// stops at the first failure with a localized alert.
        /// </summary>
        private async void GuardarIncidenteClicked()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (SelectedZona == null)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("SeleccioneZona", ci), "OK");
                return;
            }
            // A description that is null, empty or whitespace only counts as missing.
            if (string.IsNullOrWhiteSpace(Incidente.Descripcion))
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseUnaDescripción", ci), "OK");
                return;
            }
            await Guardar();
        }


        #endregion
    }
}
