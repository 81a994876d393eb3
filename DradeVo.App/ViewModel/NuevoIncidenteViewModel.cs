/*
 * Backs a form for reporting a new incident: it loads the user's zones on construction, loads the
 * areas of a chosen zone, gathers a main photo plus up to four extra photos from the camera or
 * gallery, and posts the result. The zone, area, description and photo bytes all collect on the
 * shared Incidente object, which Guardar sends through IncidentesModel. The calls must run in
 * order: the zones load first, then the user sets SelectedZona, then BuscarAreas runs, then
 * SelectedArea is set, and last GuardarIncidenteCommand runs. Each photo is kept twice, as raw
 * bytes on Incidente for upload and as an ImageSource for the on-screen preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.ViewModel
{
    /// <summary>
    /// Each settable property raises a change notification under its own name, so bound controls
    /// refresh whenever the view model or the view assigns it.
    /// </summary>
    class NuevoIncidenteViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// This one instance is filled in step by step by the photo methods and by Guardar, and it
        /// is the object that gets posted.
        /// </summary>
        private Entities.IncidenteApp _incidente;
        private ImageSource _image;
        private ObservableCollection<Entities.Areas> _areas;
        private ObservableCollection<Entities.Zonas> _zonas;
        private Entities.Areas _selectedArea;
        private Entities.Zonas _selectedZona;
        /// <summary>
        /// Set to true only after a successful save, so the bound view can react by closing.
        /// </summary>
        private bool _close;
        private ImageSource _image1;
        private ImageSource _image2;
        private ImageSource _image3;
        private ImageSource _image4;
        private bool _hasImage1;
        private bool _hasImage2;
        private bool _hasImage3;
        private bool _hasImage4;
        /// <summary>
        /// Backs HasTdoFotos. It becomes true once the main photo exists and false again once the
        /// extra-photo counter reaches five.
        /// </summary>
        private bool _hasTodasFtos;

        public IncidenteApp Incidente
        {
            get { return _incidente; }
            set { _incidente = value; RaisePropertyChanged("Incidente"); }
        }
        /// <summary>
        /// Preview of the main photo, which is stored in Incidente.FotoBytes. Image1 to Image4
        /// preview Foto1Bytes to Foto4Bytes.
        /// </summary>
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }
        public ImageSource Image1
        {
            get { return _image1; }
            set
            {
                _image1 = value;
                RaisePropertyChanged("Image1");
            }
        }
        public ImageSource Image2
        {
            get { return _image2; }
            set
            {
                _image2 = value;
                RaisePropertyChanged("Image2");
            }
        }
        public ImageSource Image3
        {
            get { return _image3; }
            set
            {
                _image3 = value;
                RaisePropertyChanged("Image3");
            }
        }
        public ImageSource Image4
        {
            get { return _image4; }
            set
            {
                _image4 = value;
                RaisePropertyChanged("Image4");
            }
        }
        public bool HasImage1
        {
            get { return _hasImage1; }
            set
            {
                _hasImage1 = value;
                RaisePropertyChanged("HasImage1");
            }
        }
        /// <summary>
        /// True after a main photo is taken or picked. The add path turns it back off when
        /// CurrentFoto reaches 5.
        /// </summary>
        public bool HasTdoFotos
        {
            get { return _hasTodasFtos; }
            set
            {
                _hasTodasFtos = value;
                RaisePropertyChanged("HasTdoFotos");
            }
        }
        public bool HasImage2
        {
            get { return _hasImage2; }
            set
            {
                _hasImage2 = value;
                RaisePropertyChanged("HasImage2");
            }
        }
        public bool HasImage3
        {
            get { return _hasImage3; }
            set
            {
                _hasImage3 = value;
                RaisePropertyChanged("HasImage3");
            }
        }
        public bool HasImage4
        {
            get { return _hasImage4; }
            set
            {
                _hasImage4 = value;
                RaisePropertyChanged("HasImage4");
            }
        }

        public ObservableCollection<Entities.Areas> Areas
        {
            get { return _areas; }
            set
            {
                _areas = value;
                RaisePropertyChanged("Areas");
            }
        }
        public ObservableCollection<Entities.Zonas> Zonas
        {
            get { return _zonas; }
            set
            {
                _zonas = value;
                RaisePropertyChanged("Zonas");
            }
        }
        public Entities.Areas  SelectedArea
        {
            get { return _selectedArea; }
            set
            {
                _selectedArea = value;
                RaisePropertyChanged("SelectedArea");
            }
        }
        public Entities.Zonas  SelectedZona
        {
            get { return _selectedZona; }
            set
            {
                _selectedZona = value;
                RaisePropertyChanged("SelectedZona");
            }
        }
        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }
        /// <summary>
        /// Counts photos for the add flow. The single-photo methods reset it to 1 and each add call
        /// raises it by one, independent of which slot the foto argument fills.
        /// </summary>
        public int CurrentFoto { get; set; }

        /// <summary>
        /// The collections are created before any load runs, so the loaders can add to them and
        /// bindings never see null.
        /// </summary>
        public NuevoIncidenteViewModel()
        {
            Areas = new ObservableCollection<Entities.Areas>();
            Zonas = new ObservableCollection<Entities.Zonas>();
            Incidente = new IncidenteApp();
            // The returned task is not awaited, so construction finishes before the zones arrive
            // and the list fills in later.
            BuscarZonas();
        }

        /// <summary>
        /// Appends the fetched zones to the existing Zonas collection without clearing it first, so
        /// calling it again adds duplicates.
        /// </summary>
        public async Task BuscarZonas()
        {
            IsLoading = true;
            var model = new ZonasUsuarioModel();
            // The meaning of the true argument is defined by ZonasUsuarioModel.
            var result = await model.GetListAsync(Settings.IdZona, true);

            // The alert and the changes to the bound collection are run on the UI thread because
            // the await may resume on another thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // On error nothing is added, but IsLoading is still cleared below, so the busy
                    // indicator never stays on.
                    foreach (var item in result.Result)
                    {
                        Zonas.Add(item);
                    }
                }

                RaisePropertyChanged("Zonas");
                IsLoading = false;
            });
        }
        /// <summary>
        /// Unlike BuscarZonas, this replaces Areas with a new empty collection first, so picking a
        /// different zone shows only that zone's areas.
        /// </summary>
        public async Task BuscarAreas()
        {
            IsLoading = true;
            Areas = new ObservableCollection<Entities.Areas>();
            var model = new AreasModel();
            // SelectedZona is read without a null check, so a zone must be selected before this is
            // called.
            var result = await model.GetListAreasByZonaAsync(SelectedZona.IdZona);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var item in result.Result)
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
        /// <summary>
        /// Copies the selected area and zone ids onto Incidente, posts it, and reports the outcome.
        /// Both SelectedArea and SelectedZona are dereferenced, so both must be non-null.
        /// </summary>
        public async Task Guardar()
        {
            // Alert texts are looked up in the AppResources resource set, using the culture
            // reported by the Multilingual plugin, so messages follow the language chosen in the
            // app.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            var model = new IncidentesModel();
            Incidente.IdArea = SelectedArea.IdArea;
            Incidente.IdZona = SelectedZona.IdZona;
            var result = await model.PostAsync(Incidente);
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "OK");
            }
            else
            {
                // The success alert is awaited before anything else runs, so the message and Close
                // happen only after the user dismisses it.
                await Application.Current.MainPage.DisplayAlert(null, resmgr.GetString("ElIncidenteSeReportoExitosamente", ci), "OK");
                // Tells any MessagingCenter subscriber to "GuardadoIncidente" on this type that a
                // save went through.
                MessagingCenter.Send(this, "GuardadoIncidente", true);
                Close = true;
            }
            // This runs on both the error and success paths, but only after the alert has been
            // dismissed.
            IsLoading = false;
        }

        /// <summary>
        /// Fills the main photo slot from the rear camera. It exits quietly if the user denies
        /// permission or takes no photo, and shows an alert only when no camera is available.
        /// </summary>
        public async Task TakePicture()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            // The media plugin has to be initialised before its availability flags are reliable.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }
            var permisos = new Permisos();
            // When Permisos reports no camera permission the method returns without an alert of
            // its own.
            if (!await permisos.RevisaPermisosCamara())
            {
                return;
            }
            // Quality 30 and Medium size keep the stored bytes small, because they are held in
            // memory and posted with the incident.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium
            });

            // A null file leaves every existing photo and flag as it was.
            if (file == null)
            {
                return;
            }
            byte[] arreglo;
            using (file)
            using (var ms = new MemoryStream())
            {
                int count = 0;
                // The whole photo is copied into memory so the bytes stay usable after the file
                // and its stream are disposed at the end of the block.
                using (var s = file.GetStream()) s.CopyTo(ms);
                arreglo = ms.ToArray();
                // The loop always makes ten passes. A pass re-reads the file and waits one second
                // only while the array is still empty, so an empty file costs about ten seconds,
                // and once bytes are present the rest of the passes do nothing.
                while (count < 10)
                {
                    if (arreglo.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(ms);
                        arreglo = ms.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            Incidente.FotoBytes = arreglo;
            // The factory builds a fresh stream over the same array each time it is called, so the
            // preview can reload without a stream that has already been read.
            Image = ImageSource.FromStream(() => new MemoryStream(arreglo));
            // After the main photo, CurrentFoto starts at 1 and HasTdoFotos allows extra photos to
            // be added.
            HasTdoFotos = true;
            CurrentFoto = 1;
        }
       
        /// <summary>
        /// Same flow as TakePicture but reads from the gallery. It checks the pick support flag and
        /// storage permission instead of the camera.
        /// </summary>
        public async Task PickPicture()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            // The only check here is whether picking is supported, yet the alert it shows uses the
            // resource key about missing photo permissions.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }
            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosAlmacenamiento())
            {
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
            {
                return;
            }
            byte[] arreglo;
            using (file)
            using (var ms = new MemoryStream())
            {
                int count = 0;
                using (var s = file.GetStream()) s.CopyTo(ms);
                arreglo = ms.ToArray();
                while (count < 10)
                {
                    if (arreglo.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(ms);
                        arreglo = ms.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            Incidente.FotoBytes = arreglo;
            Image = ImageSource.FromStream(() => new MemoryStream(arreglo));
            HasTdoFotos = true;
            CurrentFoto = 1;
        }
        /// <summary>
        /// Fills extra slot foto (1 to 4) from the camera. With add set it also advances
        /// CurrentFoto. The capture and byte-reading steps match the single-photo overload.
        /// </summary>
        public async Task TakePicture(int foto, bool add = false)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }
            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosCamara())
            {
                return;
            }
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium
            });

            if (file == null)
            {
                return;
            }
            byte[] arreglo;
            using (file)
            using (var ms = new MemoryStream())
            {
                int count = 0;
                using (var s = file.GetStream()) s.CopyTo(ms);
                arreglo = ms.ToArray();
                while (count < 10)
                {
                    if (arreglo.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(ms);
                        arreglo = ms.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            // One ImageSource is built up front and assigned to whichever slot the switch picks.
            var image = ImageSource.FromStream(() => new MemoryStream(arreglo));
            // Each case writes the bytes, the preview and the visibility flag of the same slot, so
            // the three stay in step.
            switch (foto)
            {
                case 1:
                    Incidente.Foto1Bytes = arreglo;
                    Image1 = image;
                    HasImage1 = true;
                    break;
                case 2:
                    Incidente.Foto2Bytes = arreglo;
                    Image2 = image;
                    HasImage2 = true;
                    break;
                case 3:
                    Incidente.Foto3Bytes = arreglo;
                    Image3 = image;
                    HasImage3 = true;
                    break;
                case 4:
                    Incidente.Foto4Bytes = arreglo;
                    Image4 = image;
                    HasImage4 = true;
                    break;
                // Any other foto value stores nothing, but the add step below still runs.
                default:
                    break;
            }
            // Example: after the main photo CurrentFoto is 1, and four add calls raise it to 2, 3,
            // 4 and 5. At 5 HasTdoFotos turns false, so no more photos can be added.
            if (add)
            {
                CurrentFoto++;
                if (CurrentFoto >= 5)
                    HasTdoFotos = false;
            }
        }

        /// <summary>
        /// Gallery version of the slot-filling overload. It has the same support and
        /// storage-permission checks as PickPicture and the same slot and counter handling as
        /// TakePicture(int, bool).
        /// </summary>
        public async Task PickPicture(int foto, bool add = false)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }
            var permisos = new Permisos();
            if (!await permisos.RevisaPermisosAlmacenamiento())
            {
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
            {
                return;
            }
            byte[] arreglo;
            using (file)
            using (var ms = new MemoryStream())
            {
                int count = 0;
                using (var s = file.GetStream()) s.CopyTo(ms);
                arreglo = ms.ToArray();
                while (count < 10)
                {
                    if (arreglo.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(ms);
                        arreglo = ms.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }
            // As with the camera overload, one ImageSource is built over the gallery bytes and
            // assigned to whichever slot the switch picks.
            var image = ImageSource.FromStream(() => new MemoryStream(arreglo));
            switch (foto)
            {
                case 1:
                    Incidente.Foto1Bytes = arreglo;
                    Image1 = image;
                    HasImage1 = true;
                    break;
                case 2:
                    Incidente.Foto2Bytes = arreglo;
                    Image2 = image;
                    HasImage2 = true;
                    break;
                case 3:
                    Incidente.Foto3Bytes = arreglo;
                    Image3 = image;
                    HasImage3 = true;
                    break;
                case 4:
                    Incidente.Foto4Bytes = arreglo;
                    Image4 = image;
                    HasImage4 = true;
                    break;
                default:
                    break;
            }
            // The counter rule is the same as in the camera overload: the fourth added photo
            // brings CurrentFoto to 5 and turns HasTdoFotos off.
            if (add)
            {
                CurrentFoto++;
                if (CurrentFoto >= 5)
                    HasTdoFotos = false;
            }
        }

        /// <summary>
        /// Each read of the getter builds a new RelayCommand. It always runs, and it checks its
        /// inputs inside the action instead of through a can-execute predicate.
        /// </summary>
        public RelayCommand GuardarIncidenteCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                    // Only SelectedArea is checked before Guardar. Guardar also reads
                    // SelectedZona.IdZona.
                    if (SelectedArea == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SeleccioneElAreaDelIncidente", ci), "OK");
                        return;
                    }
                    // An empty or whitespace-only description stops the save with an alert, and
                    // nothing is posted.
                    if (string.IsNullOrWhiteSpace(Incidente.Descripcion))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseUnaDescripción", ci), "OK");
                        return;
                    }
                    // Guardar handles its own errors with alerts, so nothing is caught here.
                    await Guardar();
                });
            }
        }
    }
}
