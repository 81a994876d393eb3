/*
 * Loads a fixed list of civil-protection documents into Reglamentos at construction and again on
 * BuscarCommand. Buscar fetches the list through ProteccionCivilDocumentosModel. On the main
 * thread it then fills the collection and sets SinReglamentos for the empty state. IsLoading keeps
 * a second load from starting while one is running.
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
    class ReglamentosViewModel : VellaroViewModelBase
    {
        ObservableCollection<ProteccionCivilDocumentos> _Reglamentos;
        public ObservableCollection<ProteccionCivilDocumentos> Reglamentos
        {
            get { return _Reglamentos; }
            set
            {
                _Reglamentos = value;
                RaisePropertyChanged("Reglamentos");
            }
        }

        /// <summary>
        /// Starts true so the empty state shows until a load returns items.
        /// </summary>
        bool _SinReeglamentos;
        public bool SinReglamentos
        {
            get { return _SinReeglamentos; }
            set
            {
                _SinReeglamentos = value;
                RaisePropertyChanged("SinReglamentos");
            }
        }

        public ReglamentosViewModel()
        {
            SinReglamentos = true;
            Reglamentos = new ObservableCollection<ProteccionCivilDocumentos>();
            // Started without awaiting, so the constructor returns before the documents arrive.
            Buscar();
        }

        public async Task Buscar()
        {
            if (!IsLoading)
            {
                IsLoading = true;
                // Cleared before the request, so the old list disappears while loading and stays
                // empty after an error.
                Reglamentos = new ObservableCollection<ProteccionCivilDocumentos>();
                var model = new ProteccionCivilDocumentosModel();
                var result = await model.GetListAsync(67);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        // An error also counts as having no documents, so the empty state shows
                        // along with the alert.
                        SinReglamentos = true;
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        SinReglamentos = result.Result.Count == 0;

                        foreach (var i in result.Result)
                        {
                            Reglamentos.Add(i);
                        }
                        // Raised again after filling, so bindings that read the whole collection
                        // refresh once all items are added.
                        RaisePropertyChanged("Reglamentos");
                    }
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
                    // If a load is already running, Buscar returns at once. The list reset here
                    // then stays empty until that running load's callback fills the current
                    // collection.
                    Reglamentos = new ObservableCollection<ProteccionCivilDocumentos>();
                    await Buscar();
                });
            }
        }
    }
}
