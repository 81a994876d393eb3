/*
 * Backs the form for registering an authorized access. The constructor sets Fecha to today, shows
 * the service list, hides the free-text provider field and creates an empty AccesosAutorizados. It
 * then starts BuscarZonas, which fills Zonas with entries from TipoServicioModel.
 * BuscarProveedores loads the entries for the chosen SelectedServicio into Proveedores.
 * TakePicture and PickPicture store a photo in Acceso.Foto and expose it as Image.
 * GuardarEventoCommand validates the service, provider and description, copies the chosen ids into
 * Acceso and posts it; on success it sends a MessagingCenter message and sets Close.
 */
using DradeVo.App.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using DradeVo.App.Entities;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Reflection;

namespace DradeVo.App.ViewModel
{
    public class NuevoAccesoAutViewModel : VellaroViewModelBase
    {
        private string _fechaInicioText;
        /// <summary>
        /// Backing field of Fecha, which the constructor sets to today's date.
        /// </summary>
        private DateTime _maxFechaFinal;
        private ImageSource _image;
        private ObservableCollection<CatalogoTpoServicio> _proveedores;
        private ObservableCollection<CatalogoTpoServicio> _servicios;
        private CatalogoTpoServicio _servicio;
        private CatalogoTpoServicio _proveedor;
        /// <summary>
        /// Holds the chosen provider entry; the save command copies its Id into
        /// Acceso.IdTipoProveedor.
        /// </summary>
        private CatalogoTpoServicio _selectedArea;
        private CatalogoTpoServicio _selectedServicio;
        /// <summary>
        /// Backs IsVisibleOtroServicio, which starts false while IsVisibleListServicio starts true;
        /// nothing in this class changes either flag after construction.
        /// </summary>
        private bool isVisibleOtro;
        private bool isVisibleListaServicio;
        private bool _close;
        private AccesosAutorizados _acceso;
        private AutAccesosViewModel _mod;

        public bool Close
        {
            get { return _close; }
            set { _close = value; RaisePropertyChanged(nameof(Close)); }
        }
        public AccesosAutorizados Acceso
        {
            get { return _acceso; }
            set { _acceso = value; RaisePropertyChanged(nameof(Acceso)); }
        }
        public bool IsVisibleOtroServicio
        {
            get { return isVisibleOtro; }
            set { isVisibleOtro = value; RaisePropertyChanged(nameof(IsVisibleOtroServicio)); }
        }
        public bool IsVisibleListServicio
        {
            get { return isVisibleListaServicio; }
            set { isVisibleListaServicio = value; RaisePropertyChanged(nameof(IsVisibleListServicio)); }
        }
        public ImageSource Image { get { return _image; } set { _image = value; RaisePropertyChanged(nameof(Image)); } }
        public string FechaInicioText { get { return _fechaInicioText; } set { _fechaInicioText = value; RaisePropertyChanged(nameof(FechaInicioText)); } }
        public CatalogoTpoServicio SelectedArea { get { return _selectedArea; } set { _selectedArea = value; RaisePropertyChanged(nameof(SelectedArea)); } }
        public CatalogoTpoServicio Servicio { get { return _servicio; } set { _servicio = value; RaisePropertyChanged(nameof(Servicio)); } }
        public CatalogoTpoServicio Proveedor { get { return _proveedor; } set { _proveedor = value; RaisePropertyChanged(nameof(Proveedor)); } }
        public CatalogoTpoServicio SelectedServicio { get { return _selectedServicio; } set { _selectedServicio = value; RaisePropertyChanged(nameof(SelectedServicio)); } }
        public DateTime Fecha { get { return _maxFechaFinal; } set { _maxFechaFinal = value; RaisePropertyChanged(nameof(Fecha)); } }
        public ObservableCollection<CatalogoTpoServicio> Proveedores { get { return _proveedores; } set { _proveedores = value; RaisePropertyChanged(nameof(Proveedores)); } }
        /// <summary>
        /// Backed by _servicios and filled with the CatalogoTpoServicio entries returned by
        /// TipoServicioModel.GetListAsync.
        /// </summary>
        public ObservableCollection<CatalogoTpoServicio> Zonas { get { return _servicios; } set { _servicios = value; RaisePropertyChanged(nameof(Zonas)); } }

        public NuevoAccesoAutViewModel()
        {
            Fecha = DateTime.Today;
            IsLoading = false;
            IsVisibleOtroServicio = false;
            IsVisibleListServicio = true;
            Acceso = new AccesosAutorizados();
            Proveedores = new ObservableCollection<CatalogoTpoServicio>();
            Zonas = new ObservableCollection<CatalogoTpoServicio>();
            // Started without waiting, so the constructor returns while Zonas is still empty.
            BuscarZonas();
        }
        public async Task BuscarZonas()
        {
            IsLoading = true;
            var mod = new TipoServicioModel();
            var result = await mod.GetListAsync();

            // Items are added and IsLoading is cleared on the UI thread, and IsLoading stays true
            // until any error alert is dismissed. Zonas is never cleared here, so each call
            // appends the full result again.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var a in result.Result)
                    {
                        Zonas.Add(a);
                    }
                }

