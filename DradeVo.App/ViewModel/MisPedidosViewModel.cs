/*
 * Loads the user's orders from MisPedidosModel into PedidoCart for a list view. The constructor
 * starts Buscar without awaiting it. Buscar swaps in a fresh collection, fetches the list, and
 * then fills it on the main thread along with TienePedidos and IsLoading.
 */
namespace DradeVo.App.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Resources;
    using System.Threading.Tasks;
    using DradeVo.App.Entities;
    using DradeVo.App.Models;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;
    using Xamarin.Forms;

    public class MisPedidosViewModel : VellaroViewModelBase
    {
        #region Atributos
        private ObservableCollection<PedidoCart> _pedidoCart;
        private bool _tienePedidos;
        /// <summary>
        /// Backing field for Height. Nothing in this class assigns it.
        /// </summary>
        private int _height;

        #endregion
        #region Propiedades

        public int Height
        {
            set
            {
                _height = value;
                RaisePropertyChanged(nameof(Height));
            }
            get { return _height; }
        }

        public ObservableCollection<PedidoCart> PedidoCart
        {
            set
            {
                _pedidoCart = value;
                RaisePropertyChanged(nameof(PedidoCart));
            }
            get { return _pedidoCart; }
        }

        public bool TienePedidos
        {
            set
            {
                _tienePedidos= value;
                RaisePropertyChanged(nameof(TienePedidos));
            }
            get { return _tienePedidos; }
        }


        #endregion

        #region Constructores

        public MisPedidosViewModel()
        {
            this.PedidoCart = new ObservableCollection<PedidoCart>();
            Buscar();
        }
        #endregion

        #region Métodos

        public async Task Buscar()
        {
            // A new collection is assigned before the fetch. Items from an earlier call disappear
            // at once, and repeated calls never duplicate entries.
            PedidoCart = new ObservableCollection<PedidoCart>();
            IsLoading = true;
            var model = new MisPedidosModel();
            var result = await model.GetListAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // TienePedidos ends up true only when the request succeeds with zero orders. An
                // error or a non-empty list sets it to false.
                if (result.Error)
                {
                    TienePedidos = false;
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else if (result.Result.Count == 0)
                {
                    TienePedidos = true;
                }
                else
                {
                    TienePedidos = false;
                    // Items are added one at a time to the collection assigned at the start, so
                    // bound views update per item.
                    foreach (var itemMultas in result.Result)
                    {
                        this.PedidoCart.Add(itemMultas);
                    }
                }
                IsLoading = false;
            });
        }

        #endregion
    }
}
