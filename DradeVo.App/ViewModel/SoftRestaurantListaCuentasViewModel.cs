/*
 * Shows the accounts already sent to the restaurant system and allows a failed one to be sent
 * again. Buscar swaps in a fresh collection, fetches the list from SoftRestaurantCuentasModel,
 * fills that collection on the UI thread and sets SinCuentas when the list is empty or the request
 * failed. Reenviar works only on accounts present in the loaded list, asks for confirmation and
 * reloads the list after a successful resend.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class SoftRestaurantListaCuentasViewModel : VellaroViewModelBase
    {
        int _page;
        /// <summary>
        /// True when the last load failed or returned zero accounts, so the view can show an empty
        /// state.
        /// </summary>
        bool _sinCuentas;
        ObservableCollection<SoftRestaurantCuenta> _cuentas;

        public bool SinCuentas
        {
            get { return _sinCuentas; }
            set { _sinCuentas = value; RaisePropertyChanged(); }
        }

        public ObservableCollection<SoftRestaurantCuenta> Cuentas
        {
            get { return _cuentas; }
            set { _cuentas = value; RaisePropertyChanged(); }
        }

        public SoftRestaurantListaCuentasViewModel()
        {
            Cuentas = new ObservableCollection<SoftRestaurantCuenta>();

            Buscar();
        }

        public async Task Buscar()
        {
            // The empty collection is bound before the request, so the previous list disappears at
            // once. Items are then added into this same instance, and ObservableCollection change
            // notifications update the view.
            var cuentas = new ObservableCollection<SoftRestaurantCuenta>();
            Cuentas = cuentas;
            IsLoading = true;
            var model = new SoftRestaurantCuentasModel();
            var result = await model.GetAsync();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    SinCuentas = true;
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    SinCuentas = result.Result.Count == 0;
                    foreach(var cuenta in result.Result)
                    {
                        cuentas.Add(cuenta);
                    }
                }
                IsLoading = false;
            });
        }


        /// <summary>
        /// Looks the id up only in the currently loaded Cuentas. It rejects accounts it cannot find
        /// and accounts already marked AbrioCorrectamente, and posts the resend only when the user
        /// answers yes.
        /// </summary>
        public async Task Reenviar(long idCuenta)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;

            var model = new SoftRestaurantCuentasModel();
            var cuenta = Cuentas.FirstOrDefault(x => x.Id == idCuenta);
            if (cuenta == null)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoEncontroCuenta", ci), "Ok");
                IsLoading = false;
                return;
            }
            if (cuenta.AbrioCorrectamente == true)
            {
                await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoReenviarAbiertas", ci), "Ok");
                IsLoading = false;
                return;
            }

            if (await App.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmación", ci), resmgr.GetString("ConfirmacionReenviarCuenta", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
            {
                var result = await model.PostAsync(cuenta.Id);

                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), result.ErrorDescription, "Ok");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("CuentaEnviadaCorrectamente", ci), "Ok");
                    // Reloads so the list shows the state after the resend.
                    await Buscar();


                }

                
            }

            IsLoading = false;
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Clears the bound list before Buscar runs.
                    Cuentas = new ObservableCollection<SoftRestaurantCuenta>();
                    await Buscar();
                });
            }
        }
        
    }
}
