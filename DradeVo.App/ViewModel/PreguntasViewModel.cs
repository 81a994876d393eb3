/*
 * Loads the questions of one questionnaire and exposes them for binding. The constructor stores
 * the id and display name, marks the list as empty and starts Buscar without awaiting it. Buscar
 * fetches through CuestionariosModel.GetAsync, then on the main thread fills PreguntasC, sets
 * SinPreguntas and only then publishes the stored name as Cuestionario. The inherited IsLoading
 * flag blocks overlapping loads and is cleared inside the main-thread callback, so it stays set
 * until the list is filled or the error alert has been shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using DradeVo.App.Entities;
using DradeVo.App.Models;
using Xamarin.Forms;
using System.Linq.Expressions;

namespace DradeVo.App.ViewModel
{
    public class PreguntasViewModel : VellaroViewModelBase
    {
        #region Propiedades

        private ObservableCollection<DradeVo.App.Entities.Preguntas> _preguntas;
        /// <summary>
        /// Questionnaire id passed to CuestionariosModel.GetAsync on every Buscar call.
        /// </summary>
        public int IdCuestionario;
        /// <summary>
        /// Name kept from the constructor and copied into Cuestionario only after a successful
        /// load, so the bound title stays unset when the request reports an error.
        /// </summary>
        public string cues;

        public ObservableCollection<DradeVo.App.Entities.Preguntas> PreguntasC
        {
            get
            {
                return _preguntas;
            }
            set
            {
                _preguntas = value;
                RaisePropertyChanged("PreguntasC");
            }
        }

        private string _cuestionario;
        private string _resReactivo;

        private bool _sinPreguntas;

        public bool SinPreguntas
        {
            get
            {
                return _sinPreguntas;
            }
            set
            {
                _sinPreguntas = value;
                RaisePropertyChanged("SinPreguntas");
            }

        }

        public string Cuestionario
        {
            get
            {
                return _cuestionario;
            }
            set
            {
                _cuestionario = value;
                RaisePropertyChanged("Cuestionario");
            }
        }
        #endregion

        public PreguntasViewModel(int idCuestionario, string Nombre)
        {
            cues = Nombre;
            IdCuestionario = idCuestionario;
            // Starts as true so the empty state shows until results arrive; Buscar overwrites it
            // only on success.
            SinPreguntas = true;
            PreguntasC = new ObservableCollection<DradeVo.App.Entities.Preguntas>();
            // The returned task is not awaited, so the constructor returns before any data is
            // loaded.
            Buscar();
        }

        public async Task Buscar()
        {
            // A call made while a load is running does nothing and returns a completed task.
            if (!IsLoading)
            {
                IsLoading = true;
                int rentaService = 1;
                var docsModel = new CuestionariosModel();
                var result = await docsModel.GetAsync(IdCuestionario, rentaService);
                // Replacing the collection raises PropertyChanged and makes sure results from an
                // earlier call are never appended to.
                PreguntasC = new ObservableCollection<DradeVo.App.Entities.Preguntas>();

                // The result is applied on the UI thread, where the bound collection and the alert
                // are touched; IsLoading is cleared only after this callback runs.
                Device.BeginInvokeOnMainThread(async () =>
                {
                if (result.Error)
                    {
                        await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                    // Example: an empty Result sets SinPreguntas to true and adds nothing; three
                    // items set it to false and add all three in the order returned.
                    SinPreguntas = !result.Result.Any();
                        foreach (var preguntas in result.Result)
                        {
                            PreguntasC.Add(preguntas);
                        }
                        Cuestionario = cues;

                    }

                    IsLoading = false;

                });
            }
        }
    }
}
