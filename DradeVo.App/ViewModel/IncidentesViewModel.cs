/*
 * Lists the user's incidents and prompts for a rating of the first attended incident that has
 * none. Buscar fetches the first 10 incidents and fills the bound collection on the main thread.
 * If an unrated attended incident exists, it opens the rating prompt through CalificarVisible and
 * IncidenteCalificar. GuardarCalificacion posts the chosen rating for that incident and then
 * reloads the list.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    internal class IncidentesViewModel: VellaroViewModelBase
    {
        private ObservableCollection<Incidentes> _incidentes;
        private int _pagina;
        private bool _sinIncidentes;
        private bool _calificarVisible;
        private Incidentes _incidenteCalificar;
        private int _calificacion;

        public ObservableCollection<Incidentes> Incidentes
        {
            get => _incidentes;
            set
            {
                _incidentes = value;
                RaisePropertyChanged(nameof(Incidentes));
            }
        }

        public bool SinIncidentes
        {
            get => _sinIncidentes;
            set
            {
                _sinIncidentes = value;
                RaisePropertyChanged(nameof(SinIncidentes));
            }
        }

        public bool CalificarVisible
        {
            get => _calificarVisible;
            set
            {
                _calificarVisible = value;
                RaisePropertyChanged(nameof(CalificarVisible));
            }
        }

        public Incidentes IncidenteCalificar
        {
            get => _incidenteCalificar;
            set
            {
                _incidenteCalificar = value;
                RaisePropertyChanged(nameof(IncidenteCalificar));
            }
        }

        public int Calificacion
        {
            get => _calificacion;
            set
            {
                _calificacion = value;
                RaisePropertyChanged(nameof(Calificacion));
            }
        }

        /// <summary>
        /// Buscar is not awaited, so the list fills after construction returns.
        /// </summary>
        public IncidentesViewModel()
        {
            SinIncidentes = true;
            Incidentes = new ObservableCollection<Incidentes>();
            CalificarVisible = false;
            Buscar();
        }

        public async Task Buscar()
        {
            var lista = new ObservableCollection<Incidentes>();
            // The empty collection is bound before the request, and results are later added into
            // this same instance.
            Incidentes = lista;
            IsLoading = true;
            IncidentesModel model = new IncidentesModel();
            RootObject<List<Incidentes>> result = await model.GetListAsync(0, 10);
            SinIncidentes = result.TotalCount == 0;
            // The main-thread work runs only on error or when there is data. With zero incidents,
            // only SinIncidentes changes.
            if (result.Error || result.TotalCount > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        SinIncidentes = true;
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        SinIncidentes = false;
                        foreach (Incidentes incidente in result.Result)
                        {
                            lista.Add(incidente);
                        }

                        // Only the first attended incident with no rating is offered, and the
                        // rating is reset to 0 before the prompt is shown.
                        Incidentes e = Incidentes.FirstOrDefault(x => x.Atendido && !x.Calificacion.HasValue);
                        if (e != null)
                        {
                            Calificacion = 0;
                            IncidenteCalificar = e;
                            CalificarVisible = true;
                        }
                    }
                    IsLoading = false;
                });
            }
            // Runs right after the callback is scheduled, so IsLoading may clear before the items
            // appear. The callback clears it again.
            IsLoading = false;
        }

        /// <summary>
        /// Requires IncidenteCalificar to have been set by Buscar.
        /// </summary>
        public async Task GuardarCalificacion()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            // A rating of 0 means none was chosen, so nothing is posted.
            if (Calificacion == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeSeleccionarCalificacion", ci), "Ok");
                IsLoading = false;
                return;
            }

            IncidentesModel model = new IncidentesModel();
            RootObject<int> result = await model.PostAsync(IncidenteCalificar.IdIncidente,Calificacion);
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                IsLoading = false;
            }
            else
            {
                CalificarVisible = false;
                // Reloads without awaiting, and Buscar clears IsLoading when it finishes.
                Buscar();
            }
        }

        /// <summary>
        /// A new command is built on every read. It clears the list and then awaits a full reload.
        /// </summary>
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async delegate
                {
                    Incidentes = new ObservableCollection<Incidentes>();
                    await Buscar();
                });
            }
        }
    }
}
