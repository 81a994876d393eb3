/*
 * Backs the screen for filing a new suggestion. The constructor creates empty Areas and Zonas and
 * a blank SugerenciaApp, then starts BuscarZonas to fill Zonas from ZonasUsuarioModel for
 * Settings.IdZona. TakePicture or PickPicture read a photo into Sugerencia.FotoBytes and expose it
 * through Image as a preview. GuardarIncidenteCommand checks that a description was entered and
 * then calls Guardar, which posts the suggestion and sets Close on success. Nothing in this class
 * adds items to Areas.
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
    public class NuevaSugerenciaViewModel : VellaroViewModelBase
    {
        private SugerenciaApp _sugerencia;
        private ImageSource _image;
        private ObservableCollection<Areas> _areas;
        private ObservableCollection<Zonas> _zonas;
        private bool _close;
        public SugerenciaApp Sugerencia { get { return _sugerencia; } set { _sugerencia = value; RaisePropertyChanged(nameof(Sugerencia)); } }
        public ImageSource Image { get { return _image; } set { _image = value; RaisePropertyChanged(nameof(Image)); } }
        public ObservableCollection<Areas> Areas { get { return _areas; } set { _areas = value; RaisePropertyChanged(nameof(Areas)); } }
        public ObservableCollection<Zonas> Zonas { get { return _zonas; } set { _zonas = value; RaisePropertyChanged(nameof(Zonas)); } }
        public bool Close { get { return _close; } set { _close = value; RaisePropertyChanged(nameof(Close)); } }

        public NuevaSugerenciaViewModel()
        {
            Areas = new ObservableCollection<Areas>();
            Zonas = new ObservableCollection<Zonas>();
            Sugerencia = new SugerenciaApp();
            // The constructor does not wait for this load, so Zonas is still empty when
            // construction returns.
            BuscarZonas();
        }

        public async Task BuscarZonas()
        {
            IsLoading = true;
            var recursos = new Models.ZonasUsuarioModel();
            var respuesta = await recursos.GetListAsync(Settings.IdZona, true);

            // Zonas and IsLoading are updated inside the main-thread callback, so an error alert
            // is awaited before IsLoading clears. Found zones are appended, so items already in
            // Zonas remain.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (respuesta.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", respuesta.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var a in respuesta.Result)
                    {
                        Zonas.Add(a);
                    }
                }
                // Raised on both the error and the success path, after any items were added.
                RaisePropertyChanged(nameof(Zonas));
                IsLoading = false;
            });
        }

        public async Task RecordAudio()
        {

        }

        public async Task Guardar()
        {
            // Strings come from the AppResources resource set in the assembly that holds
            // TranslateExtension, for the culture Plugin.Multilingual currently reports. GetString
            // returns null for a key it cannot find.
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            var recursos = new Models.SugerenciaModel();
            // Sugerencia is posted as it stands, including FotoBytes when a photo was taken; only
            // Descripcion is validated, and that check lives in the command.
            var respuesta = await recursos.PostAsync(Sugerencia);
            if (respuesta.Error)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), respuesta.ErrorDescription, "OK");
            }
            else
            {
                // The success alert has no title, and Close turns true only after the user
                // dismisses it.
                await Application.Current.MainPage.DisplayAlert(null, resmgr.GetString("SugerenciaReportadaExistosamente", ci), "OK");
                Close = true;
            }
            IsLoading = false;
        }

        public async Task TakePicture()
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            // Plugin.Media is initialized before its capability flags are read.
            await Plugin.Media.CrossMedia.Current.Initialize();

            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var permiso = new Permisos();

            // The camera permission is checked only after the hardware check passes; a false
            // result ends the method with no alert from this class.
            if (!await permiso.RevisaPermisosCamara())
                return;

            // Defaults to the rear camera, is not saved to the album, and uses compression quality
            // 30 at Medium size.
            var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(
                new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    CompressionQuality = 30,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
                });

            // A null result leaves Sugerencia and Image as they were.
            if (file == null)
                return;
            byte[] ByteBuffeImage;
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                int contador = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                ByteBuffeImage = memory.ToArray();

                // Exactly ten passes run, and only a pass that still sees an empty buffer re-reads
                // the stream and then waits one second. Example: the first read returns 0 bytes
                // and the re-read in pass 0 returns data, so one one-second delay occurs and the
                // other nine passes do nothing. If every read is empty, the loop waits ten seconds
                // and FotoBytes ends as an empty array.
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
            file.Dispose();
            Sugerencia.FotoBytes = ByteBuffeImage;
            // The factory builds a fresh MemoryStream over the same array on each call, so the
            // preview can be loaded again after an earlier stream has been consumed.
            ImageSource Imagen = ImageSource.FromStream(() => { return new MemoryStream(ByteBuffeImage); });
            Image = Imagen;
        }

        public async Task PickPicture()
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            await Plugin.Media.CrossMedia.Current.Initialize();

            // Only pick support is checked here; there is no camera check, and the storage
            // permission check comes next.
            if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }

            var permiso = new Permisos();
            if (!await permiso.RevisaPermisosAlmacenamiento())
                return;

            // Uses the same Medium size and quality 30 as TakePicture.
            var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(
                new Plugin.Media.Abstractions.PickMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 30
                });

            if (file == null)
                return;

            byte[] ByteBuffeImage;
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                int contador = 0;
                using (var s = file.GetStream()) s.CopyTo(memory);
                ByteBuffeImage = memory.ToArray();

                // The same ten-pass retry as TakePicture applies to the picked file.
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
            file.Dispose();
            Sugerencia.FotoBytes = ByteBuffeImage;
            ImageSource Imagen = ImageSource.FromStream(() => { return new MemoryStream(ByteBuffeImage); });
            Image = Imagen;
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand. The command only validates the
        /// input and then delegates the posting to Guardar.
        /// </summary>
        public RelayCommand GuardarIncidenteCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                    // A blank or whitespace-only Descripcion stops the save before IsLoading is
                    // set.
                    if (string.IsNullOrWhiteSpace(Sugerencia.Descripcion))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseUnaDescripción", ci), "OK");
                        return;
                    }
                    await Guardar();
                });
            }
        }
    }
}
