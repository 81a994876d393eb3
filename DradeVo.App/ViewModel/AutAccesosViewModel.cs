/*
 * Shows a list of access records fetched through TipoServicioModel and lets the user delete one.
 * Buscar installs a fresh collection, requests the records, and on the main thread fills that same
 * collection only if no newer search has replaced it meanwhile. EliminarCommand deletes on the
 * server and then removes the matching row locally.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class AutAccesosViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Entities.vAccesosLista> _eventos;
        public ObservableCollection<Entities.vAccesosLista> Accesos
        { get { return _eventos; } set { _eventos = value; RaisePropertyChanged("Accesos"); } }

        private bool _sinRegistros;
        public bool SinRegistros { get { return _sinRegistros; } set { _sinRegistros = value; RaisePropertyChanged("SinRegistros"); } }


        public AutAccesosViewModel()
        {
            SinRegistros = true;
            Accesos = new ObservableCollection<vAccesosLista>();
            // Started without awaiting; rows appear in Accesos when the request completes.
            Buscar();
        }

        public async Task Buscar()
        {
            // This local reference identifies the current search and is compared below to detect a
            // newer one.
            var lista = new ObservableCollection<vAccesosLista>();
            Accesos = lista;
            IsLoading = true;
            TipoServicioModel model = new TipoServicioModel();
            var result = await model.GetListAsyncAccesos(0, 10);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // If BuscarCommand or another Buscar replaced Accesos while this request was
                // pending, these results are discarded and clearing IsLoading is left to the newer
                // search.
                if (!ReferenceEquals(lista, Accesos))
                {
                    return;
                }
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    SinRegistros = !result.Result.Any();

                    foreach (var item in result.Result)
                    {
                        // Records without a provider type id show the free-text provider name in
                        // TipoProveedor instead.
                        if (!item.IdTipoProveedor.HasValue)
                        {
                            item.TipoProveedor = item.OtroTipoProveedor;
                        }

                        this.Accesos.Add(item);
                    }
                }
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                // A new command instance is built on each read of the property.
                return new RelayCommand(async () =>
                {
                    Accesos = new ObservableCollection<vAccesosLista>();
                    await Buscar();
                });
            }
        }

        public RelayCommand<long> EliminarCommand
        {
            get
            {
                // The row leaves the list only after the server delete succeeds and the user
                // dismisses the confirmation; IsLoading is cleared before any dialog is shown.
                return new RelayCommand<long>(async (Id) =>
                {
                    IsLoading = true;
                    TipoServicioModel model = new TipoServicioModel();
                    var result = await model.DeleteAsync(Id);
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsLoading = false;
                        if (result.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                            return;
                        }

                        await Application.Current.MainPage.DisplayAlert("Ok", resmgr.GetString("SeHaEliminadoConExito", ci), "OK");

                        // Only the first row with the matching Id is removed; if none is found,
                        // for example because the list was reloaded, nothing changes.
                        var values = Accesos.FirstOrDefault(x => x.Id == Id);
                        if (values != null)
                        {
                            Accesos.Remove(values);
                        }
                    });
                });
            }
        }
    }
}
