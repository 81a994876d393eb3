/*
 * Loads areas and shows those meant for the app as a two-level tree of parent areas and their
 * children. Buscar fetches the flat list, builds the tree on the main thread, and appends the
 * visible top-level areas to Areas. BuscarCommand swaps in an empty collection and loads again.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Multilingual;

namespace DradeVo.App.ViewModel
{
    class AreasViewModel : VellaroViewModelBase
    {
        public AreasViewModel()
        {
            Areas = new ObservableCollection<Areas>();
            // Not awaited, so Areas fills in later.
            Buscar();
        }
        private ObservableCollection<Areas> _areas;

        public ObservableCollection<Areas> Areas
        {
            get { return _areas; }
            set
            {
                _areas = value;
                RaisePropertyChanged(nameof(Areas));
            }
        }


        public async Task Buscar()
        {
            // A call made while a load is running returns at once without fetching.
            if (!IsLoading)
            {
                IsLoading = true;


                AreasModel model = new AreasModel();
                var result = await model.GetListAsync();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    else
                    {
                        // Areas without an IdAreaPadre are the roots. Each one gets a fresh
                        // AreasHijo list before any children are attached.
                        var aux = new List<Areas>();
                        foreach (var item in result.Result)
                        {
                            if (item.IdAreaPadre == null)
                            {
                                item.AreasHijo = new List<AreasHijo>();
                                aux.Add(item);
                            }
                        }
                        foreach (var area in result.Result)
                        {
                            // A child is attached only if its parent is a root, so areas deeper
                            // than one level are left out of the tree. The child is copied into a
                            // new AreasHijo with its id, name, description and image.
                            if (area.IdAreaPadre != null && aux.FirstOrDefault(x => x.IdArea == area.IdAreaPadre) != null)
                            {
                                aux.First(x => x.IdArea == area.IdAreaPadre).AreasHijo.Add(new AreasHijo()
                                {
                                    IdArea = area.IdArea,
                                    Nombre = area.Nombre,
                                    Descripcion = area.Descripcion,
                                    Imagen = area.Imagen
                                });
                            }
                        }
                        foreach (var item in aux)
                        {
                            // Only roots with IsVisibleApp set to true are shown, and null counts
                            // as false. Children are kept without any visibility check of their
                            // own.
                            if (item.IsVisibleApp.GetValueOrDefault())
                            {
                                Areas.Add(item);
                            }
                        }
                    }
                    IsLoading = false;
                });
            }
        }


        /// <summary>
        /// The getter builds a new command each time it is read. Running it swaps in an empty
        /// collection, which raises a change for Areas, and then starts Buscar without awaiting it.
        /// </summary>
        public RelayCommand BuscarCommand => new RelayCommand(async () =>
        {
            Areas = new ObservableCollection<Areas>();
            Buscar();
        }, false);
    }
}
