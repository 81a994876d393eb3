/*
 * Lists the pet records returned by MascotasModel in an observable collection, with SinMascotas
 * showing when the list is empty. It also deletes a record after the user confirms. Buscar binds a
 * new empty collection before the request and fills that same collection on the main thread once
 * the response arrives. A deletion does not reload; on success it removes the matching item from
 * the bound collection and recomputes SinMascotas.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class MascotasListViewModel : VellaroViewModelBase
    {
        #region Properties
        ObservableCollection<RegistrosUser> _mascotas;
        public ObservableCollection<RegistrosUser> Mascotas
        {
            get { return _mascotas; }
            set { _mascotas = value; RaisePropertyChanged("Mascotas"); }
        }

        bool _sinMascotas;
        public bool SinMascotas
        {
            get { return _sinMascotas; }
            set { _sinMascotas = value; RaisePropertyChanged("SinMascotas"); }
        }

        #endregion

        public MascotasListViewModel():base()
        {
            // Starts true so the empty state shows until the first load completes.
            SinMascotas = true;
            Mascotas = new ObservableCollection<RegistrosUser>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            // The local reference is what the callback fills, so items go into the collection
            // bound at the start of this call.
            var mascotas = new ObservableCollection<RegistrosUser>();
            Mascotas = mascotas;
            MascotasModel newRestService = new MascotasModel();
            var response = await newRestService.GetAsync(41);
            var result = response;

            Device.BeginInvokeOnMainThread(async () =>
            {

                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // Any result means the list is not empty; an error leaves SinMascotas
                    // unchanged.
                    SinMascotas = !result.Result.Any();

                    foreach (var x in result.Result)
                    {
                        mascotas.Add(x);
                    }
                }
                IsLoading = false;
            });
        }

        #region Commands

        /// <summary>
        /// Reloads the list without waiting for the load to finish.
        /// </summary>
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    Buscar();
                });
            }
        }

        public RelayCommand<long> EliminarCommand
        {
            get
            {
                // The command parameter is the IdRegistro of the record to delete.
                return new RelayCommand<long>(async (idRegistro) =>
                {
                    #region UserMessages
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    #endregion

                    // DisplayAlert returns true only when the localized yes button is chosen;
                    // otherwise nothing happens.
                    if (await App.Current.MainPage.DisplayAlert(resmgr.GetString("EliminarConf", ci), resmgr.GetString("EstaSeguroQueDeseaEliminarEstaMascota", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        IsLoading = true;
                        MascotasModel newRestService = new MascotasModel();
                        var response = await newRestService.DeleteAsync(idRegistro);
                        var result = response;

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // IsLoading is cleared before either alert so the indicator stops
                            // while the message is shown.
                            IsLoading = false;
                            if (result.Error)
                            {
                                await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");                                
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Ok", resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
                                // If no item has that id the collection stays as it is, but
                                // SinMascotas is still recomputed.
                                var mascota = Mascotas.FirstOrDefault(x => x.IdRegistro == idRegistro);
                                if (mascota != null)
                                {
                                    Mascotas.Remove(mascota);
                                }

                                SinMascotas = !Mascotas.Any();
                            }
                        });

                    }
                });
            }
        }
        #endregion
    }
}
