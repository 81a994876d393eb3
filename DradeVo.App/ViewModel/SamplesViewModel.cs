/*
 * Lists the zones linked to the signed-in user, switches the session to a chosen zone, and exposes
 * sample lists read from SamplesDefinition. Buscar fetches zones by the stored user email, then on
 * the main thread either shows an error or fills Zonas with the current zone first and marked as
 * selected. LoginCambioSesion re-authenticates with a zone id and, on success, broadcasts
 * "CambioSesion" through MessagingCenter. The navigation constructor subscribes to
 * "Notificaciones" to reload the sample lists. Notifications sent without "base." go through the
 * private RaisePropertyChanged, which fires both the base notification and this class's own event.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class SamplesViewModel : VellaroViewModelBase
    {

        private ObservableCollection<Zonas> _zonas;
        /// <summary>
        /// True only when the user has more than one zone, so a zone selector is worth showing.
        /// </summary>
        private bool _showResidenciales = false;
        public bool ShowResidenciales
        {
            get { return _showResidenciales; }
            set { _showResidenciales = value; base.RaisePropertyChanged(nameof(ShowResidenciales)); }
        }
        public ObservableCollection<Zonas> Zonas
        {
            get { return _zonas; }
            // Uses the base notification directly, so this class's own PropertyChanged event does
            // not fire here.
            set { _zonas = value; base.RaisePropertyChanged(nameof(Zonas)); }
        }
        /// <summary>
        /// This private method and the event below hide the base class's. Calls written without
        /// "base." come here and raise the base notification as well as this class's own PropertyChanged event.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public SamplesViewModel()
        {

            Zonas = new ObservableCollection<Zonas>();
            SamplesCategories = new List<SampleCategory>(SamplesDefinition.SamplesCategories.Values);
            AllSamples = SamplesDefinition.AllSamples;
            SamplesGroupedByCategory = SamplesDefinition.SamplesGroupedByCategory;

        }
        public async Task Buscar()
        {

            // IsLoading is reset only inside the main-thread callback, so further calls return
            // early until the previous result has been handled.
            if (IsLoading)
                return;
            IsLoading = true;
            // Replacing the collection before the request empties the bound list while the request
            // is running.
            Zonas = new ObservableCollection<Zonas>();
            ZonasUsuarioModel _zonasUsuarioModel = new ZonasUsuarioModel();
            var response = await _zonasUsuarioModel.GetListByEmailAsync(Helpers.Settings.User);
            // The alert and the Zonas updates touch the UI, so the response is handled on the main
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                    ShowResidenciales = false;
                }
                else
                {
                    // For example, two zones set true; one zone or none set false.
                    if (response.Result.Count() > 1)
                    {
                        ShowResidenciales = true;
                    }
                    else
                    {
                        ShowResidenciales = false;
                    }

                    // Ordering by a bool puts false before true, so the zone equal to
                    // Settings.IdZona comes first; OrderBy is stable, so the rest keep their
                    // order. With zones 3, 5, 7 and Settings.IdZona 5 the order is 5, 3, 7.
                    foreach (var item in response.Result.OrderBy(x => x.IdZona != Settings.IdZona))
                    {
                        item.Seleccionado = item.IdZona == Settings.IdZona;
                        Zonas.Add(item);
                    }
                    // Add already raises collection notifications; this call also fires this
                    // class's own event for Zonas.
                    RaisePropertyChanged("Zonas");
                }

                IsLoading = false;
            });
        }
        public async Task LoginCambioSesion(int idZona)
        {
            // Unlike Buscar, there is no IsLoading check, so overlapping calls each send a
            // request.
            IsLoading = true;
            LoginModel _loginModel = new LoginModel();
            var response = await _loginModel.AutenticarUsuarioAsync(Settings.User, Helpers.Settings.Password, idZona);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                    IsLoading = false;
                }
                else
                {
                    IsLoading = false;
                    // Other code subscribed to "CambioSesion" on App carries out the session
                    // switch.
                    MessagingCenter.Send<App>(Xamarin.Forms.Application.Current as App, "CambioSesion");
                }
            });
        }

        public void ReloadSamples()
        {
            AllSamples = SamplesDefinition.ReloadSamples();
            // The AllSamples setter has already raised this notification, so it fires twice.
            RaisePropertyChanged(nameof(AllSamples));
        }

        /// <summary>
        /// This constructor leaves Zonas null until Buscar assigns it.
        /// </summary>
        public SamplesViewModel(INavigation navigation)
        {
            SamplesCategories = new List<SampleCategory>(SamplesDefinition.SamplesCategories.Values);
            AllSamples = SamplesDefinition.AllSamples;
            SamplesGroupedByCategory = SamplesDefinition.SamplesGroupedByCategory;

            MessagingCenter.Subscribe<App>(this, "Notificaciones", (variable) =>
            {
                SamplesCategories = new List<SampleCategory>(SamplesDefinition.SamplesCategories.Values);
                SamplesDefinition._allSamples = null;
                AllSamples = SamplesDefinition.AllSamples;
                SamplesGroupedByCategory = SamplesDefinition.SamplesGroupedByCategory;

                // SamplesCategories and SamplesGroupedByCategory are auto-properties that raise
                // nothing on assignment, so they need these explicit notifications.
                RaisePropertyChanged("SamplesCategories");
                RaisePropertyChanged("AllSamples");
                RaisePropertyChanged("SamplesGroupedByCategory");
            }
            );

        }


        public List<SampleCategory> SamplesCategories { get; set; }

        private List<Sample> _allSamples;
        public List<Sample> AllSamples
        {
            get { return _allSamples; }
            set { _allSamples = value; RaisePropertyChanged(nameof(AllSamples)); }
        }

        public List<SampleGroup> SamplesGroupedByCategory { get; set; }

        private Sample _selectedSample;

        public Sample SelectedSample
        {
            get { return _selectedSample; }
            set
            {
                // Assigning the same value again sends no notification.
                if (value != _selectedSample)
                {
                    _selectedSample = value;
                    RaisePropertyChanged(nameof(SelectedSample));
                }
            }
        }
    }
}
