/*
 * Searches residentials by name: Buscar sends TextoBusqueda to ZonasModel and replaces
 * ListaFiltrada with what the server returns. The constructor runs a first search with empty text,
 * and SearchCommand repeats the search with whatever the user has typed.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The residentials found by name (ZonasPage); the page stores the one tapped.</summary>
    public class ZonasViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Zonas> _listaFiltrada;
        private string _textoBusqueda;

        public ObservableCollection<Zonas> ListaFiltrada
        {
            get { return _listaFiltrada; }
            set
            {
                _listaFiltrada = value;
                RaisePropertyChanged(nameof(ListaFiltrada));
            }
        }

        public string TextoBusqueda
        {
            get { return _textoBusqueda; }
            set
            {
                _textoBusqueda = value;
                RaisePropertyChanged(nameof(TextoBusqueda));
            }
        }

        public ZonasViewModel()
        {
            // Empty text is set before the first Buscar, so that call sends an empty string as the
            // search text.
            TextoBusqueda = string.Empty;
            ListaFiltrada = new ObservableCollection<Zonas>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ZonasModel();
            // The ?? guard sends an empty string if a binding has set TextoBusqueda to null.
            var result = await model.GetListAsync(TextoBusqueda ?? string.Empty);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The list is rebuilt on each search, so an error leaves it empty rather than
                // showing the previous results.
                ListaFiltrada = new ObservableCollection<Zonas>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var zona in result.Result)
                    {
                        ListaFiltrada.Add(zona);
                    }
                }
                IsLoading = false;
            });
        }

        public RelayCommand SearchCommand
        {
            get
            {
                // The command awaits Buscar, which reads TextoBusqueda at call time, so the
                // current text is the one used.
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
