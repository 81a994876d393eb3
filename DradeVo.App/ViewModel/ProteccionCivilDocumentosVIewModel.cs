/*
 * Loads a list of ProteccionCivilDocumentos and exposes it for binding. The constructor marks the
 * list as empty and starts Buscar without awaiting it. Buscar, guarded by the inherited IsLoading
 * flag, replaces the collection, calls ProteccionCivilDocumentosModel.GetListAsync with the fixed
 * argument 66, and on the main thread fills the collection and SinDocumentos and finally clears
 * IsLoading. BuscarCommand lets the view run the same load again.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class ProteccionCivilDocumentosVIewModel : VellaroViewModelBase
    {
        #region Propiedades

        private ObservableCollection<ProteccionCivilDocumentos> _ProteccionCivilDocumentos;

        /// <summary>
        /// Sets and gets the DocumentosProteccionCivil property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<ProteccionCivilDocumentos> DocumentosProteccionCivil
        {
            get
            {
                return _ProteccionCivilDocumentos;
            }

            set
            {
                _ProteccionCivilDocumentos = value;
                RaisePropertyChanged("DocumentosProteccionCivil");
            }
        }

        /// <summary>
        /// True before the first load, after an error, and when the result has no items; false only
        /// when at least one document was returned.
        /// </summary>
        private bool _SinDocumentos;

        /// <summary>
        /// Sets and gets the SinDocumentos property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool SinDocumentos
        {
            get
            {
                return _SinDocumentos;
            }

            set
            {
                _SinDocumentos = value;
                RaisePropertyChanged("SinDocumentos");
            }
        }

        #endregion

        public ProteccionCivilDocumentosVIewModel()
        {
            SinDocumentos = true;
            DocumentosProteccionCivil = new ObservableCollection<ProteccionCivilDocumentos>();
            Buscar();
        }

        public async Task Buscar()
        {
            if (!IsLoading)
            {
                IsLoading = true;
                // Replaced before the request, so the view shows an empty list while waiting and
                // the items are later added to this new instance.
                DocumentosProteccionCivil = new ObservableCollection<ProteccionCivilDocumentos>();
                var docsModel = new ProteccionCivilDocumentosModel();
                var result = await docsModel.GetListAsync(66);
               

                // Results are applied on the UI thread; until this callback runs IsLoading stays
                // true and further Buscar calls return at once.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        // An error forces the empty state before the alert is shown.
                        SinDocumentos = true;
                        await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        // Example: a Result with 0 items sets SinDocumentos to true and adds
                        // nothing; 4 items set it to false and add all four in the order returned.
                        SinDocumentos = result.Result.Count == 0;

                        foreach (var iten in result.Result)
                        {
                            DocumentosProteccionCivil.Add(iten);
                        }

                        // Raised after filling, in addition to the change events the collection
                        // raises for each Add.
                        RaisePropertyChanged("DocumentosProteccionCivil");

                    }

                    IsLoading = false;
                });
            }
        }

        /// <summary>
        /// A new RelayCommand is created on each get; it swaps in an empty collection, then awaits
        /// Buscar. If a load is already running, Buscar returns at once and that load's callback
        /// adds its items to whatever collection the property holds at that moment.
        /// </summary>
        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    DocumentosProteccionCivil = new ObservableCollection<ProteccionCivilDocumentos>();
                    await Buscar();
                });
            }
        }
    }
}
