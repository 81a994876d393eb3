/*
 * Runs a visit search with the criteria held in a Busqueda supplied by the caller and fills
 * ListVisitas with the matches. SinVisitantes is set when nothing is found or the request fails.
 * The constructor keeps the caller's criteria, creates an empty list and starts the search, and
 * BuscarVisitas ignores calls made while a search is still loading.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class ListaBuscadorViewModel : VellaroViewModelBase
    {
        #region Declarations

        Busqueda _busqueda;
        ObservableCollection<Busqueda> _listVisitas;
        bool _sinVisitantes;

        #endregion

        public bool SinVisitantes
        {
            get { return _sinVisitantes; }
            set { _sinVisitantes = value; RaisePropertyChanged("SinVisitantes"); }
        }
        public Busqueda Busqueda
        {
            get { return _busqueda; }
            set { _busqueda = value; RaisePropertyChanged("Busqueda"); }
        }

        public ObservableCollection<Busqueda> ListVisitas
        {
            get { return _listVisitas; }
            set { _listVisitas = value; RaisePropertyChanged("ListVisitas"); }
        }



        #region Constructors

        public ListaBuscadorViewModel(Busqueda vm)
        {
            Busqueda = new Busqueda();
            Busqueda = vm;
            ListVisitas = new ObservableCollection<Busqueda>();
            BuscarVisitas();
        }

        #endregion

        #region Methods

        public async Task BuscarVisitas()
        {
            if (IsLoading)
                return;
            IsLoading = true;

            VisitaModel newRestService = new VisitaModel();
            // FechaEntrada and FechaSalida must have values, since .Value is read on both. They
            // are sent as day/month/year text with two-digit day and month under the invariant
            // culture, and a null Id is sent as 0.
            var response = await newRestService.GetAsync(Busqueda.FechaEntrada.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Busqueda.FechaSalida.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), (Busqueda.Id == null ? 0 : Convert.ToInt32(Busqueda.Id)), Busqueda.IdAcceso, Busqueda.PersonaVisita, Busqueda.Marca, Busqueda.Color, Busqueda.Placa, Busqueda.Tarjeton);
            var result = response;
            // A fresh list is bound before the result is checked, so earlier results disappear
            // even when the request fails.
            ListVisitas = new ObservableCollection<Busqueda>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    SinVisitantes = true;

                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {

                    // SinVisitantes is true for an empty result and false otherwise; the matches
                    // are then appended one by one to the bound collection.
                    SinVisitantes = result.Result.Count == 0;

                    foreach (var x in result.Result)
                    {
                        ListVisitas.Add(x);
                    }
                }

                IsLoading = false;
            });
        }

        #endregion
    }
}
