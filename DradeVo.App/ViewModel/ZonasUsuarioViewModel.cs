/*
 * Loads the residentials linked to the user when constructed and on BuscarCommand, replacing Zonas
 * with a freshly filled collection on the main thread. Unlike the other list view models here, no
 * empty flag is kept; after an error the list is simply left empty.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The residentials the user belongs to.</summary>
    public class ZonasUsuarioViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Zonas> _zonas;

        public ObservableCollection<Zonas> Zonas
        {
            get { return _zonas; }
            set
            {
                _zonas = value;
                RaisePropertyChanged(nameof(Zonas));
            }
        }

        public ZonasUsuarioViewModel()
        {
            Zonas = new ObservableCollection<Zonas>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var model = new ZonasUsuarioModel();
            var result = await model.GetListAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A new collection for each load keeps items from an earlier call out of the
                // result.
                Zonas = new ObservableCollection<Zonas>();
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var zona in result.Result)
                    {
                        Zonas.Add(zona);
                    }
                }
                // IsLoading is cleared only after the error alert is dismissed or all items have
                // been added.
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await Buscar();
                });
            }
        }
    }
}
