/*
 * Shows one batch of notifications and lets the user delete them. Buscar assigns a new empty list
 * and requests items from NotificacionesModel with the arguments 0 and 10. On success it clears
 * the app badge, zeroes the stored count and sends "Notificaciones", then fills the list.
 * EliminarCommand deletes on the server first and removes the matching local item only after that
 * succeeds.
 */
namespace DradeVo.App.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Threading.Tasks;
    using DradeVo.App.Models;
    using DradeVo.App.Entities;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;
    using Plugin.Badge;
    using Xamarin.Forms;

    class NotificacionesViewModel : VellaroViewModelBase
    {
        #region Atributos

        int _pagina;
        private ObservableCollection<Notificacion> _notificacion;
        private bool _sinNotificaciones;
        #endregion

        #region Propiedades

        public ObservableCollection<Notificacion> Notificaciones
        {
            set
            {
                _notificacion = value;
                RaisePropertyChanged(nameof(Notificaciones));
            }
            get { return _notificacion; }
        }

        public bool SinNotificaciones
        {
            set
            {
                _sinNotificaciones = value;
                RaisePropertyChanged(nameof(SinNotificaciones));
            }
            get { return _sinNotificaciones; }
        }


        #endregion

        #region Constructores

        public NotificacionesViewModel()
        {
            this.Notificaciones = new ObservableCollection<Notificacion>();
            Buscar();
        }
        #endregion

        #region Métodos

        public async Task Buscar()
        {
            // The callback adds to this local list, not to whatever Notificaciones holds when it
            // runs. Assigning the list first lets bound views receive the items as they are added.
            var lista = new ObservableCollection<Notificacion>();
            Notificaciones = lista;
            IsLoading = true;
            var model = new NotificacionesModel();
            // Only this single request with 0 and 10 is made. No further batches are fetched here.
            var result = await model.GetListAsync(0, 10);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    SinNotificaciones = true;
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // The badge and the stored count are reset only on success. An error leaves
                    // both unchanged and shows the empty state.
                    SinNotificaciones = result.Result.Count == 0;
                    CrossBadge.Current.ClearBadge();
                    Helpers.Settings.Notificaciones = 0;
                    // The sender is the current application cast to App, so subscribers must
                    // register with that sender type.
                    MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Notificaciones");

                    foreach (var itemMultas in result.Result)
                    {
                        lista.Add(itemMultas);
                    }
                }
                IsLoading = false;
            });
        }

        #endregion

        #region RelayCommands

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // This assignment is replaced right away by the one at the start of Buscar.
                    Notificaciones = new ObservableCollection<Notificacion>();
                    await Buscar();
                });
            }
        }

        public RelayCommand<long> EliminarCommand
        {
            get
            {
                // A new command is built on every get. The deletion is awaited before the UI is
                // touched, and the resource lookup happens after it.
                return new RelayCommand<long>(async (idNotificacion) =>
                {
                    IsLoading = true;
                    var model = new NotificacionesModel();
                    var result = await model.DeleteAsync(idNotificacion);
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // IsLoading is cleared before any alert, so the loading indicator stops
                        // while the alert is open.
                        IsLoading = false;
                        if (result.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Ok", resmgr.GetString("SeHaEliminadoConExito", ci), "OK");

                            // The item is matched by IdNotificacion. If it is no longer in the
                            // list, only the success alert appears.
                            var notificacion = Notificaciones.FirstOrDefault(x => x.IdNotificacion == idNotificacion);
                            if (notificacion != null)
                            {
                                Notificaciones.Remove(notificacion);
                            }
                        }
                    });
                });
            }
        }
        #endregion
    }
}
