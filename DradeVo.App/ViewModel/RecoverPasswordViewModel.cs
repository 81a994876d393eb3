/*
 * Sends a password-recovery request for the e-mail address bound to Correo. GuardarCommand rejects
 * an empty or whitespace-only address before making any request. Otherwise it posts the address
 * through RecoverPasswordModel, reports the outcome with localized alerts and raises a Close
 * notification after success.
 */
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using DradeVo.App.Helpers;
using Xamarin.Essentials;

namespace DradeVo.App.ViewModel
{
    class RecoverPasswordViewModel : VellaroViewModelBase
    {
        public RecoverPasswordViewModel()
        {

        }
        private string _correo;
        
        public string Correo
        {
            get { return _correo; }
            set
            {
                _correo = value;
                RaisePropertyChanged("Correo");
            }
        }

        public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(async() =>
                {
                    var resmgr = new System.Resources.ResourceManager($"{ "DradeVo" }.{ "App" }.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    // This check returns before IsLoading is set, so the flag needs no reset on
                    // this path.
                    if (string.IsNullOrWhiteSpace(Correo))
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarSuCorreo", ci), "OK");

                        return;
                    }
                   
                    IsLoading = true;

                    var model = new RecoverPasswordModel();

                    var result = await model.PostAsync(Correo);

                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("SuCódigoDeAccesoSeHaEnviadoAlCorreoSatisfactoriamente", ci), "OK");
                        // Only a change notification named Close is raised. This class stores no
                        // Close value, so listeners react to the event itself.
                        RaisePropertyChanged("Close");
                    }
                    // Reached after both the error alert and the success alert, clearing the busy
                    // flag set before the request.
                    IsLoading = false;
                });
            }
        }
    }
}
