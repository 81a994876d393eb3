/*
 * Fetches an access code from VisitaModel.GetQrAsync and runs a two-minute countdown, exposed as
 * the Minute and Second strings for display. The load starts in the constructor. On error it
 * raises "CloseError"; on success it stores the code and starts ShowingTimer from the main-thread
 * callback. When the countdown ends the timer raises "Close"; neither name is a declared property
 * here.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class CodigoAccesoViewModel : VellaroViewModelBase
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
        /// Read before every one-second wait. While it is false, the countdown runs through its
        /// remaining steps without waiting and then raises "Close".
        /// </summary>
        public bool Active { get; set; }

        public CodigoAccesoViewModel()
        {
            Codigo = new Codigo();
            Active = true;
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;

            var model = new VisitaModel();
            var result = await model.GetQrAsync(); ;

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
                    // ShowingTimer is async void, so this callback does not wait for it, and
                    // IsLoading turns false as soon as the countdown has started.
                    ShowingTimer();
                }
                IsLoading = false;
            });


        }

        /// <summary>
        /// Counts from 01:59 to 00:00. The outer pass with minute 1 shows 01:59 down to 01:00, and
        /// the pass with minute 0 shows 00:59 down to 00:00. After that second pass _end reaches 2
        /// and the loop breaks, so the minute &gt;= 0 condition never ends it.
        /// </summary>
        private async void ShowingTimer()
        {
            int _end = 0;
            int _minute = 1;

            while (_minute >= 0)
            {
                for (int _second = 59; _second >= 0; _second--)
                {

                    if (_second < 10)
                    {
                        Second = System.Convert.ToString("0" + _second.ToString());
                    }
                    else
                    {
                        Second = System.Convert.ToString(_second);
                    }

                    // Minute is always 1 or 0 here, so a fixed leading zero gives "01" or "00".
                    // Seconds are padded only below 10, for example 7 becomes "07".
                    Minute = System.Convert.ToString("0" + _minute.ToString());

                    if (Active==true)
                    {
                        await Task.Delay(1000);
                    }
                }

                _end += 1;
                if (_end == 2)
                {
                    RaisePropertyChanged("Close");
                    break;
                }
                _minute -= 1;

            }

        }

    }
}
