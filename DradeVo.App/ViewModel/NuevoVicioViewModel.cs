/*
 * Builds an IncidenteApp and submits it through ViciosOcultosModel with a ZonaCasa, a Falla, a
 * description and an optional photo. The constructor starts loading the ZonasCasa and Fallas
 * catalogs without awaiting. The user then picks from them and attaches a photo by camera or
 * gallery, and GuardarIncidenteCommand validates the three required fields before Guardar posts.
 * Guardar copies the chosen catalog names into the incident, and on success broadcasts
 * GuardadoIncidente through MessagingCenter and sets Close. Both photo paths store the same bytes
 * in Incidente.FotoBytes and in Image for preview.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class NuevoVicioViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// The record sent by Guardar; its ZonaCasa and Falla are filled from the selections only
        /// at save time.
        /// </summary>
        IncidenteApp _incidente;
        ImageSource _image;
        List<Catalogo> _zonasCasa;
        Catalogo _selectedZonaCasa;
        List<Catalogo> _fallas;
        Catalogo _selectedFalla;
        Areas _selectedArea;
        Zonas _selectedZona;
        /// <summary>
        /// Set to true only after a successful save; the property change is the signal that the
        /// form is done.
        /// </summary>
        bool _close;


        public IncidenteApp Incidente
        {
            get { return _incidente; }
            set
            {
                _incidente = value;
                RaisePropertyChanged("Incidente");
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
        public List<Catalogo> ZonasCasa
        {
            get { return _zonasCasa; }
            set
            {
                _zonasCasa = value;
                RaisePropertyChanged("ZonasCasa");
            }
        }

        public Catalogo SelectedZonaCasa
        {
            get { return _selectedZonaCasa; }
            set
            {
                _selectedZonaCasa = value;
                RaisePropertyChanged("SelectedZonaCasa");
            }
        }

        public List<Catalogo> Fallas
        {
            get { return _fallas; }
            set
            {
                _fallas = value;
                RaisePropertyChanged("Fallas");
            }
        }

        public Catalogo SelectedFalla
        {
            get { return _selectedFalla; }
            set
            {
                _selectedFalla = value;
                RaisePropertyChanged("SelectedFalla");
            }
        }

        public Areas SelectedArea
        {
            get { return _selectedArea; }
            set
            {
                _selectedArea = value;
                RaisePropertyChanged("SelectedArea");
            }
        }

        public Zonas SelectedZona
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





        public NuevoVicioViewModel()
        {
            Incidente = new IncidenteApp();

            BuscarZonasCasaFallas();
        }

        public async Task BuscarZonasCasaFallas()
        {
            // Reset to empty lists first, so pickers bound to them show nothing rather than stale
            // items while the request runs or if it fails.
            ZonasCasa = new List<Catalogo>();
            Fallas = new List<Catalogo>();

            ViciosOcultosModel model = new ViciosOcultosModel();
            var result = await model.GetAsync();

            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
            }
            else
            {
                // Both lists come from the single response, so they load or fail together.
                ZonasCasa = result.Result.ZonasCasa;
                Fallas = result.Result.Fallas;
            }

        }

        public async Task RecordAudio()
        {
        }

        /// <summary>
        /// Requires SelectedZonaCasa and SelectedFalla to be non-null, since it reads their Nombre
        /// directly; GuardarIncidenteCommand checks both before calling. The error title here comes
        /// from resources, unlike the catalog load's fixed title.
        /// </summary>
        public async Task Guardar()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            ViciosOcultosModel model = new ViciosOcultosModel();
            // Only the names of the chosen catalog entries are stored on the incident, not the
            // entries themselves.
            Incidente.ZonaCasa = SelectedZonaCasa.Nombre;
            Incidente.Falla = SelectedFalla.Nombre;
            var result = await model.PostAsync(Incidente);

            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "OK");
            }
            else
            {

                await Application.Current.MainPage.DisplayAlert(null, resmgr.GetString("GarantiaReportadaExitosamente", ci), "OK");

                // Sent after the user dismisses the success alert, carrying true, to subscribers
                // of this view model type under GuardadoIncidente.
                MessagingCenter.Send(this, "GuardadoIncidente", true);
                Close = true;
            }
            // Reached on both outcomes, after whichever alert was shown has been dismissed.
            IsLoading = false;

        }

        /// <summary>
        /// Returns early with an alert when no camera can take photos, and silently when the user
        /// cancels the capture (null photo).
        /// </summary>
        public async Task TakePicture()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            // The photo is requested at medium size and compression quality 30, from the rear
            // camera, and is not saved to the device album.
            var photo = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
            });

            if (photo == null)
            {
                return;
            }

            byte[] byteArray;


            //Esperamos a que el archivo exista
            using (MemoryStream memStream = new MemoryStream())
            {
                // The loop always counts to 10, but it only re-reads and waits while the bytes are
                // still empty. A non-empty first read makes every pass a no-op, while an empty
                // file is retried up to ten times, one second apart, before an empty array is
                // kept.
                int contador = 0;
                using (Stream fotoStream = photo.GetStream()) fotoStream.CopyTo(memStream);
                byteArray = memStream.ToArray();
                while (contador < 10)
                {
                    if (byteArray.Count() == 0)
                    {
                        using (Stream fotoStream = photo.GetStream()) fotoStream.CopyTo(memStream);
                        byteArray = memStream.ToArray();
                        await Task.Delay(1000);
                    }
                    contador++;
                }
            }
            // Disposed after the bytes are copied out; everything later uses byteArray only.
            photo.Dispose();
            Incidente.FotoBytes = byteArray;

            // The factory builds a new stream over the same array on each call, so the preview can
            // be decoded again without the original file.
            Image = ImageSource.FromStream(() =>
            {
                return new MemoryStream(byteArray);
            });
        }


        /// <summary>
        /// Same flow as TakePicture but from the gallery; only IsPickPhotoSupported is checked, and
        /// its failure shows the permissions message.
        /// </summary>
        public async Task PickPicture()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "Ok");
                return;
            }

            var photo = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
            {
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                CompressionQuality = 30
            });

            if (photo == null)
            {
                return;
            }

            byte[] byteArray;

            using (MemoryStream memStream = new MemoryStream())
            {
                int contador = 0;
                using (Stream fotoStream = photo.GetStream()) fotoStream.CopyTo(memStream); // tomamos la foto y la copiamos en un stream de memoria
                byteArray = memStream.ToArray(); //tomamos de memoria ese stream y lo convertimos a un array de bytes
                // Same retry scheme as in TakePicture: at most ten re-reads one second apart, only
                // while the array is empty.
                while (contador < 10)
                {
                    if (byteArray.Count() == 0) //verificamos si ya existe el archivo completo para grabarlo
                    {
                        using (Stream fotoStream = photo.GetStream()) fotoStream.CopyTo(memStream); //lo volvemos a copiar si es 0
                        byteArray = memStream.ToArray(); // lo volvemos a gruardar en el arreglo auqi de bytes
                        await Task.Delay(1000);
                    }
                    contador++;
                }
            }
            photo.Dispose();
            Incidente.FotoBytes = byteArray;

            Image = ImageSource.FromStream(() =>
            {
                return new MemoryStream(byteArray);
            });
        }

        /// <summary>
        /// Checks zone, then failure, then a non-blank description, stopping at the first missing
        /// one with its own localized alert. Only when all three pass is Guardar awaited; the photo
        /// is optional.
        /// </summary>
        public RelayCommand GuardarIncidenteCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
                    if (SelectedZonaCasa == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SeleccioneZona",ci), "OK");
                        return;
                    }
                    if (SelectedFalla == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SeleccioneFalla", ci), "OK");
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(Incidente.Descripcion))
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
