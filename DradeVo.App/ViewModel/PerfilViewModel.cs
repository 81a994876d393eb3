/*
 * Loads and edits the current user's profile. The constructor starts Buscar without awaiting it;
 * Buscar fetches the profile and replaces User on the main thread. TakePicture and PickPicture get
 * a photo from the camera or the gallery after checking device support and permissions. They copy
 * it into bytes stored on User.Foto and expose it as the Image preview. Guardar checks the
 * required name fields and posts the whole User, photo included, and GuardarCommand runs it.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class PerfilViewModel : VellaroViewModelBase
    {
        ProfileUser _user;
        ImageSource _image;

        /// <summary>
        /// Starts as an empty profile so bindings have an object. Buscar replaces it with the
        /// loaded one.
        /// </summary>
        public ProfileUser User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                RaisePropertyChanged("User");
            }
        }

        /// <summary>
        /// Preview of a newly taken or picked photo only; Buscar never sets it.
        /// </summary>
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

        public PerfilViewModel()
        {
            this.User = new ProfileUser();

            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            PerfilModel model = new PerfilModel();
            var response = await model.GetAsync();
            // The alert and the User assignment run on the main thread, and IsLoading is cleared
            // there once either path finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                }
                else
                {
                    this.User = response.Result;
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// If the camera is unavailable, the user sees an alert. If permission is denied or the
        /// capture is cancelled, the method returns silently. User and Image change only when a
        /// photo is obtained.
        /// </summary>
        public async Task TakePicture()
        {
            

            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // The media plugin must be initialized before its capability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var p = new Permisos();
            var permisos = await p.RevisaPermisosCamara();
            if (!permisos)
            {
                return;
            }

            // Uses the front camera, does not save to the album, and sets compression quality 40
            // with a custom size of 40.
            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Front,
                CompressionQuality = 40,
                PhotoSize = PhotoSize.Custom,
                CustomPhotoSize = 40
            });

            // A cancelled capture yields null and leaves the profile unchanged.
            if (file == null)
                return;

            byte[] photo;
            using (var memoryStream = new System.IO.MemoryStream())
            {
                int waitCounter = 0;
                using (var fileStream = file.GetStream()) fileStream.CopyTo(memoryStream);
                photo = memoryStream.ToArray();

                // Runs exactly ten iterations. Only while the copied bytes are empty does an
                // iteration reread the file into the same stream and wait one second. If the first
                // read produced bytes, all ten iterations do nothing.
                while (waitCounter < 10)
                {
                    if (photo.Count() == 0)
                    {
                        using (var retryStream = file.GetStream()) retryStream.CopyTo(memoryStream);
                        photo = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    waitCounter++;
                }

                
            }
            file.Dispose();

            // Setting Foto makes Guardar send the new photo. The preview factory wraps the same
            // bytes in a new stream each time it is called.
            this.User.Foto = photo;
            Image = ImageSource.FromStream(() => new System.IO.MemoryStream(photo));
        }

        /// <summary>
        /// Same flow as TakePicture, but it checks pick support and storage permission and takes a
        /// medium-size gallery image at quality 30.
        /// </summary>
        public async Task PickPicture()
        {
            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
                return;
            }

            var p = new Permisos();
            var permisos = await p.RevisaPermisosAlmacenamiento();
            if (!permisos)
            {
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (file == null)
                return;

            byte[] photo;
            using (var memoryStream = new System.IO.MemoryStream())
            {
                int waitCounter = 0;
                using (var fileStream = file.GetStream()) fileStream.CopyTo(memoryStream);
                photo = memoryStream.ToArray();

                while (waitCounter < 10)
                {
                    if (photo.Count() == 0)
                    {
                        using (var retryStream = file.GetStream()) retryStream.CopyTo(memoryStream);
                        photo = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    waitCounter++;
                }

                
            }
            file.Dispose();

            this.User.Foto = photo;
            Image = ImageSource.FromStream(() => new System.IO.MemoryStream(photo));
        }

        /// <summary>
        /// Nombres and ApellidoPaterno must be non-blank; whitespace alone is rejected. Validation
        /// alerts appear before IsLoading is set, so no loading state shows for them.
        /// </summary>
        public async Task Guardar()
        {
            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            if (string.IsNullOrWhiteSpace(this.User.Nombres))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("ElNombreEsObligatorio", ci), "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(this.User.ApellidoPaterno))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("ElApellidoEsObligatorio", ci), "OK");
                return;
            }

            IsLoading = true;
            PerfilModel model = new PerfilModel();
            var response = await model.PostAsync(this.User);
            if (response.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", resmgr.GetString("LosDatosSeGuardaronConExito", ci), "OK");
            }
            IsLoading = false;
        }

        /// <summary>
        /// Each read creates a new command that awaits Guardar.
        /// </summary>
        public RelayCommand GuardarCommand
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
