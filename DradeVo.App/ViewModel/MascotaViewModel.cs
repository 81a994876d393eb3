/*
 * Backs a form that creates or edits a pet record, held in Mascota as a RegistrosUser. Passing an
 * id to the constructor selects edit mode: the id is stored, Buscar starts without being awaited,
 * and the loaded data arrives later through property notices. Photos come from the camera or the
 * gallery and are read fully into a byte array. That array is stored on Mascota.Foto_1 and shown
 * through Image. GuardarCommand checks the required fields before Guardar posts the record, and
 * only a new record is announced over MessagingCenter.
 */
namespace DradeVo.App.ViewModel
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using DradeVo.App.Entities;
    using DradeVo.App.Models;
    using DradeVo.App.Helpers;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Xamarin.Forms;
    using System.Resources;
    using System.Reflection;

    public class MascotaViewModel : VellaroViewModelBase
    {
        #region Atributos

        private RegistrosUser _mascota;
        /// <summary>
        /// Zero means a new record. Guardar checks this value to decide whether to send
        /// "MascotaRegistrada".
        /// </summary>
        private long IdRegistro = 0;
        private string _pageTitle;
        private bool _hasImage;
        private ImageSource _image;
        /// <summary>
        /// Buscar sets HasIdentificador and HasFileCertificado from the loaded record. In create
        /// mode both stay false.
        /// </summary>
        private bool _hasIdentificador;
        private bool _hasFileCertificado;

        #endregion

        #region Propiedades

        public RegistrosUser Mascota
        {
            set
            {
                _mascota = value;
                RaisePropertyChanged(nameof(Mascota));
            }
            get => _mascota;
        }

        public string PageTitle
        {
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(nameof(PageTitle));
            }
            get => _pageTitle;
        }

        public bool HasImage
        {
            set
            {
                _hasImage = value;
                RaisePropertyChanged(nameof(HasImage));
            }
            get => _hasImage;
        }

        public bool HasIdentificador
        {
            set
            {
                _hasIdentificador = value;
                RaisePropertyChanged(nameof(HasIdentificador));
            }
            get => _hasIdentificador;
        }

        public bool HasFileCertificado
        {
            set
            {
                _hasFileCertificado = value;
                RaisePropertyChanged(nameof(HasFileCertificado));
            }
            get => _hasFileCertificado;
        }

        public ImageSource Image
        {
            set
            {
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
            get => _image;
        }

        #endregion

        #region Constructores

        /// <summary>
        /// A null idRegistro selects create mode. In edit mode Buscar is started but not awaited,
        /// so the constructor returns while Mascota is still the empty placeholder. The placeholder
        /// is replaced when the load finishes.
        /// </summary>
        public MascotaViewModel(long? idRegistro = null)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // Gives bindings and GuardarCommand a non-null record before any load completes.
            Mascota = new RegistrosUser();

            if (idRegistro != null)
            {
                IdRegistro = idRegistro.Value;
                Buscar();
                PageTitle = resmgr.GetString("EditarMascota", ci);
                HasImage = true;
            }
            else
            {
                PageTitle = resmgr.GetString("RegistrarMascota", ci);
                HasImage = false;
            }            
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Loads the record by IdRegistro and applies the result on the main thread, because bound
        /// properties must change there and the code after the await may run on another thread.
        /// IsLoading is cleared inside that callback, so it stays true until the UI update has run.
        /// </summary>
        public async Task Buscar()
        {
            IsLoading = true;

            var model = new MascotasModel();
            var res = await model.GetAsync(IdRegistro);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", res.ErrorDescription, "OK");
                }
                else
                {
                    Mascota = res.Result;
                    // A non-empty Certificado or UrlCertificado sets the matching flag. Null and
                    // empty strings both count as absent.
                    HasIdentificador = String.IsNullOrEmpty(res.Result.Certificado) ? false : true;
                    HasFileCertificado = String.IsNullOrEmpty(res.Result.UrlCertificado) ? false : true;
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Steps, in order: initialize the media plugin, check that a camera exists, check camera
        /// permission, take a medium-size photo at quality 30, then read it into memory. Every
        /// early return leaves Mascota, Image and HasImage unchanged.
        /// </summary>
        public async Task TakePicture()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var permisos = new Helpers.Permisos();
            if (!await permisos.RevisaPermisosCamara())
                return;

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium
            });

            // The file is null when the user cancels the capture, and nothing is changed in that
            // case.
            if (file == null)
            {
                return;
            }

            byte[] fileBytes = null;
            using (var memoryStream = new System.IO.MemoryStream())
            {
                // The loop always makes ten passes. It re-reads the file and waits one second only
                // while the buffer is still empty. An empty first read is therefore retried up to
                // ten times, about ten seconds, while a non-empty read passes through with no
                // delay. If every read stays empty, Foto_1 becomes a zero-length array.
                var counter = 0;
                using (var photoStream = file.GetStream()) photoStream.CopyTo(memoryStream);
                fileBytes = memoryStream.ToArray();
                while (counter < 10)
                {
                    if (fileBytes.Count() == 0)
                    {
                        using (var retryStream = file.GetStream()) retryStream.CopyTo(memoryStream);
                        fileBytes = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    counter++;
                }
            }
            // The file is disposed only after the copy, because the loop may still reopen its
            // stream.
            file.Dispose();

            // Foto_1 carries the bytes to Guardar. Image reads the same array but opens a fresh
            // MemoryStream each time the image source asks, so it can be read more than once.
            Mascota.Foto_1 = fileBytes;
            var img = ImageSource.FromStream(() =>
            {
                return new System.IO.MemoryStream(fileBytes);
            });
            Image = img;

            HasImage = true;
        }

        /// <summary>
        /// Follows the same pipeline as TakePicture, but the photo comes from the gallery. It is
        /// gated on pick support and storage permission instead of camera availability. When
        /// picking is unsupported, the alert shows the permissions message.
        /// </summary>
        public async Task PickPicture()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
                return;
            }

            var permisos = new Helpers.Permisos();
            if (!await permisos.RevisaPermisosAlmacenamiento())
                return;

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
            {
                return;
            }

            // Uses the same read-and-retry as TakePicture: ten passes, with one-second waits only
            // while the buffer is empty.
            byte[] fileBytes = null;
            using (var memoryStream = new System.IO.MemoryStream())
            {
                var counter = 0;
                using (var photoStream = file.GetStream()) photoStream.CopyTo(memoryStream);
                fileBytes = memoryStream.ToArray();
                while (counter < 10)
                {
                    if (fileBytes.Count() == 0)
                    {
                        using (var retryStream = file.GetStream()) retryStream.CopyTo(memoryStream);
                        fileBytes = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    counter++;
                }
            }
            file.Dispose();

            Mascota.Foto_1 = fileBytes;
            var img = ImageSource.FromStream(() =>
            {
                return new System.IO.MemoryStream(fileBytes);
            });
            Image = img;

            HasImage = true;
        }

        /// <summary>
        /// Posts the current Mascota after forcing both entry and exit flags on and the record type
        /// to 41. These values overwrite whatever the form or the loaded record held. The local
        /// mascota is the same reference, so Mascota itself is changed.
        /// </summary>
        public async Task Guardar()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new MascotasModel();
            var mascota = Mascota;
            mascota.PermitirSalida = true;
            mascota.PermitirEntrada = true;
            mascota.IdTipoRegistro = 41;
            var res = await model.PostAsync(mascota);
            // Handles the result on the main thread. The success alert is awaited before the
            // message is sent, so subscribers react only after the user dismisses it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res.Error)
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), res.ErrorDescription, "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("LaMascotaSeRegistroManeraExitosa", ci), "OK");
                    // Only create mode, where IdRegistro is 0, broadcasts "MascotaRegistrada".
                    // Edits show the success alert without notifying anyone.
                    if (IdRegistro == 0)
                    {
                        MessagingCenter.Send(this, "MascotaRegistrada");
                    }
                }
                IsLoading = false;
            });
        }

        #endregion

        #region RelayCommands

        /// <summary>
        /// A new RelayCommand is built on every get. Validation checks name, then vaccines, then
        /// photo, and stops with an alert at the first failure.
        /// </summary>
        public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    if (string.IsNullOrWhiteSpace(Mascota.Nombre))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseElNombreDeLaMascota", ci), "OK");
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(Mascota.Vacunas))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseLasVacunasConLasQueCuentaSuMascota", ci), "OK");
                        return;
                    }

                    // The photo check passes if new bytes exist in Foto_1 or the record already
                    // has a Foto1 string. An edited record can therefore keep its stored photo
                    // without a new one being taken.
                    if (Mascota.Foto_1 == null && string.IsNullOrWhiteSpace(Mascota.Foto1))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("AgregeUnaFotoDeLaMascota", ci), "OK");
                        return;
                    }

                    await Guardar();
                });
            }
        }

        #endregion
    }
}
