/*
 * Loads the restaurants of one category into Restaurantes. The category id is fixed at
 * construction, and nothing is fetched until Buscar runs, either directly or through
 * BuscarCommand. IsLoading makes a call during a running load return without fetching.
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
    public class RestaurantesViewModel : VellaroViewModelBase
    {
        ObservableCollection<Restaurantes> _restaurantes;
        int idCategoria;
        public ObservableCollection<Restaurantes> Restaurantes
        {
            get { return _restaurantes; }
            set
            {
                _restaurantes = value;
                RaisePropertyChanged("Restaurantes");
            }
        }

        public RestaurantesViewModel(int idCategoria)
        {
            this.idCategoria = idCategoria;
            // Created once here. Buscar refills this same instance rather than replacing it.
            Restaurantes = new ObservableCollection<Restaurantes>();
        }

        public async Task Buscar()
        {
            if (!IsLoading)
            {
                IsLoading = true;

                var model = new RestaurantesModel();
                var result = await model.GetListAsync(idCategoria);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        // Cleared only on success, so after an error the previously loaded
                        // restaurants stay on screen.
                        Restaurantes.Clear();
                        foreach (var o in result.Result)
                            Restaurantes.Add(o);
                    }
                    // Cleared on the UI thread for both outcomes, after the list has been updated.
                    IsLoading = false;
                });
            }
        }


        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
