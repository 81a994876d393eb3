/*
 * Fetches an exit code from PaseSalidaModel.GetQrAsync with the argument true and shows it with a
 * two-minute countdown in the Minute and Second strings. BuscarInvitado starts from the
 * constructor without being awaited. An error shows an alert and raises "CloseError". Success
 * stores the code in Codigo and starts ShowingTimer, which raises "Close" once the countdown
 * reaches 00:00. Neither notification name is a declared property of this class.
 */
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using Xamarin.Forms;
using DradeVo.App.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using System.Resources;

namespace DradeVo.App.ViewModel
{
    public class CodigoSalidaInvitadoViewModel : VellaroViewModelBase
    {
        private Codigo _codigo;
        private string _second;
        private string _minute;

        public string Second
        {
            get => _second;
            set
            {
                _second = value;
                RaisePropertyChanged("Second");
            }
        }

        public string Minute
        {
            get => _minute;
            set
            {
                _minute = value;
                RaisePropertyChanged("Minute");
            }
        }

        public Codigo Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value;
                RaisePropertyChanged("Codigo");
            }
        }

        /// <summary>
        /// Consulted before each one-second wait. While false, the countdown steps run without
        /// delay and the timer reaches "Close" immediately.
        /// </summary>
        public bool Active { get; set; }

        public CodigoSalidaInvitadoViewModel()
        {
            Codigo = new Codigo();
            Active = true;
            BuscarInvitado();
        }

        public async Task BuscarInvitado()
        {
            IsLoading = true;

            var model = new PaseSalidaModel();
            var result = await model.GetQrAsync(true); 

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    RaisePropertyChanged("CloseError");
                }
                else
                {
                    Codigo = result.Result;
                    // ShowingTimer is async void, so this callback does not await it, and
                    // IsLoading turns false while the countdown is still running.
                    ShowingTimer(3);
                }
                IsLoading = false;
            });
        }

        /// <summary>
        /// Runs two passes of 60 steps. The pass with minute 1 displays 01:59 to 01:00, and the
        /// pass with minute 0 displays 00:59 to 00:00. The second pass makes end equal 2, which
        /// raises "Close" and breaks out before minute can drop below zero.
        /// </summary>
        private async void ShowingTimer(int id)
        {

            int end = 0;
            int minute = 1;
            while (minute >= 0)
            {
                for (int second = 59; second >= 0; second--)
                {
                    if (second < 10)
                    {
                        Second = System.Convert.ToString("0" + second.ToString());
                    }
                    else
                    {
                        Second = System.Convert.ToString(second);
                    }
                    // Minute is only ever 1 or 0, so the fixed "0" prefix yields "01" or "00".
                    // Seconds below 10 are padded the same way, for example 9 becomes "09".
                    Minute = System.Convert.ToString("0" + minute.ToString());
                    if (Active)
                    {
                        await Task.Delay(1000);
                    }
                }

                end += 1;
                if (end == 2)
                {
                    RaisePropertyChanged("Close");
                    break;
                }
                minute -= 1;
            }

        }

    }
}
