/*
 * Drives a visit search: the user types a resident name, picks a match, then searches visits using
 * the filter fields held in Busqueda. BuscarResidente fills Residente, whose setter shows the
 * suggestion list; choosing a resident copies its Id into Busqueda and runs a second lookup with
 * the full name. BuscarVisitas reads the dates and filters from Busqueda and fills ListVisitas on
 * the main thread. Both searches share IsLoading, so while one runs a call to the other is
 * dropped.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using DradeVo.App.Entities;
using DradeVo.App.Models;

namespace DradeVo.App.ViewModel
{
    public class BuscadorViewModel:VellaroViewModelBase
    {
        public BuscadorViewModel()
        {
            Residente = new List<vCondominoBusqueda>();
            Busqueda = new Busqueda();
            ListVisitas = new ObservableCollection<Busqueda>();
        }
        private List<vCondominoBusqueda> _residente;
        private bool _sinResidentes;
        private vCondominoBusqueda _residenteSeleccionado;
        private bool filtroVisible;
        private Busqueda _busqueda;
        private ObservableCollection<Busqueda> _listVisitas;

        public Busqueda Busqueda { get { return _busqueda; } set { _busqueda = value; RaisePropertyChanged("Busqueda"); } }

        /// <summary>
        /// A non-empty list shows the suggestion filter; an empty or null list leaves FiltroVisible
        /// as it was.
        /// </summary>
        public List<vCondominoBusqueda> Residente { get { return _residente; } set { _residente = value;if(value!=null && value.Any()) {FiltroVisible=true;} RaisePropertyChanged("Residente"); } }

        public ObservableCollection<Busqueda> ListVisitas { get { return _listVisitas; } set { _listVisitas = value; RaisePropertyChanged("ListVisitas"); } }

        /// <summary>
        /// The setter raises no property change for itself; a non-null selection starts an
        /// unawaited BuscarResidente with the full name, stores the Id and hides the suggestions.
        /// </summary>
        public vCondominoBusqueda ResidenteSelecionado
        {
            get { return _residenteSeleccionado; }
            set
            {
                _residenteSeleccionado = value;
                if (value != null)
                {
                    BuscarResidente(value.NombreCompleto);
                    Busqueda.Id = value.Id;
                    FiltroVisible = false;
                }
            }
        }

        public bool FiltroVisible { get { return filtroVisible; } set { filtroVisible = value;RaisePropertyChanged("FiltroVisible"); } }

        public bool SinResidentes { get { return _sinResidentes; } set { _sinResidentes = value; RaisePropertyChanged("SinResidentes"); } }

        public async Task BuscarResidente(string texto)
        {
            if (IsLoading)
                return;
            IsLoading = true;
            BuscadorModel model = new BuscadorModel();
            var result = await model.GetAsync(texto);
            Residente = new List<vCondominoBusqueda>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    SinResidentes = !result.Result.Any();
                    Residente = result.Result;
                    // Assigning Residente above re-shows the filter when results exist, so it is
                    // hidden again when these results come from the lookup for the resident
                    // already selected.
                    if (ResidenteSelecionado != null && ResidenteSelecionado.NombreCompleto == texto)
                        FiltroVisible = false;
                }
                IsLoading = false;
            });
        }

        public async Task BuscarVisitas()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            VisitaModel model = new VisitaModel();
            if (ResidenteSelecionado != null)
                Busqueda.Id = ResidenteSelecionado.Id;
            // FechaEntrada and FechaSalida must both have values or .Value throws; they are sent
            // as day/month/four-digit year with invariant formatting, and a missing resident Id is
            // sent as 0.
            var result = await model.GetAsync(Busqueda.FechaEntrada.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Busqueda.FechaSalida.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),Busqueda.Id.HasValue?Convert.ToInt32(Busqueda.Id):0,Busqueda.IdAcceso,Busqueda.PersonaVisita,Busqueda.Marca,Busqueda.Color,Busqueda.Placa,Busqueda.Tarjeton);
            // Replaced before dispatching, so on error the view shows an empty list.
            ListVisitas = new ObservableCollection<Busqueda>();
            Device.BeginInvokeOnMainThread(async () =>
            {
               
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach(var item in result.Result)
                    {
                        ListVisitas.Add(item);
                    }

                    
                }
                IsLoading = false;
            });
        }
    }
}
