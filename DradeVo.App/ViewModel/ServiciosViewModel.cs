/*
 * Loads the services of one classification in pages of ten and appends each page to a bindable
 * collection. Pagina is the next page to request, and TotalPages comes from the last response.
 * Buscar stops requesting once the two meet. BuscarCommand resets both values to start over from
 * page 0.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DradeVo.App.Entities;
using DradeVo.App.Models;

namespace DradeVo.App.ViewModel
{
    class ServiciosViewModel : VellaroViewModelBase
    {

        private int _pagina;
        private ObservableCollection<Servicios> _servicios;

        public ObservableCollection<Servicios> Servicios
        {
            get { return _servicios; }
            set
            {
                _servicios = value;
                RaisePropertyChanged("Servicios");
            }
        }

        public int Pagina
        {
            get { return _pagina; }
            set
            {
                _pagina = value;
                RaisePropertyChanged("Pagina");
            }
        }

        public int TotalPages { get; set; }

        /// <summary>
        /// Classification whose services are listed; set at construction and sent with every page
        /// request.
        /// </summary>
        long IdClasificacion;

        /// <summary>
        /// True from the request until its main-thread callback finishes; while it is set, Buscar
        /// returns without requesting.
        /// </summary>
        private bool _buscando;

        public ServiciosViewModel(long idClasificacion)
        {
            IdClasificacion = idClasificacion;

            Pagina = 0;
            TotalPages = 0;
            Servicios = new ObservableCollection<Servicios>();

        }

        public async Task Buscar()
        {
            if (_buscando)
                return;

            // Page 0 means a fresh search, so earlier results and the page count are discarded.
            if (Pagina == 0)
            {
                TotalPages = 0;
                Servicios = new ObservableCollection<Servicios>();
            }

            // Example: with TotalPages 3, pages 0, 1 and 2 are fetched; when Pagina reaches 3 the
            // test fails and nothing more is requested. Page 0 always passes, because TotalPages
            // is unknown before the first response.
            if (Pagina < TotalPages || Pagina == 0)
            {
                _buscando = true;
                IsLoading = true;

                //Efectuar la busqueda
                var serModel = new ServiciosModel();
                var result = await serModel.GetListAsync(IdClasificacion, Pagina, 10);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        foreach (var item in result.Result)
                            Servicios.Add(item);

                        TotalPages = result.TotalPages;
                        // Advances only after a successful page, so after an error the next call
                        // asks for the same page again. The advance happens on the main-thread
                        // callback, so a call made before it runs is skipped.
                        Pagina = Pagina + 1;

                    } //else result.Error

                    IsLoading = false;
                    _buscando = false;
                });

            } //if ( Pagina < TotalPages || Pagina == 0)
        }

        

            /// <summary>
            /// Each read returns a new command. It resets the paging state and the collection, then
            /// starts Buscar from page 0 without awaiting it.
            /// </summary>
            public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    Pagina = 0;
                    TotalPages = 0;
                    Servicios = new ObservableCollection<Servicios>();

                    Buscar();
                });
            }
        }

       
    }
}
