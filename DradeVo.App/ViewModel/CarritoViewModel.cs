/*
 * Loads the cart lines from PedidoCartModel into a bindable collection and, after the user
 * confirms, submits them as one order. Buscar fills PedidoCart on the main thread.
 * GuardarCarritoCommand asks for confirmation, normalises the special instructions and then calls
 * Guardar, which posts the whole list and records success in _guardadoOk for the command to read.
 * Closing is signalled by raising PropertyChanged for "Cerrar", a name no property here declares,
 * after an empty load or a successful save. User-facing strings come from the AppResources
 * resource set in the current multilingual culture.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http;
using Xamarin.Essentials;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace DradeVo.App.ViewModel
{
    public class CarritoViewModel : VellaroViewModelBase
    {
        ObservableCollection<PedidoCart> _pedidoCart;
        int _height;
        /// <summary>
        /// Set by Guardar from the post result and read by GuardarCarritoCommand right after
        /// awaiting it, so it only has meaning once a save has run.
        /// </summary>
        bool _guardadoOk;

        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged("Height");
            }
        }

        public ObservableCollection<PedidoCart> PedidoCart
        {
            get => _pedidoCart;
            set
            {
                _pedidoCart = value;
                RaisePropertyChanged("PedidoCart");
            }
        }

        // The page's "no orders" label: an empty cart closes the page instead, so it stays hidden.
        public bool TienePedidos { get; private set; }

        /// <summary>
        /// Buscar starts without being awaited, so the constructor returns while the cart is still
        /// loading.
        /// </summary>
        public CarritoViewModel()
        {
           PedidoCart = new ObservableCollection<PedidoCart>();
            Buscar();
        }

        public async Task Buscar()
        {
            // A fresh collection replaces any earlier lines, so calling Buscar again does not
            // duplicate items.
            PedidoCart = new ObservableCollection<PedidoCart>();
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new PedidoCartModel();

            var result = await model.GetListAsync();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else if (result.Result.Count == 0)
                {
                    // An empty cart shows an info message and asks the view to close, instead of
                    // showing an empty list.
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Info", ci), resmgr.GetString("ElCarritoSeEncuentraVacío", ci), "OK");
                    this.RaisePropertyChanged("Cerrar");
                }
                else
                {
                    foreach (var item in result.Result)
                    {
                        PedidoCart.Add(item);
                    }
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Posts every line currently in PedidoCart in a single call. Unlike Buscar, it applies its
        /// alerts without Device.BeginInvokeOnMainThread, on whatever thread awaits it.
        /// </summary>
        public async Task Guardar()
        {
            IsLoading = true;
            var model = new PedidoCartModel();
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            var result = await model.PostAsync(PedidoCart.ToList());
            _guardadoOk = !result.Error;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(null, resmgr.GetString("ElPedidoEnvióExitosamenteTeNotificaremos", ci), "OK");
            }
            IsLoading = false;
        }

        public RelayCommand GuardarCarritoCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                    var respuesta = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", ci), resmgr.GetString("EstaSeguroConfirmarPedido", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci));

                    if (respuesta)
                    {
                        foreach (var item in PedidoCart)
                        {
                            // Blank or null instructions become an empty string before posting, so
                            // the server receives "" rather than null or whitespace.
                            if (string.IsNullOrWhiteSpace(item.InstruccionesEspeciales))
                            {
                                item.InstruccionesEspeciales = "";
                            }
                        }
                        await Guardar();
                        // Only a successful post closes the page. On error the alert from Guardar
                        // is shown, "Cerrar" is not raised, and the lines stay in PedidoCart for
                        // another attempt.
                        if (_guardadoOk)
                            this.RaisePropertyChanged("Cerrar");
                    }
                });
            }
        }
    }
}
