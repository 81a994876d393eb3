/*
 * Backs a login screen: it holds the user name and password and keeps them in Settings according
 * to the remember-password choice. It authenticates through LoginModel after working out which
 * zone the user belongs to. The constructor restores stored values and, for an account already
 * confirmed, runs IngresarCommand straight away. IngresarCommand validates input, fetches the
 * user's zones, asks the user to pick one when there are several, authenticates with the chosen
 * IdZona and on success updates Settings flags. Both commands finish by setting Close to true,
 * which is the signal this view model raises when the screen is done.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class LoginViewModel : VellaroViewModelBase
    {
        #region Declarations

        bool _close;
        string _login;
        string _password;
        bool _recordarContrasena;

        #endregion

        #region Properties
        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        public string MainText { get; set; }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                RaisePropertyChanged("Login");
            }
        }

        /// <summary>
        /// Setting this also writes Settings.RecordarContrasena; turning it off wipes the stored
        /// password and clears the bound Password.
        /// </summary>
        public bool RecordarContrasena
        {
            get { return _recordarContrasena; }
            set
            {
                _recordarContrasena = value;
                Settings.RecordarContrasena = value;
                if (!value)
                {
                    Settings.Password = string.Empty;
                    Password = Settings.Password;
                }
                RaisePropertyChanged("RecordarContrasena");
            }
        }

        public int IdZona { get; set; }
        #endregion

        #region Constructor
        public LoginViewModel()
        {
            if (!this.IsInDesignMode)
            {
                // The field is set directly, bypassing the setter, so restoring a false value does
                // not wipe the stored password.
                _recordarContrasena = DradeVo.App.Helpers.Settings.RecordarContrasena;
                // A confirmed account with a stored token or user name logs in automatically with
                // the stored credentials; the two branches do the same work.
                if (DradeVo.App.Helpers.Settings.Confirmado)
                {
                    if (!string.IsNullOrWhiteSpace(DradeVo.App.Helpers.Settings.Token))
                    {
                        Login = DradeVo.App.Helpers.Settings.User;
                        Password = DradeVo.App.Helpers.Settings.Password;
                        // Execute starts the async command body and returns without waiting for
                        // it.
                        IngresarCommand.Execute(null);
                    }
                    else if (!string.IsNullOrWhiteSpace(DradeVo.App.Helpers.Settings.User))
                    {
                        Login = DradeVo.App.Helpers.Settings.User;
                        Password = DradeVo.App.Helpers.Settings.Password;
                        IngresarCommand.Execute(null);
                    }
                }
                else
                {
                    // For an account that is not confirmed, only the user is prefilled, and the
                    // password only when it is set to be remembered.
                    Login = DradeVo.App.Helpers.Settings.User;
                    if (DradeVo.App.Helpers.Settings.RecordarContrasena)
                    {
                        Password = DradeVo.App.Helpers.Settings.Password;
                    }
                }
            }
        }
        #endregion 

        #region Commands

        /// <summary>
        /// Each read of this property builds a new RelayCommand around the same body.
        /// </summary>
        public RelayCommand IngresarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Every early return below clears IsLoading again.
                    IsLoading = true;
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    if (string.IsNullOrWhiteSpace(Login))
                    {
                        await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeIngresarElUsuario", ci), "OK");
                        IsLoading = false;
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(Password))
                    {
                        await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeIngresarLaContraseña", ci), "OK");
                        IsLoading = false;
                        return;
                    }
                    ZonasUsuarioModel newRestService1 = new ZonasUsuarioModel();
                    // The login text is used as the email to look up the user's zones.
                    var resultZonas = await newRestService1.GetListByEmailAsync(Login);

                    // If the zone lookup fails, IdZona keeps whatever value it already had and
                    // authentication still goes ahead.
                    if (!resultZonas.Error)
                    {
                        if (resultZonas.Result != null)
                        {                            
                            if (resultZonas.Result.Count > 1)
                            {
                                // With several zones the user picks one by name. Dismissing the
                                // sheet gives null, and either that or the cancel button aborts
                                // the login.
                                var answer = await App.Current.MainPage.DisplayActionSheet(resmgr.GetString("QueResidencialAcceder", ci), null, resmgr.GetString("CANCELAR", ci), resultZonas.Result.Select(x => x.Nombre).ToArray());
                                if (answer == null || answer == resmgr.GetString("CANCELAR", ci))
                                {
                                    IsLoading = false;
                                    return;
                                }


                                DradeVo.App.Helpers.Settings.FirstEnterNip = false;
                                // Zones are matched by name, so if two share a name the first one
                                // is used.
                                var zona = resultZonas.Result.FirstOrDefault(x => x.Nombre == answer);
                                this.IdZona = zona.IdZona;
                            }
                            else
                            {
                                var zona = resultZonas.Result.FirstOrDefault();
                                // A single zone is used directly; an empty list leaves zona null
                                // and gives IdZona 0.
                                this.IdZona = zona?.IdZona ?? 0;
                            }
                        }
                        else
                        {
                            this.IdZona = 0;
                        }
                    }

                    LoginModel newRestService = new LoginModel();
                    RootObject<int> result = await newRestService.AutenticarUsuarioAsync(Login, Password, this.IdZona);

                    if (result.Error)
                    {
                        await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "OK");
                        IsLoading = false;
                    }
                    else
                    {
                        IsLoading = false;
                        // Marking the account registered and confirmed makes the constructor log
                        // in automatically the next time it runs, provided a user name or token is
                        // stored.
                        DradeVo.App.Helpers.Settings.Registrado = true;
                        DradeVo.App.Helpers.Settings.Confirmado = true;
                        DradeVo.App.Helpers.Settings.Online = false;
                        Close = true;
                    }
                });
            }
        }

        public RelayCommand RegistrarseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Clears the stored credentials and the registered flag before closing.
                    DradeVo.App.Helpers.Settings.Registrado = false;
                    DradeVo.App.Helpers.Settings.User = "";
                    DradeVo.App.Helpers.Settings.Password = "";
                    Close = true;
                });
            }
        }
        #endregion
    }
}
