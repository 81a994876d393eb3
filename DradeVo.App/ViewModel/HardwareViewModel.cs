/*
 * Lists hardware entries, each with a lock or unlock icon, and sends the state of the selected
 * entry back through HardwareModel. The constructor creates the collection and starts Buscar
 * without awaiting it. Registro posts the IdHardware and Estado of HardwareSeleccionado.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class HardwareViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Hardware> _hardware;
        private Hardware _HardwareSeleccionado;

        public Hardware HardwareSeleccionado
        {
            get { return _HardwareSeleccionado; }
            set
            {
                _HardwareSeleccionado = value;
                RaisePropertyChanged("HardwareSeleccionado");
            }
        }

        /// <summary>
        /// Appends the fetched items to the existing collection without clearing it first. An
        /// Estado of true gives FAUnlock, and false gives FALock.
        /// </summary>
        public async Task Buscar()
        { 
                IsLoading = true;

                HardwareModel model = new HardwareModel();
                var result = await model.GetListAsync();
                // Results are applied on the main thread. On error an alert is shown and
                // CloseError is raised as a signal; no property of that name exists here.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                        RaisePropertyChanged("CloseError");
                    }
                    else
                    {
                        foreach (var item in result.Result)
                        {
                            if (item.Estado)
                            {
                                item.Icono = Icon.FAUnlock;
                            }
                            else
                            {
                                item.Icono = Icon.FALock;
                            }
                            Hardware.Add(item);
                        }
                    }
                    IsLoading = false;
                });
            // Raised right after the main-thread work is queued, so it can run before any item is
            // added. The additions still notify through the ObservableCollection.
            RaisePropertyChanged("Hardware");

        }

        public ObservableCollection<Hardware> Hardware
        {
            get { return _hardware; }
            set
            {
                _hardware = value;
                RaisePropertyChanged("Hardware");
            }
        }

        public HardwareViewModel()
        {
            Hardware = new ObservableCollection<Hardware>();
            Buscar();
        }

        /// <summary>
        /// HardwareSeleccionado must be set. Only failures are shown to the user; a successful post
        /// changes nothing visible here.
        /// </summary>
        public async Task Registro()
        {
            IsLoading = true;

            HardwareModel model = new HardwareModel();
            var result = await model.PostAsync(HardwareSeleccionado.IdHardware , HardwareSeleccionado.Estado);
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");               
            }            
            IsLoading = false;
        }

    }
}
