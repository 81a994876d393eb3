/*
 * Paged consumption items of one month and year, plus their sum. _pagina names the next page and
 * advances after each successful fetch; _ultimaPagina stops requests after an empty page or once
 * the counter reaches the server's page total. After each fetch Total is recomputed over every
 * item loaded so far, so it covers only the pages already seen. RefreshCommand resets paging and
 * the collection, then asks for page 0 again.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The consumption of one month, ten per page, with the month's total.</summary>
    public class ConsumosListViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Consumo> _consumos;
        private bool _sinConsumos;
        private decimal _total;
        private readonly int _mes;
        private readonly int _anio;
        private int _pagina;
        private bool _ultimaPagina;

        public ObservableCollection<Consumo> Consumos
        {
            get { return _consumos; }
            set
            {
                _consumos = value;
                RaisePropertyChanged(nameof(Consumos));
            }
        }

        public bool SinConsumos
        {
            get { return _sinConsumos; }
            set
            {
                _sinConsumos = value;
                RaisePropertyChanged(nameof(SinConsumos));
            }
        }

        public decimal Total
        {
            get { return _total; }
            set
            {
                _total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }

        /// <summary>The month shown, e.g. "marzo 2024".</summary>
        public string FechaString { get; }

        public ConsumosListViewModel(int mes, int anio)
        {
            _mes = mes;
            _anio = anio;
            // A month outside 1 to 12 falls back to January for this label only; the requests
            // still send the given month. E.g. mes 13, anio 2024 is shown as January 2024, with
            // the month name in the current culture.
            FechaString = new DateTime(anio, mes < 1 || mes > 12 ? 1 : mes, 1).ToString("MMMM yyyy");
            Consumos = new ObservableCollection<Consumo>();
            // Not awaited; the first page arrives after construction.
            Buscar();
        }

        /// <summary>Loads the next page of the month.</summary>
        public async Task Buscar()
        {
            // Skips the call while a request runs or after the last page.
            if (IsLoading || _ultimaPagina)
            {
                return;
            }

            IsLoading = true;
            var model = new ConsumosModel();
            // Year goes before month in this call.
            var result = await model.GetAsync(_anio, _mes, _pagina);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var consumo in result.Result)
                    {
                        Consumos.Add(consumo);
                    }
                    _pagina++;
                    // With TotalPages 1 the first successful fetch ends paging.
                    _ultimaPagina = !result.Result.Any() || _pagina >= result.TotalPages;
                }
                // Sum over all loaded items, e.g. pages totalling 120.50 and 30 give 150.50; with
                // nothing loaded it is 0.
                Total = Consumos.Sum(x => x.Total);
                SinConsumos = !Consumos.Any();
                IsLoading = false;
            });
        }

        public RelayCommand RefreshCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Ignored during a load, so the reset cannot mix results of two requests.
                    if (IsLoading)
                    {
                        return;
                    }
                    _pagina = 0;
                    _ultimaPagina = false;
                    Consumos = new ObservableCollection<Consumo>();
                    await Buscar();
                });
            }
        }
    }
}
