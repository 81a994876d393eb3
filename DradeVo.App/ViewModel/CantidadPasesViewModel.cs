/*
 * Fetches the remaining pass count from TitularesModel.GetAsync and publishes it as NumPases and
 * as a title string for binding. Pases and ContarPases make the same request. Pases reports the
 * outcome only through IsVisibleNombreCompleto, while ContarPases shows an alert with either the
 * error text or the title. Both apply the result inside Device.BeginInvokeOnMainThread, so bound
 * properties change on the UI thread.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    class CantidadPasesViewModel : VellaroViewModelBase
    {
        string _titulo;
        int _pase;

        public string TituloPases
        {
            get => _titulo;
            set
            {
                _titulo = value;
                RaisePropertyChanged("TituloPases");
            }
        }
        public int NumPases
        {
            get => _pase;
            set
            {
                _pase = value;
                RaisePropertyChanged("NumPases");
            }
        }

        public CantidadPasesViewModel()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            new EtiquetasModel();
            IsLoading = false;
            IsLoading = false;
        }
        
        bool isVisibleNombreCompleto;

        public bool IsVisibleNombreCompleto
        {
            get => isVisibleNombreCompleto;
            set
            {
                isVisibleNombreCompleto = value;
                RaisePropertyChanged("IsVisibleNombreCompleto");
            }
        }

        /// <summary>
        /// Silent load: on error it hides the IsVisibleNombreCompleto element and leaves NumPases
        /// and TituloPases unchanged. IsLoading goes back to false as soon as the callback is
        /// queued, which can be before the new values are set.
        /// </summary>
        public async Task Pases()
        {
            IsLoading = true;
            TitularesModel model = new TitularesModel();

            var pasesRestantesResult = await model.GetAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (pasesRestantesResult.Error)
                {
                    IsVisibleNombreCompleto=false;
                    return;
                }
                else
                {
                    IsVisibleNombreCompleto = true;
                    NumPases = pasesRestantesResult.Result.Restantes;
                    // Example: Restantes 12 gives "NÚMERO DE PASES DISPONIBLES: 12".
                    TituloPases = "NÚMERO DE PASES DISPONIBLES: " + NumPases.ToString();

                    RaisePropertyChanged("NumPases");
                    RaisePropertyChanged("Titulo");                    
                }
            });
            IsLoading = false;
        }
        
        /// <summary>
        /// Same fetch as Pases, but the result is shown to the user: an error alert with
        /// ErrorDescription, or an alert titled PASES DISPONIBLES whose message is the new
        /// TituloPases. IsLoading is cleared inside the main-thread callback, after the awaited
        /// alert has been dismissed.
        /// </summary>
        public async Task ContarPases()
        {
            IsLoading = true;
            TitularesModel model = new TitularesModel();

            var pasesRestantesResult = await model.GetAsync();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (pasesRestantesResult.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", pasesRestantesResult.ErrorDescription, "OK");
                    IsLoading = false;
                    return;
                }
                else
                {
                    NumPases = pasesRestantesResult.Result.Restantes;
                    TituloPases = "NÚMERO DE PASES DISPONIBLES: " + NumPases.ToString();

                    RaisePropertyChanged("NumPases");
                    RaisePropertyChanged("TituloPases");
                    await Application.Current.MainPage.DisplayAlert("PASES DISPONIBLES", TituloPases, "Ok");
                    IsLoading = false;
                }
                IsLoading = false;
            });
        }
    }
}
