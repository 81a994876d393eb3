/*
 * Lets the user mark zones and send a request for them. The constructor starts Buscar, which
 * appends the zones returned by ZonasUsuarioModel for Settings.IdZona to Zonas. Picking a zone
 * through ZonaSeleccionada toggles its Seleccionado flag instead of keeping a selection. Solicitar
 * posts the ids of every flagged zone and sets Close after the server accepts them.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;



namespace DradeVo.App.ViewModel
{
    public class RequestZonaViewModel : VellaroViewModelBase
    {
        ObservableCollection<Zonas> _zonas;
        Zonas _zonaSeleccionada;

        public bool _close;
        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        public ObservableCollection<Zonas> Zonas
        {
            get { return _zonas; }
            set
            {
                _zonas = value;
                RaisePropertyChanged("Zonas");
            }
        }

        /// <summary>
        /// Acts as a tap toggle: setting a zone flips its Seleccionado flag, then resets the
        /// property to null through the same setter. For example, tapping zone A flips
        /// A.Seleccionado from false to true. The inner call stores null and notifies, and the
        /// outer call notifies again. The property then reads null, so the same zone can be tapped
        /// again to undo. The toggle is skipped while Zonas is null.
        /// </summary>
        public Zonas ZonaSeleccionada
        {
            get { return _zonaSeleccionada; }
            set
            {
                _zonaSeleccionada = value;
                if(Zonas != null && _zonaSeleccionada != null)
                {
                    _zonaSeleccionada.Seleccionado = !_zonaSeleccionada.Seleccionado;
                    ZonaSeleccionada = null;
                }
                RaisePropertyChanged("ZonaSeleccionada");

            }
        }

        public RequestZonaViewModel()
        {
            Zonas = new ObservableCollection<Zonas>();
            Buscar();
        }

        public async Task Buscar()
        {
            // There is no guard against overlapping calls. Each call appends its results to the
            // existing collection without clearing it.
            IsLoading = true;
            var model = new ZonasUsuarioModel();
            // The second argument is passed as false.
            var result = await model.GetListAsync(Settings.IdZona, false);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    
                }
                else
                {
                    foreach (var o in result.Result)
                    {
                        Zonas.Add(o);
                    }
                }
                IsLoading = false;

            });
        }

        public async Task Solicitar()
        {
            var resmgr = new System.Resources.ResourceManager($"{ "DradeVo" }.{ "App" }.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;

            var model = new ZonasUsuarioModel();

            // Ids of the zones flagged through ZonaSeleccionada, in list order.
            var result = new List<int>();
            foreach (var o in Zonas)
            {
                if (o.Seleccionado)
                {
                    result.Add(o.IdZona);
                }
            }

            // At least one zone is required. With none flagged, the alert shows and no request is
            // sent.
            if(result.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeSeleccionarPorLoMenosUnaZona", ci), "OK");
                IsLoading = false;
                return;
            }

            var request = await model.PostAsync(result);

            if (request.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", request.ErrorDescription, "OK");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("TusSolicitudesSeranRevisadasSeNotificaraResultado", ci), "OK");
                // Set only after a successful post; bound listeners receive the change
                // notification.
                Close = true;
            }

            IsLoading = false;

        }

        public RelayCommand SolicitarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Solicitar is started without awaiting, so the command returns while the
                    // request runs. IsLoading reports its progress.
                    Solicitar();
                });
            }
        }
    }
}
