/*
 * Loads the assembly list through AsambleasModel into a bindable collection and tracks whether it
 * is empty.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class AsambleaListViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Entities.Asamblea> _asambleas;
        public ObservableCollection<Entities.Asamblea> Asambleas
        { get { return _asambleas; } set { _asambleas = value; RaisePropertyChanged("Asambleas"); } }

        private bool _sinAsambleas;
        public bool SinAsambleas { get { return _sinAsambleas; } set { _sinAsambleas = value; RaisePropertyChanged("SinAsambleas"); } }

        /// <summary>
        /// SinAsambleas starts true so the empty state shows until the first successful load.
        /// </summary>
        public AsambleaListViewModel()
        {
            SinAsambleas = true;
        }

        public async Task Buscar()
        {
            // A call made while a load is running is dropped, not queued.
            if (IsLoading)
                return;
            IsLoading = true;
            AsambleasModel model = new AsambleasModel();
            var result = await model.GetListAsync();
            // Replaced before dispatching, so on error the view is left with an empty list while
            // SinAsambleas keeps its prior value.
            Asambleas = new ObservableCollection<Entities.Asamblea>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    IsLoading = false;
                }
                else
                {
                    // Set before filling so the empty-state flag matches the returned count.
                    SinAsambleas = !result.Result.Any();

                    foreach (var item in result.Result)
                    {
                        this.Asambleas.Add(item);
                    }
                    IsLoading = false;
                }
            });
        }
    }
}
