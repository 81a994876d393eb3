/*
 * Runs a paged message thread for one incident, plus sending text or photo messages to it.
 * BuscarMensajes loads pages of 20 from the server, appending the first page oldest first and
 * inserting older pages at the top. EnviarMensaje posts one message and appends the server's copy.
 * GetNuevosMensajes pulls messages after a known id. The IsLoading flag is shared by all loaders,
 * so a load that starts while another request is running is skipped. After messages are added, the
 * code raises a change notification for Envia.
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
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace DradeVo.App.ViewModel
{
    public class IncidenteChatViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// Never assigned here. Only its change notification is raised, each time messages are
        /// appended.
        /// </summary>
        public bool Envia { get; set; }
        private ObservableCollection<IncidenteChat> _mensajes;
        private string _mensaje;
        private long _idIncidente;
        public bool _sinMensajes;
        /// <summary>
        /// Index of the next page to request. A value of 0 makes BuscarMensajes clear the list and
        /// start over.
        /// </summary>
        public int _pagina;
        public int _totalPages;

        public ObservableCollection<IncidenteChat> Mensajes
        {
            get => _mensajes;
            set
            {
                _mensajes = value;
                RaisePropertyChanged(nameof(Mensajes));
            }
        }


        public string Mensaje
        {
            get => _mensaje;
            set
            {
                _mensaje = value;
                RaisePropertyChanged(nameof(Mensaje));
            }
        }

        public long IdIncidente
        {
            get => _idIncidente;
            set
            {
                _idIncidente = value;
                RaisePropertyChanged(nameof(IdIncidente));
            }
        }

        public bool SinMensajes
        {
            get => _sinMensajes;
            set
            {
                _sinMensajes = value;
                RaisePropertyChanged(nameof(SinMensajes));
            }
        }

        /// <summary>
        /// BuscarMensajes is not awaited, so the first page arrives after construction returns.
        /// </summary>
        public IncidenteChatViewModel(long idIncidente)
        {
            IdIncidente = idIncidente;
            Mensajes = new ObservableCollection<IncidenteChat>();
            EnviarCommand = new Command(EnviarTapped);
            AdjuntarImagenCommand = new Command(AdjuntarImagenTapped);
            _pagina = 0;
            BuscarMensajes();
        }

        public Command EnviarCommand { get; set; }

        public Command AdjuntarImagenCommand { get; set; }

        /// <summary>
        /// Compares the chosen label with the localized camera and gallery labels. Cancel or
        /// dismissal matches neither, so nothing happens.
        /// </summary>
        private async void AdjuntarImagenTapped()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            string respuesta = await Application.Current.MainPage.DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
            if (respuesta == resmgr.GetString("Cámara", ci))
            {
                TakePicture();
            }

            if (respuesta == resmgr.GetString("Galería", ci))
            {
                PickPicture();
            }
        }

        /// <summary>
        /// Builds a user-sent message from the current input. EnviarMensaje is started without
        /// being awaited.
        /// </summary>
        private void EnviarTapped()
        {
            IncidenteChat incidente = new IncidenteChat
            {
                Mensaje = Mensaje,
                Fecha = DateTime.Now,
                TipoEnvio = (int)TipoUsuarioMensajes.Usuario,
                IdIncidente = IdIncidente,
                Activo = true
            };

            EnviarMensaje(incidente);
        }

        public async Task BuscarMensajes()
        {
            // Any load or send already in progress causes this call to be dropped rather than
            // queued.
            if (IsLoading)
                return;

            IsLoading = true;
            if (_pagina == 0)
            {
                _totalPages = 0;
                Mensajes = new ObservableCollection<IncidenteChat>();
            }

            // Requests stop once _pagina reaches the server's page count. Page 0 is always
            // fetched.
            if (_pagina < _totalPages || _pagina == 0)
            {
                IsLoading = true;
                IncidenteChatModel model = new IncidenteChatModel();
                RootObject<List<IncidenteChat>> result = await model.GetAsync(IdIncidente, _pagina, 20);

                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    if (_pagina == 0)
                    {
                        // The first page is sorted oldest first and appended, so the newest
                        // message ends up last.
                        foreach (IncidenteChat incidenteChat in result.Result.OrderBy(x => x.Fecha))
                        {
                            Mensajes.Add(incidenteChat);
                           
                        }

                        // The pause delays the Envia notification by two seconds after the first
                        // page is added.
                        await Task.Delay(2000);

                        RaisePropertyChanged("Envia");
                    }
                    else
                    {
                        // Each item of an older page is inserted at index 0 in turn, so the page's
                        // order is reversed. For example, a page A, B, C ends up as C, B, A above
                        // the existing messages.
                        foreach (IncidenteChat incidenteChat in result.Result)
                        {
                            Mensajes.Insert(0, incidenteChat);
                        }
                    }
                    // Only a successful page advances the counter, so after an error the same page
                    // is requested again.
                    _totalPages = result.TotalPages;
                    _pagina = _pagina + 1;
                }
                SinMensajes = !Mensajes.Any();
            }
            IsLoading = false;
        }

        /// <summary>
        /// Appends one message and raises the Envia notification for it.
        /// </summary>
        public void AddNewMensaje(IncidenteChat mensaje)
        {

            Mensajes.Add(mensaje);
            RaisePropertyChanged("Envia");
        }

        /// <summary>
        /// On success, the server's returned copy is appended rather than the local object, and the
        /// input is cleared. On error, the input text is kept.
        /// </summary>
        public async Task EnviarMensaje(IncidenteChat incidenteChat)
        {
            IsLoading = true;
            IncidenteChatModel model = new IncidenteChatModel();
            RootObject<IncidenteChat> result = await model.PostAsync(incidenteChat);
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
            }
            else
            {
                Mensajes.Add(result.Result);
                Mensaje = string.Empty;
                RaisePropertyChanged("Envia");
            }

            IsLoading = false;
        }

        public async Task GetNuevosMensajes(long idLastMessage)
        {
            // Does nothing while loading, or when the given id is already in the list.
            if (IsLoading || Mensajes.Any(x => x.Id == idLastMessage))
                return;

            IsLoading = true;
            IncidenteChatModel model = new IncidenteChatModel();
            // Requests messages relative to the given id, then appends them oldest first, one at a
            // time.
            RootObject<List<IncidenteChat>> result = await model.GetAsync(IdIncidente, idLastMessage);

            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
            }
            else
            {
                foreach (IncidenteChat incidenteChat in result.Result.OrderBy(x => x.Fecha))
                {
                    AddNewMensaje(incidenteChat);
                }
            }

            IsLoading = false;
        }

        /// <summary>
        /// Captures a rear-camera photo at medium size and compression quality 30, then sends it as
        /// an image-only message.
        /// </summary>
        public async Task TakePicture()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroUnaCámaraDisponible", ci), "OK");
                return;
            }

            Permisos per = new Permisos();
            
            // Returns quietly when the permission check fails.
            if(!await per.RevisaPermisosCamara())
                return;

            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 30,
                PhotoSize = PhotoSize.Medium
            });

            // Null means the user cancelled the capture.
            if (file == null)
                return;

            byte[] ima;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                int n = 0;

                using (Stream stream = file.GetStream())
                    stream.CopyTo(memoryStream);
                ima = memoryStream.ToArray();
                // Makes up to ten passes. Each pass that still has no bytes copies the stream
                // again and waits one second, so this waits at most about ten seconds.
                while (n < 10)
                {
                    if (ima.Count() == 0)
                    {
                        using (Stream stream = file.GetStream())
                            stream.CopyTo(memoryStream);
                        ima = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }

                    n++;
                }
            }
            // The bytes are already in memory, so the media file can be released before sending.
            file.Dispose();

            IncidenteChat incidente = new IncidenteChat
            {
                Mensaje = string.Empty,
                Fecha = DateTime.Now,
                TipoEnvio = (int)TipoUsuarioMensajes.Usuario,
                IdIncidente = IdIncidente,
                Activo = true,
                ImagenBytes = ima
            };
            EnviarMensaje(incidente);
        }

        /// <summary>
        /// Lets the user pick a gallery photo at medium size and quality 30, and sends it the same
        /// way TakePicture does.
        /// </summary>
        public async Task PickPicture()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeOtorgaronPermisosParaAccesaraFotos", ci), "OK");
                return;
            }

            Permisos per = new Permisos();
            
            // Storage permission is checked before picking, and a failed check returns quietly.
            if(!await per.RevisaPermisosAlmacenamiento())
                return;

            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 30
            });


            if (file == null)
                return;

            byte[] ima;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                int n = 0;

                using (Stream stream = file.GetStream())
                    stream.CopyTo(memoryStream);
                ima = memoryStream.ToArray();
                while (n < 10)
                {
                    if (ima.Count() == 0)
                    {
                        using (Stream stream = file.GetStream())
                            stream.CopyTo(memoryStream);
                        ima = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }

                    n++;
                }
            }
            file.Dispose();

            IncidenteChat incidente = new IncidenteChat
            {
                Mensaje = string.Empty,
                Fecha = DateTime.Now,
                TipoEnvio = (int)TipoUsuarioMensajes.Usuario,
                IdIncidente = IdIncidente,
                Activo = true,
                ImagenBytes = ima
            };
            EnviarMensaje(incidente);
        }
    }
}
