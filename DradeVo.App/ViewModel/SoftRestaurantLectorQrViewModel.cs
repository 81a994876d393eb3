/*
 * Drives the screen that opens a restaurant account from a scanned QR code. Buscar loads the area,
 * station and waiter lists from SoftRestaurantModel and applies any server-side preselection.
 * ValidarQr posts the scanned code and stores the returned user. AbrirCuenta checks that a user
 * exists and that every field is filled in, then posts a CuentaSoftRestaurant built from them. The
 * preselected ids that Buscar remembers are what Limpiar uses to restore the form after a
 * successful submission, so a QR code must be validated before AbrirCuenta can proceed.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using DradeVo.App.Entities;
using Plugin.Settings;
using Plugin.Multilingual;
using System.Globalization;
using DradeVo.App.Models;
using System.Resources;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using DradeVo.App.Helpers;
namespace DradeVo.App.ViewModel
{
    public class SoftRestaurantLectorQrViewModel : VellaroViewModelBase
    {
        /// <summary>
        /// Set by ValidarQr from the server's reply to a scanned code and cleared by Limpiar.
        /// AbrirCuenta stops with an error while it is null.
        /// </summary>
        SoftRestaurantUser _softRestaurantUser;
        bool _userDataVisible;

        List<AreasSoftRestaurant> _areas;
        List<EstacionesSoftRestaurant> _estaciones;
        List<MeserosSoftRestaurant> _meseros;

        /// <summary>
        /// Remembered by Buscar only when the server's preselected id matched an item in the loaded
        /// list. They stay null otherwise, so Limpiar has nothing to restore for that field.
        /// </summary>
        long? _preSelectedArea;
        long? _preSelectedEstacion;
        long? _preSelectedMesero;

        AreasSoftRestaurant _selectedArea;
        EstacionesSoftRestaurant _selectedEstacion;
        MeserosSoftRestaurant _selectedMesero;

        string _mesa;
        /// <summary>
        /// Zero means "not entered": AbrirCuenta rejects it and Limpiar resets to it.
        /// </summary>
        int _numPersonas;

        public SoftRestaurantUser SoftRestaurantUser
        {
            get { return _softRestaurantUser; }
            set { _softRestaurantUser = value; RaisePropertyChanged("SoftRestaurantUser");  }
        }
        public bool UserDataVisible
        {
            get { return _userDataVisible; }
            set { _userDataVisible = value; RaisePropertyChanged("UserDataVisible"); }
        }
        public List<AreasSoftRestaurant> Areas
        {
            get { return _areas; }
            set { _areas = value; RaisePropertyChanged("Areas"); }
        }
        public List<EstacionesSoftRestaurant> Estaciones
        {
            get { return _estaciones; }
            set { _estaciones = value; RaisePropertyChanged("Estaciones"); }
        }
        public List<MeserosSoftRestaurant> Meseros
        {
            get { return _meseros; }
            set { _meseros = value; RaisePropertyChanged("Meseros"); }
        }
        public AreasSoftRestaurant SelectedArea
        {
            get { return _selectedArea; }
            set { _selectedArea = value; RaisePropertyChanged("SelectedArea"); }
        }
        public EstacionesSoftRestaurant SelectedEstacion
        {
            get { return _selectedEstacion; }
            set { _selectedEstacion = value; RaisePropertyChanged("SelectedEstacion"); }
        }
        public MeserosSoftRestaurant SelectedMesero
        {
            get { return _selectedMesero; }
            set { _selectedMesero = value; RaisePropertyChanged("SelectedMesero"); }
        }
        public string Mesa
        {
            get { return _mesa; }
            set { _mesa = value; RaisePropertyChanged("Mesa"); }
        }
        public int NumPersonas
        {
            get { return _numPersonas; }
            set { _numPersonas = value; RaisePropertyChanged("NumPersonas"); }
        }

        public SoftRestaurantLectorQrViewModel()
        {
            // The user-data section stays hidden until ValidarQr succeeds.
            UserDataVisible = false;
            // The constructor returns before the lists arrive, so the bound lists stay null until
            // Buscar's main-thread callback assigns them.
            Buscar();
           
        }

        public async Task Buscar()
        {
            // Localized alert titles and messages are looked up in the app's resource file for the
            // culture currently selected through the multilingual plugin.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new SoftRestaurantModel();

            var result = await model.GetAsync();

            // The result is applied on the UI thread, so the bound properties and the alert are
            // touched from there.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "Ok");
                }
                else
                {
                    Areas = result.Result.Areas;
                    Estaciones = result.Result.Estaciones;
                    Meseros = result.Result.Meseros;
                    // For example, if PreSelectedArea is 3 and Areas holds an item with Id 3, that
                    // item becomes selected and 3 is remembered. If no item matches, both the
                    // selection and the remembered id become null.
                    if (result.Result.PreSelectedArea != null)
                    {
                        SelectedArea = Areas.FirstOrDefault(x => x.Id == result.Result.PreSelectedArea);
                        _preSelectedArea = SelectedArea?.Id;
                    }
                    if (result.Result.PreSelectedEstacion != null)
                    {
                        SelectedEstacion = Estaciones.FirstOrDefault(x => x.Id == result.Result.PreSelectedEstacion);
                        _preSelectedEstacion = SelectedEstacion?.Id;
                    }
                    if (result.Result.PreSelectedMesero != null)
                    {
                        SelectedMesero = Meseros.FirstOrDefault(x => x.Id == result.Result.PreSelectedMesero);
                        _preSelectedMesero = SelectedMesero?.Id;
                    }
                }
                // Runs after either branch, so the loading indicator clears whether or not the
                // request failed.
                IsLoading = false;
            });
        }

        public async Task ValidarQr(string code)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new SoftRestaurantModel();
          
            var result = await model.PostAsync(code);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "Ok");
                    IsLoading = false;
                    // A failed validation hides the user-data section.
                    UserDataVisible = false;
                }
                else
                {
                    SoftRestaurantUser = result.Result;
                    UserDataVisible = true;
                    IsLoading = false;
                }
            });
        }

        /// <summary>
        /// Runs the checks in a fixed order: user, area, station, waiter, table, number of people.
        /// The first missing value shows its own localized message, clears IsLoading and returns
        /// before anything is sent.
        /// </summary>
        public async Task AbrirCuenta()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var modelLogin = new SoftRestaurantModel();

            if (SoftRestaurantUser == null)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("EscanearQrPrimero", ci), "Ok");
                IsLoading = false;
                return;
            }
            if (SelectedArea == null)
            {
                    await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarArea", ci), "OK");
                    IsLoading = false;
                    return;
            }
            if (SelectedEstacion == null)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarEstacion", ci), "Ok");
                IsLoading = false;
                return;
            }
            if (SelectedMesero == null)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeSeleccionarMesero", ci), "Ok");
                IsLoading = false;
                return;
            }
            if (string.IsNullOrEmpty(Mesa))
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeIngresarMesa", ci), "Ok");
                IsLoading = false;
                return;
            }
            // Only zero is rejected here.
            if (NumPersonas == 0)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("DebeEspecificarNoPersonas", ci), "Ok");
                IsLoading = false;
                return;
            }

            // The payload takes the IdArea, IdEstacion and IdMesero fields of the selected items,
            // not the Id field that preselection matching uses.
            var model = new CuentaSoftRestaurant()
            {
                IdCliente = SoftRestaurantUser.IdClienteSoftRestaurant,
                Mesa = Mesa,
                IdMesero = SelectedMesero.IdMesero,
                IdArea = SelectedArea.IdArea,
                IdEstacion = SelectedEstacion.IdEstacion,
                NumeroPersonas = NumPersonas,
                NombreInvitado = SoftRestaurantUser.Invitado
            };

            
            var result =  await modelLogin.PostAsync(model);

            if (result.Error)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "Ok");
            }
            else
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("CuentaEnviadaCorrectamente", ci), "Ok");
                // Resets the form only after a successful post. On error the entered values stay
                // so the user can retry.
                Limpiar();
            }

            IsLoading = false;
        }

        /// <summary>
        /// Clears the user, table and people count, hides the user data, and reselects the
        /// remembered defaults by looking their ids up again in the current lists. For example, a
        /// remembered area id of 3 reselects the Areas item with Id 3, while a field with no
        /// remembered id is cleared. An id is remembered only after its list has loaded, so the
        /// lookups do not run against an unloaded list.
        /// </summary>
        public async Task Limpiar()
        {
            SoftRestaurantUser = null;
            SelectedArea = _preSelectedArea != null ? Areas.FirstOrDefault(x => x.Id == _preSelectedArea) : null;
            SelectedEstacion = _preSelectedEstacion != null ? Estaciones.FirstOrDefault(x => x.Id == _preSelectedEstacion) : null;
            SelectedMesero = _preSelectedMesero != null ? Meseros.FirstOrDefault(x => x.Id == _preSelectedMesero) : null;
            // An empty table value is what AbrirCuenta treats as missing.
            Mesa = "";
            NumPersonas = 0;
            
            UserDataVisible = false;
        }
        /// <summary>
        /// A new command is built on each read of the property. Executing it starts AbrirCuenta.
        /// </summary>
        public RelayCommand AbrirCuentaCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    AbrirCuenta();
                });
            }
        }
    }

}
