/*
 * Backs a list screen of RegistrosUser records. The constructor starts a load, and Buscar fetches
 * the records through ObjetosModel and fills a fresh bound collection on the main thread.
 * EliminarCommand asks for confirmation, deletes one record by id, then removes it from that
 * collection. SinObjetos tracks whether the list is empty, and IsLoading from the base class is
 * set around each remote call. Errors from the model are shown in an alert and leave the list as
 * it was.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class ObjetosListViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// A new instance replaces this one on every Buscar call.
        /// </summary>
        private ObjetosModel _objetosModel;

        private ObservableCollection<RegistrosUser> _objetos;
        public ObservableCollection<RegistrosUser> Objetos
        {
            get => _objetos;
            set
            {
                _objetos = value;
                RaisePropertyChanged(nameof(Objetos));
            }
        }

        private bool _sinObjetos;
        public bool SinObjetos
        {
            get => _sinObjetos;
            set
            {
                _sinObjetos = value;
                RaisePropertyChanged(nameof(SinObjetos));
            }
        }

        public ObjetosListViewModel()
        {
            // Starts true so the empty state shows until Buscar reports results.
            SinObjetos = true;
            Objetos = new ObservableCollection<RegistrosUser>();

            // The load is started without waiting, so the constructor returns before the list is
            // filled.
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;

            // A new empty collection is bound before the fetch, which clears the view at once; the
            // callback then adds into this same instance, so the view is notified item by item.
            var lista = new ObservableCollection<RegistrosUser>();
            Objetos = lista;

            _objetosModel = new ObjetosModel();
            var result = await _objetosModel.GetAsync(42);
            // Bound properties and alerts are updated from the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On error nothing is added and SinObjetos keeps its previous value.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // Example: three results set SinObjetos to false, and zero results set it to
                    // true.
                    SinObjetos = !result.Result.Any();
                    foreach (var r in result.Result)
                    {
                        lista.Add(r);
                    }
                }

                IsLoading = false;
            });
        }

        /// <summary>
        /// A new RelayCommand is built on each read of this property.
        /// </summary>
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(
                    async () =>
                    {
                        // Each run reruns Buscar, which binds a fresh Objetos collection.
                        Buscar();
                    }
                );
            }
        }

        public RelayCommand<long> EliminarCommand
        {
            get
            {
                return new RelayCommand<long>(
                    async (idRegistro) =>
                    {
                        // Localized texts come from the AppResources set in the assembly of
                        // TranslateExtension and are looked up in the culture chosen by
                        // CrossMultilingual.
                        var resmgr = new System.Resources.ResourceManager
                  ("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
                        var ci = CrossMultilingual.Current.CurrentCultureInfo;

                        // Only the "Si" answer goes on to delete.
                        if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("EliminarObjeto", ci), resmgr.GetString("EstaSeguroQueDeseaEliminarObjeto", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                        {
                            IsLoading = true;

                            var objetoDelete = new ObjetosModel();
                            var result = await objetoDelete.DeleteAsync(idRegistro);

                            Device.BeginInvokeOnMainThread(
                                async () =>
                                {
                                    if (result.Error)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
                                        // The local list changes only after the server delete
                                        // succeeds. An id that is not in the list is skipped, but
                                        // SinObjetos is still recomputed.
                                        RegistrosUser objeto = Objetos.FirstOrDefault(x => x.IdRegistro == idRegistro);
                                        if (objeto != null)
                                        {
                                            Objetos.Remove(objeto);
                                        }
                                        SinObjetos = !Objetos.Any();
                                    }

                                    // Reached after either branch, so the loading state clears on
                                    // both error and success.
                                    IsLoading = false;
                                });
                        }
                    }
                );
            }
        }
    }
}
