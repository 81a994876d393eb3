/*
 * Loads the category list from CategoriasModel once, when the view model is constructed, and
 * exposes it with a SinCategorias flag for an empty-state view. CategoriaSeleccionada only stores
 * and announces the selected item.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class CategoriasViewModel : VellaroViewModelBase
    {
        ObservableCollection<Categorias> _categoria;
        bool _sinCategorias;
        private Categorias _categoriaSeleccionada;

        public ObservableCollection<Categorias> Categoria
        {
            get => _categoria;
            set
            {
                _categoria = value;
                RaisePropertyChanged("Categoria");
            }
        }

        public Categorias CategoriaSeleccionada
        {
            get => _categoriaSeleccionada;
            set
            {
                _categoriaSeleccionada = value;
                RaisePropertyChanged("CategoriaSeleccionada");
            }
        }
        public bool SinCategorias
        {
            get => _sinCategorias;
            set
            {
                _sinCategorias = value;
                RaisePropertyChanged("SinCategorias");
            }
        }

        public CategoriasViewModel()
        {
            // Starts true so that the empty state holds until a successful load proves otherwise;
            // an error leaves it true.
            SinCategorias = true;
            Categoria = new ObservableCollection<Categorias>();
            Buscar();
        }
        public async Task Buscar()
        {
            // IsLoading guards against overlapping loads: a call made while one is in progress
            // returns at once without fetching.
            if (!IsLoading)
            {
                IsLoading = true;
                var model = new CategoriasModel();

                var result = await model.GetListAsync();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    // Items are appended to the collection created in the constructor, which
                    // Buscar does not clear.
                    foreach (var item in result.Result)
                    {
                        Categoria.Add(item);
                    }
                    SinCategorias = Categoria.Count == 0;
                }
                IsLoading = false;
            }
        }
    }
}
