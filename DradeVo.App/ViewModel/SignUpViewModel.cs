/*
 * Handles self-registration: collects the user's details and an optional photo, checks the form,
 * then validates the entered action number with the server before submitting. The action-number
 * response picks the path. Code 1 submits at once, code 2 shows a NIP field and leaves submission
 * to RegistrarseNip, and -1 or an error stops with an alert. On success, credentials and zone go
 * into Settings, and the view is told to close through Close or a CloseNip change notification.
 * Both photo methods share the same read-and-store steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Entities;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DradeVo.App.Resources;
using System.Resources;
using Plugin.Multilingual;

namespace DradeVo.App.ViewModel
{
    class SignUpViewModel : VellaroViewModelBase
    {

        /// <summary>
        /// Set to true after a successful code-1 sign-up; the view learns of it through the change
        /// notification.
        /// </summary>
        private bool _close;
        /// <summary>
        /// Never assigned here; only its change notification is raised, after a successful NIP
        /// sign-up.
        /// </summary>
        public bool CloseNip { get; set; }
        private SignUpUser _user;
        private ImageSource _image;
        private bool _checkPicture;
        private bool _isVisibleNip;

        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        public SignUpUser User
        {
            get { return _user; }
            set
            {
                _user = value;
                RaisePropertyChanged("User");
            }
        }

        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }

        public bool CheckPicture
        {
            get { return _checkPicture; }
            set
            {
                _checkPicture = value;
                RaisePropertyChanged("CheckPicture");
            }
        }

        /// <summary>
        /// Zone returned by the action-number check on the code-2 path, kept for RegistrarseNip to
        /// send.
        /// </summary>
        public int IdZonaPadre { get; set; }

        public bool IsVisibleNip
        {
            get { return _isVisibleNip; }
            set
            {
                _isVisibleNip = value;
                RaisePropertyChanged("IsVisibleNip");
            }
        }

        public SignUpViewModel ()
        {
            IsLoading = false;

            CheckPicture = false;

            User = new SignUpUser();
        }

        /// <summary>
        /// Device support is checked before permissions, so a device without a usable camera gets
        /// an alert and no permission prompt. A denied permission or a cancelled capture returns
        /// quietly and leaves the current photo unchanged.
        /// </summary>
        public async Task TakePicture()
        {
            await CrossMedia.Current.Initialize();

            ResourceManager resmgr = new ResourceManager(typeof(AppResources).FullName, typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            var status = new Permisos();
            if (!await status.RevisaPermisosCamara())
            {
                return;
            }

            // Local function passed as the overlay provider; it returns null.
            object overlayHandler() => null;
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Front,
                CompressionQuality = 30, //Compresion para envio
                PhotoSize = PhotoSize.Small,
                OverlayViewProvider = overlayHandler
            });

            if (file == null)
                return;

            byte[] data;
            using (file)
            using (var m = new MemoryStream())
            {
                // Reads the photo stream once. If the data came back empty, each pass re-reads it
                // and pauses one second, up to ten passes, so an empty file can delay the method
                // by about ten seconds. Once data is non-empty, the remaining passes do nothing. m
                // is not reset, so a re-read appends to what was copied before, which is nothing
                // when that copy was empty.
                int i = 0;
                using (var s = file.GetStream()) s.CopyTo(m);
                data = m.ToArray();
                while (i < 10)
                {
                    if (data.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(m);
                        data = m.ToArray();
                        await Task.Delay(1000);
                    }
                    i++;
                }
            }

            // Foto keeps the raw bytes for the sign-up request. The image source opens a new
            // stream over the same array on each request, so the view can load it again.
            User.Foto = data;
            Image = ImageSource.FromStream(() => new MemoryStream(data));
            CheckPicture = true;
        }

        /// <summary>
        /// Same flow as TakePicture but for the gallery: support is checked before storage
        /// permission, and a cancelled pick returns without changing the photo.
        /// </summary>
        public async Task PickPicture()
        {
            ResourceManager resmgr = new ResourceManager(typeof(AppResources).FullName, typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
                return;
            }

            var status = new Permisos();
            if (!await status.RevisaPermisosAlmacenamiento())
            {
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                CompressionQuality = 30, //Compresion para envio
            });

            if (file == null)
                return;

            byte[] data;
            using (file)
            using (var m = new MemoryStream())
            {
                int i = 0;
                using (var s = file.GetStream()) s.CopyTo(m);
                data = m.ToArray();
                while (i < 10)
                {
                    if (data.Count() == 0)
                    {
                        using (var s = file.GetStream()) s.CopyTo(m);
                        data = m.ToArray();
                        await Task.Delay(1000);
                    }
                    i++;
                }
            }

            User.Foto = data;
            Image = ImageSource.FromStream(() => new MemoryStream(data));
            CheckPicture = true;
        }

        /// <summary>
        /// Each read builds a new command that awaits Registrarse.
        /// </summary>
        public RelayCommand RegistrarseCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await Registrarse();
                });
            }
        }

        public RelayCommand RegistrarseNipCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await RegistrarseNip();
                });
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: name, paternal surname, email, then
        /// the Password field. Password must equal the email ignoring case, so it acts as the email
        /// confirmation; values that differ only in letter case pass.
        /// </summary>
        public async Task Registrarse()
        {
            ResourceManager resmgr = new ResourceManager(typeof(AppResources).FullName, typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (string.IsNullOrWhiteSpace(User.Nombres))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("ElNombreEsObligatorio", ci), "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(User.ApellidoPaterno))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("ElApellidoEsObligatorio", ci), "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(User.Correo))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("CorreoNoVacio", ci), "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(User.Password))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeEscribirLaConfirmacionDelCorreo", ci), "OK");
                return;
            }

            if ( User.Correo.ToLower() != User.Password.ToLower() )
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("VerifiqueQueDatosDelCorreoSeanCorrectos", ci), "OK");
                return;
            }

            // The confirmation is cleared once checked, and IdTipo is set to 2 for every user
            // registered here.
            User.Password = "";
            User.IdTipo = 2;

            IsLoading = true;

            //Revisar numero de acción
            var accionModel = new NumeroAccionModel();

            // A failed check or code -1 ends here with the server's error text; IsLoading is reset
            // because it was set just above.
            var resultAccion = await accionModel.PostAsync(User.NumeroAccion);
            if ( resultAccion.Error || resultAccion.Result.Codigo == -1)
            {
				await Application.Current.MainPage.DisplayAlert("Error", resultAccion.ErrorDescription, "OK");
				IsLoading = false;
				return;
            }

            // Code 1 submits at once with an empty NIP, using the zone from the action check. On
            // success, the sign-up result becomes the stored zone and Close tells the view to
            // close.
            if ( resultAccion.Result.Codigo == 1 )
            {
                User.Nip = "";

				var model = new SignUpModel();
                User.IdZona = resultAccion.Result.IdZona;
                var result = await model.PostAsync(User);
				if (result.Error)
				{
					await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("RecibirasCodigoAccesoEnTuCorreoCuandoSeVerifique", ci), "OK");
					Settings.Registrado = true;
					Settings.User = User.Correo;
					Settings.Password = User.Password;
					Settings.IdZona = result.Result;
					Close = true;
				}
				IsLoading = false;
			}


            //Registrar Usuario con NIP
            if (resultAccion.Result.Codigo == 2)
            {
                IdZonaPadre = resultAccion.Result.IdZona;
                IsVisibleNip = true;
                IsLoading = false;
            }

        }

        /// <summary>
        /// Finishes the code-2 path and relies on Registrarse having stored IdZonaPadre; without
        /// that, the default 0 is sent as the zone.
        /// </summary>
        public async Task RegistrarseNip()
        {
            ResourceManager resmgr = new ResourceManager(typeof(AppResources).FullName, typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (string.IsNullOrWhiteSpace(User.Nip))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarElNIP", ci), "OK");
                return;
            }

            IsLoading = true;

            var model = new SignUpModel();
            User.IdZona = IdZonaPadre;
			var result = await model.PostAsync(User);
			if (result.Error)
			{
				await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
			}
			else
			{
				await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("TuCuentaSeHaActivadoCorrectamente", ci), "OK");
				Settings.Registrado = true;
				Settings.User = User.Correo;
                // A successful reply whose ErrorDescription is "MultiZona" skips storing the NIP
                // as password and skips the first-entry flag; any other success stores both.
                if (result.ErrorDescription != "MultiZona")
                {
                    Settings.Password = User.Nip;
                    Settings.FirstEnterNip = true;
                }
                Settings.IdZona = result.Result;
                Settings.Confirmado = true;

                // Only a change notification is raised; CloseNip keeps its value.
                RaisePropertyChanged("CloseNip");
			}
			// Reached after both outcomes, so the loading state is cleared whether or not the
			// sign-up succeeded.
			IsLoading = false;

		}


    }


}
