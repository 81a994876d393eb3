/*
 * Closes an IncidenteVicioOculto by posting its IdIncidente, together with the user's
 * Observaciones and Calificacion, through CerrarVicioOcultoModel. Outcomes reach the view as
 * PropertyChanged notifications: "Completado" after a successful post and "Cancelado" from
 * CancelarCommand. The Completado and Cancelado property values themselves are never changed here.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class CerrarVicioOcultoViewModel : VellaroViewModelBase
    {
        public CerrarVicioOcultoViewModel(IncidenteVicioOculto incidente)
        {
            Incidente = incidente;
        }

        public IncidenteVicioOculto Incidente { get; set; }
        /// <summary>
        /// Sent as entered. Nothing here checks its range, and it is 0 if never set.
        /// </summary>
        public int Calificacion { get; set; }
        public string Observaciones { get; set; }
        public bool Completado { get; set; }
        public bool Cancelado { get; set; }

        public async Task Guardar()
        {
            IsLoading = true;

            var model = new CerrarVicioOcultoModel();
            var result = await model.PostAsync(Incidente.IdIncidente, Observaciones, Calificacion);
            // On error only the alert is shown and no notification is raised, so nothing signals
            // completion and the user can try again.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    this.RaisePropertyChanged("Completado");
                }

                IsLoading = false;
            });
        }

        public RelayCommand GuardarCommand
        {

            get
            {

                return new RelayCommand(async () =>
                {
                    await Guardar();
                });

            }

        }

        public RelayCommand CancelarCommand
        {

            get
            {

                return new RelayCommand(() =>
                {
                    this.RaisePropertyChanged("Cancelado");
                });

            }

        }
    }
}
