/*
 * Lists linked accounts and applies the holder's decisions on them. Buscar replaces Cuentas on the
 * main thread with the server's list; the accept-or-reject and unlink methods send one user id,
 * show an alert, and on success reload the whole list, so each account's state comes from the
 * server rather than from a local edit. A failed decision leaves the list untouched. The
 * constructor starts the first load without waiting for it.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The accounts linked to the account holder: pending ones are accepted or rejected, accepted ones can be unlinked.</summary>
    public class CuentasAsociadasViewModel : VellaroViewModelBase
    {
        private ObservableCollection<CuentaAsociada> _cuentas;

        public ObservableCollection<CuentaAsociada> Cuentas
        {
            get { return _cuentas; }
            set
            {
                _cuentas = value;
                RaisePropertyChanged(nameof(Cuentas));
            }
        }

        public CuentasAsociadasViewModel()
        {
            Cuentas = new ObservableCollection<CuentaAsociada>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new CuentasAsociadasModel();
            var result = await model.GetAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A fresh collection is set before filling, so on error the list becomes empty.
                Cuentas = new ObservableCollection<CuentaAsociada>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var cuenta in result.Result)
                    {
                        Cuentas.Add(cuenta);
                    }
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// One call covers both answers: aceptar true accepts and false rejects the link for
        /// idUser. Being async void, callers cannot await it or the reload that follows.
        /// </summary>
        public async void AceptarRechazarCuenta(long idUser, bool aceptar)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new CuentasAsociadasModel();
            var result = await model.PostAsync(idUser, aceptar);
            // Cleared before the alert; Buscar sets it again for the reload.
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                // Failure skips the reload, so the list keeps what it showed.
                return;
            }
            // The reload runs only after the confirmation alert is dismissed.
            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("LosDatosSeGuardaronConExito", ci), "OK");
            await Buscar();
        }

        public async void DesasociarCuenta(long idUser)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            var model = new CuentasAsociadasModel();
            var result = await model.DeleteAsync(idUser);
            IsLoading = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                return;
            }
            // The title here is the fixed text Ok, not a resource string.
            await Application.Current.MainPage.DisplayAlert("Ok", resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
            await Buscar();
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                // Runs a full reload of the list each time.
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
