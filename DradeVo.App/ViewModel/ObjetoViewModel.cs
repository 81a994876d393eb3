/*
 * Creates or edits a RegistrosUser held in Objeto, with up to three photos and a portador given
 * either as IdRegistroPortador or as NombrePortador. Passing an id switches to edit mode, sets the
 * edit title and starts Buscar to load the record; with no id the blank record stays and the
 * register title is used. Either way the constructor also starts BuscarPersonal, and neither load
 * is awaited. Photos from camera or gallery go into Foto_1 to Foto_3 and Image1 to Image3 by slot
 * number, and GuardarCommand validates the record before Guardar posts it through PersonalModel.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradeVo.App.ViewModel
{
    public class ObjetoViewModel : VellaroViewModelBase
    {
        private RegistrosUser _objeto;
        public RegistrosUser Objeto
        {
            get => _objeto;
            set
            {
                _objeto = value;
                RaisePropertyChanged(nameof(Objeto));
            }
        }

        /// <summary>
        /// Stays 0 when the constructor gets no id; Guardar uses that 0 to tell a new registration
        /// from an edit.
        /// </summary>
        private long IdRegistro;
        private string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(nameof(PageTitle));
            }
        }

        private ImageSource _image1;
        public ImageSource Image1
        {
            get => _image1;
            set
            {
                _image1 = value;
                RaisePropertyChanged(nameof(Image1));
            }
        }

        private ImageSource _image2;
        public ImageSource Image2
        {
            get => _image2;
            set
            {
                _image2 = value;
                RaisePropertyChanged(nameof(Image2));
            }
        }

        private ImageSource _image3;
        public ImageSource Image3
        {
            get => _image3;
            set
            {
                _image3 = value;
                RaisePropertyChanged(nameof(Image3));
            }
        }

        /// <summary>
        /// Filled by BuscarPersonal; an error leaves an empty list, though it stays null until the
        /// request returns. Setting it raises no property change.
        /// </summary>
        public List<RegistrosUser> Personal { get; set; }


        private bool _hasImage1;
            

        private bool _hasImage2;

        private bool _hasImage3;

        /// <summary>
        /// Set once in the constructor from whether an id was given; nothing here changes it later.
        /// </summary>
        public bool EditMode { get; set; }

        public ObjetoViewModel(long? idRegistro = null)
        {
            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Starts blank so bindings have a target before Buscar, if any, returns.
            Objeto = new RegistrosUser();

            // An explicit 0 still counts as an id here: edit mode is set, but IdRegistro stays 0,
            // so Guardar treats the save as new.
            if (idRegistro != null)
            {
                IdRegistro = idRegistro.Value;
                PageTitle = resmgr.GetString("EditarObjeto", ci);
                EditMode = true;
                Buscar();
            }
            else
            {
                EditMode = false;
                PageTitle = resmgr.GetString("RegistrarObjeto", ci);
            }

            BuscarPersonal();
        }

        /// <summary>
        /// Loads the record for IdRegistro and, on success, replaces Objeto wholesale on the main
        /// thread, so any photos or fields set before the load finishes are discarded.
        /// </summary>
        public async Task Buscar()
        {
            IsLoading = true;

            var objetosModel = new ObjetosModel();
            var result = await objetosModel.GetAsync(IdRegistro);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    Objeto = result.Result;
                    
                }

                IsLoading = false;
            });
        }

        /// <summary>
        /// Fetches the list with the fixed argument 40 and assigns it directly, without switching
        /// to the main thread.
        /// </summary>
        public async Task BuscarPersonal()
        {
            var personalModel = new PersonalModel();
            var result = await personalModel.GetAsync(40);

            if (result.Error)
                Personal = new List<RegistrosUser>();
            else
                Personal = result.Result;
        }

        /// <summary>
        /// numeroImagen selects the slot: 1, 2 or 3. Any other value still takes and reads the
        /// photo but stores it nowhere. Camera availability is checked before
        /// Permisos.RevisaPermisosCamara, and a denied permission or cancelled capture returns
        /// silently.
        /// </summary>
        public async Task TakePicture(int numeroImagen)
        {

            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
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
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
            {
                return;
            }


            byte[] bytes;
            // The using on file disposes the media file after the bytes are read, including if
            // reading throws.
            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int count = 0;
                using (var fileStream = file.GetStream())
                    fileStream.CopyTo(memoryStream);
                bytes = memoryStream.ToArray();

                // Always counts to 10; a non-empty first read makes each pass a no-op, while an
                // empty read is retried up to ten times, one second apart.
                while (count < 10)
                {
                    if (bytes.Count() == 0)
                    {
                        using (var fileStream = file.GetStream())
                            fileStream.CopyTo(memoryStream);
                        bytes = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }

                    count += 1;
                }
            }

            // One ImageSource over the shared bytes; its factory opens a fresh stream for each
            // load.
            var image = ImageSource.FromStream(() => new MemoryStream(bytes));


            // For example, numeroImagen 2 writes Foto_2 and Image2 and leaves the other two slots
            // unchanged.
            switch (numeroImagen)
            {
                case 1:
                    Objeto.Foto_1 = bytes;
                    Image1 = image;
                    break;
                case 2:
                    Objeto.Foto_2 = bytes;
                    Image2 = image;
                    break;
                case 3:
                    Objeto.Foto_3 = bytes;
                    Image3 = image;
                    break;

                default:
                    break;
            }

            // Raised by hand because assigning a photo inside Objeto does not go through the
            // Objeto setter.
            RaisePropertyChanged("Objeto");
        }

        /// <summary>
        /// Gallery counterpart of TakePicture with the same slot rules; it checks
        /// IsPickPhotoSupported, then storage permission through
        /// Permisos.RevisaPermisosAlmacenamiento.
        /// </summary>
        public async Task PickPicture(int numeroImagen)
        {

            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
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

            byte[] bytes;
            using (file)
            using (var memoryStream = new MemoryStream())
            {
                int count = 0;
                using (var fileStream = file.GetStream())
                    fileStream.CopyTo(memoryStream);
                bytes = memoryStream.ToArray();

                // Same bounded retry as in TakePicture: up to ten re-reads one second apart, only
                // while the array is empty.
                while (count < 10)
                {
                    if (bytes.Count() == 0)
                    {
                        using (var fileStream = file.GetStream())
                            fileStream.CopyTo(memoryStream);
                        bytes = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }

                    count += 1;
                }
            }

            var image = ImageSource.FromStream(() => new MemoryStream(bytes));


            switch (numeroImagen)
            {
                case 1:
                    Objeto.Foto_1 = bytes;
                    Image1 = image;
                    break;
                case 2:
                    Objeto.Foto_2 = bytes;
                    Image2 = image;
                    break;
                case 3:
                    Objeto.Foto_3 = bytes;
                    Image3 = image;
                    break;

                default:
                    break;
            }

            RaisePropertyChanged("Objeto");
        }

        /// <summary>
        /// Posts through PersonalModel.PostAsync, while Buscar reads through ObjetosModel. Before
        /// posting, every save, whether new or edited, sets IdTipoRegistro to 42 and both
        /// PermitirEntrada and PermitirSalida to true.
        /// </summary>
        async public Task Guardar()
        {
            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var objetosModel = new PersonalModel();
            Objeto.IdTipoRegistro = 42;
            Objeto.PermitirEntrada = true;
            Objeto.PermitirSalida = true;

            var result = await objetosModel.PostAsync(Objeto);

            // Result handling runs on the main thread; IsLoading clears only after the alert is
            // dismissed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElObjetoSeRegistroManeraExitosa", ci), "OK");
                    // Only saves that started without an id announce ObjetoRegistrado; edits show
                    // the same success alert but send nothing.
                    if (IdRegistro == 0)
                        MessagingCenter.Send(this, "ObjetoRegistrado");
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Re-fetches using the current IdRegistro; Buscar is started and not awaited, so the
        /// command returns at once.
        /// </summary>
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(
                    async () =>
                    {
                        Buscar();
                    }
                );
            }
        }
            /// <summary>
            /// Checks in order: a non-blank Nombre; a portador given either by IdRegistroPortador
            /// or by a non-blank NombrePortador; and a first photo present either as new bytes in
            /// Foto_1 or as a non-blank Foto1 value. The first failure shows its alert; only when
            /// all pass is Guardar started, without awaiting.
            /// </summary>
            public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(
                    async () =>
                    {
                        var resmgr = new System.Resources.ResourceManager
                 ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                        var ci = CrossMultilingual.Current.CurrentCultureInfo;

                        if (string.IsNullOrWhiteSpace(Objeto.Nombre))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("IngreseElNombreDelObjeto", ci), "OK");
                        }
                        else if (!Objeto.IdRegistroPortador.HasValue && string.IsNullOrWhiteSpace(Objeto.NombrePortador))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarPortador", ci), "Ok");
                        }
                        else if (Objeto.Foto_1==null && string.IsNullOrWhiteSpace(Objeto.Foto1))
                            await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("AgregeAlMenosImagenDeSuObjeto", ci), "OK");
                        else
                            Guardar();
                    }, false
                );
            }
        }

    }
}
