/*
 * Validates a new password entered twice and sends it to the server through ChangePasswordModel.
 * On success it saves the password to Settings.Password and sets Close so the bound view can
 * react. On any validation or server failure it shows a localized alert and leaves Close
 * unchanged. No request is made until all three checks pass.
 */
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Text;
using Xamarin.Forms;
using DradeVo.App.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace DradeVo.App.ViewModel
{
    class ChangePasswordViewModel : VellaroViewModelBase
    {
        bool _close;
        string _password;
        string _confirmPassword;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged("ConfirmPassword");
            }
        }
        public bool Close 
        {
            get=>_close;
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        public ChangePasswordViewModel()
        {

        }

        public RelayCommand GuardarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Alert titles and messages are looked up in the AppResources resource set for
                    // the culture chosen in the multilingual plugin.
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    // The checks run in this order and stop at the first failure: empty password,
                    // empty confirmation, then mismatch. Whitespace-only input counts as empty,
                    // but the equality test is exact, so "abc" and "abc " do not match.
                    if (string.IsNullOrWhiteSpace(Password))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeIngresarContraseña", ci), "OK");
                    }
                    else if (string.IsNullOrWhiteSpace(ConfirmPassword))
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeIngresarConfirmacionContraseña", ci), "OK");
                    }
                    else if (Password != ConfirmPassword)
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("LasContraseñasNoCoinciden", ci), "OK");
                    }
                    else
                    {
                        // IsLoading covers only the server call, not the validation alerts.
                        IsLoading = true;
                        var model = new ChangePasswordModel();

                        var result = await model.PostAsync(Password);
                        if (result.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("LaContraseñaActualizóCorrectamente", ci), "OK");
                            // The stored password is updated only after the server accepts the
                            // change and the success alert has been dismissed.
                            Settings.Password = Password;
                            this.Close = true;
                            RaisePropertyChanged("Close");
                        }
                        IsLoading = false;
                    }
                });
            }
        }

    }
}