                RaisePropertyChanged(nameof(Zonas));
                IsLoading = false;
            });
        }
        /// <summary>
        /// Precondition: SelectedServicio must be non-null, because its Id is read directly with no
        /// null check.
        /// </summary>
        public async Task BuscarProveedores()
        {
            IsLoading = true;
            // A new, empty collection replaces the old one before the request, so providers from
            // an earlier service never mix with the new results; bindings see the swap through the
            // property's change notification.
            Proveedores = new ObservableCollection<CatalogoTpoServicio>();
            var mod = new TipoServicioModel();
            // Called with the Id of the currently selected service.
            var result = await mod.GetListIdTipoAsync(SelectedServicio.Id);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var a in result.Result)
                    {
                        Proveedores.Add(a);
                    }
                }

                RaisePropertyChanged(nameof(Proveedores));
                IsLoading = false;
            });
        }
        public async Task TakePicture()
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            await Plugin.Media.CrossMedia.Current.Initialize();

            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var permiso = new Permisos();

            if (!await permiso.RevisaPermisosCamara())
                return;

            // Defaults to the rear camera, is not saved to the album, and uses compression quality
            // 30 at Medium size, the same size and quality as PickPicture.
            var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(
                new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    CompressionQuality = 30,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
                });

            // A null result leaves Acceso.Foto and Image unchanged.
            if (file == null)
                return;
            byte[] ByteBuffeImage;
            // The stacked using blocks dispose the MediaFile and the MemoryStream when the loop
            // ends, after ToArray has already copied the bytes out.
            using (file)
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                int contador = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                ByteBuffeImage = memory.ToArray();

                // Ten passes run, and a pass re-reads and waits one second only while the buffer
                // is still empty. Example: 0 bytes on the first read and data on the re-read gives
                // one second of total delay; no data at all gives ten seconds and an empty
                // Acceso.Foto. Because memory is still empty whenever a re-read happens, the array
                // holds exactly one copy of the data.
                while (contador < 10)
                {
                    if (ByteBuffeImage.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memory);
                        ByteBuffeImage = memory.ToArray();
                        await Task.Delay(1000);
                    }
                    contador++;
                }
            }
            Acceso.Foto = ByteBuffeImage;
            // Each call of the factory returns a new stream over the same array, so the preview
            // can reload.
            ImageSource Imagen = ImageSource.FromStream(() => { return new MemoryStream(ByteBuffeImage); });
            Image = Imagen;
        }

        public async Task PickPicture()
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            await Plugin.Media.CrossMedia.Current.Initialize();

            // Only pick support is checked before the storage permission.
            if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }

            var permiso = new Permisos();
            if (!await permiso.RevisaPermisosAlmacenamiento())
                return;

            var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(
                new Plugin.Media.Abstractions.PickMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 30
                });

            if (file == null)
                return;

            byte[] ByteBuffeImage;
            using (file)
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                int contador = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                ByteBuffeImage = memory.ToArray();

                // Same ten-pass empty-buffer retry as in TakePicture.
                while (contador < 10)
                {
                    if (ByteBuffeImage.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(memory);
                        ByteBuffeImage = memory.ToArray();
                        await Task.Delay(1000);
                    }
                    contador++;
                }
            }
            Acceso.Foto = ByteBuffeImage;
            ImageSource Imagen = ImageSource.FromStream(() => { return new MemoryStream(ByteBuffeImage); });
            Image = Imagen;
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public RelayCommand GuardarEventoCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                    // Checks run in order: service, then provider, then description. The first
                    // failing check shows an alert and returns before IsLoading is set.
                    if (SelectedServicio == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Seleccione un servicio.", "OK");
                        return;
                    }
                    // A provider counts as given when a list entry is selected or
                    // OtroTipoProveedor is non-null; an empty string in OtroTipoProveedor passes
                    // this check.
                    if (SelectedArea == null && Acceso.OtroTipoProveedor == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Seleccione un proveedor.", "OK");
                        return;
                    }
                    // A selected list entry overwrites IdTipoProveedor. When only
                    // OtroTipoProveedor is filled, IdTipoProveedor keeps whatever value Acceso
                    // already held.
                    if (SelectedArea != null)
                    {
                        Acceso.IdTipoProveedor = SelectedArea.Id;
                    }
                    if (string.IsNullOrWhiteSpace(Acceso.Descripcion))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseUnaDescripción", ci), "OK");
                        return;
                    }
                    IsLoading = true;
                    var recurso = new TipoServicioModel();
                    if (SelectedServicio == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Seleccione un servicio.", "Ok");
                        return;
                    }
                    // IdTipo is copied from SelectedServicio just before posting, so the latest
                    // selection is the one sent.
                    Acceso.IdTipo = SelectedServicio.Id;
                    var respuesta = await recurso.PostAsync(Acceso);
                    if (respuesta.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", respuesta.ErrorDescription, "OK");
                    }
                    else
                    {
                        // The title comes from the resources, while the body text is a fixed
                        // literal.
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), "La información se registro correctamente.Validez Máxima 48 Hrs.", "OK");
                        // Sends "GuardadoAcceso" with the value true to subscribers listening for
                        // NuevoAccesoAutViewModel senders. The sender passed is a newly
                        // constructed instance, not this one, and constructing it starts its own
                        // BuscarZonas load.
                        MessagingCenter.Send<NuevoAccesoAutViewModel, bool>(new NuevoAccesoAutViewModel(), "GuardadoAcceso", true);
                        // Set only after the alert is dismissed and the message has been sent.
                        Close = true;
                    }
                    // Clears IsLoading after either outcome of the post.
                    IsLoading = false;
                });
            }
        }
    }
}
