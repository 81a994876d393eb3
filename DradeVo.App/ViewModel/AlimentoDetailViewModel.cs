/*
 * Loads one dish with its option groups, shows them as grouped lists for selection, and sends the
 * chosen dish, options and quantity as an order line. The constructor starts Buscar, which fetches
 * the dish and fills Complementos in a fixed order: a header group holding the dish itself, one
 * group per option group from the result, and a last group for special instructions.
 * AgregarAlCarrito depends on that order and on the Selected flags of the items; it prices the
 * line and posts it as a new or updated order line. Both methods report to the view through
 * IsLoading, dialogs and a PropertyChanged named Close.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class AlimentoDetailViewModel : VellaroViewModelBase
    {

        /// <summary>
        /// An idDetallePedido of zero means a new order line. Any other value names an existing
        /// line to edit: it sets IsUpdate and is passed to both the fetch and the post. Cantidad
        /// starts at 1.
        /// </summary>
        public AlimentoDetailViewModel(long idAlimento = 9, long idDetallePedido = 0)
        {
            IdAlimento = idAlimento;
            IdDetallePedido = idDetallePedido;
            IsUpdate = IdDetallePedido != 0;
            Cantidad = 1;
            Complementos = new ObservableCollection<ComplementosList>();
            // Buscar is not awaited. This continuation runs only if it faults, and it clears
            // IsLoading on the main thread so the loading state does not stay on after a failed
            // fetch.
            Buscar().ContinueWith(t =>
            {
                var ex = t.Exception;
                Device.BeginInvokeOnMainThread(() => IsLoading = false);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private Alimentos _alimento;

        public Alimentos Alimento
        {
            get { return _alimento; }
            set
            {
                _alimento = value;
                RaisePropertyChanged(nameof(Alimento));
            }
        }
        private ObservableCollection<ComplementosList> _complementos;

        public ObservableCollection<ComplementosList> Complementos
        {
            get { return _complementos; }
            set
            {
                _complementos = value;
                RaisePropertyChanged(nameof(Complementos));
            }
        }

        private decimal _precioTotal;

        public decimal PrecioTotal
        {
            get { return _precioTotal; }
            set
            {
                _precioTotal = value;
                RaisePropertyChanged(nameof(PrecioTotal));
            }
        }
        public long IdAlimento { get; set; }
        public long IdDetallePedido { get; set; }

        private int _cantidad;

        public int Cantidad
        {
            get { return _cantidad; }
            set
            {
                _cantidad = value;
                RaisePropertyChanged(nameof(Cantidad));
            }
        }

        private bool _isUpdate;

        public bool IsUpdate
        {
            get { return _isUpdate; }
            set
            {
                _isUpdate = value;
                RaisePropertyChanged(nameof(IsUpdate));
            }
        }



        /// <summary>
        /// Fetches the dish for IdAlimento, plus IdDetallePedido when editing, and appends its
        /// groups to Complementos.
        /// </summary>
        public async Task Buscar()
        {
            // Localized strings come from the AppResources resource set in the assembly that holds
            // TranslateExtension. They are read in the culture chosen through CrossMultilingual.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            AlimentoModel model = new AlimentoModel();
            var result = await model.GetAsync(IdAlimento, IdDetallePedido);
            // div is the product of the item counts of all option groups, so it ends at zero
            // exactly when some group has no items; counts 3, 2 and 0 give 3, 6, 0. On an error
            // result the loop is skipped and div stays 1, so the error is shown in the else
            // branch.
            int div = 1;
            if (!result.Error)
            foreach (var item in result.Result.ComplementosAlimento)
            {
                div *= item.Complementos.Count();
            }
            // A dish with an empty option group is treated as not found: an alert is shown and
            // Close is raised, and no lists are filled.
            if (div == 0)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("NoSeEncontroElAlimentoSeleccionado", ci), "OK");
                RaisePropertyChanged("Close");
            }
            else
            {
                // Alimento and the bound collection are changed on the main thread, where
                // IsLoading is also cleared once the lists are built.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        Alimento = new Alimentos()
                        {
                            Nombre = result.Result.Nombre,
                            Descripcion = result.Result.Descripcion,
                            IdAlimento = result.Result.IdAlimento,
                            PrecioUnitario = result.Result.PrecioUnitario,
                            Imagen = result.Result.Imagen,
                            IdRestaurant = result.Result.IdRestaurant
                        };
                        RaisePropertyChanged(nameof(Alimento));
                        // The first group is the dish itself, as a single item with FaseLista 1
                        // and no title or selection limit.
                        var pList = new ComplementosList();
                        pList.Complementos.Add(new Complementos()
                        {
                            Foto = result.Result.Imagen,
                            Nombre = result.Result.Nombre,
                            Descripcion = result.Result.Descripcion,
                            FaseLista = 1
                        });
                        Complementos.Add(pList);
                        foreach (var item in result.Result.ComplementosAlimento)
                        {
                            var compl = new ComplementosList();
                            compl.Titulo = item.Titulo;
                            compl.Cantidad = item.Cantidad;
                            compl.IdComplemento = item.IdComplemento;
                            compl.Obligatorio = item.Obligatorio;
                            // Each option group keeps its title, its limit (Cantidad), its id and
                            // its required flag from the result. Its items are copied into the
                            // group as they come.
                            compl.Complementos.AddRange(item.Complementos);
                            Complementos.Add(compl);
                        }
                        // The last group, marked by IdComplemento -1 and FaseLista 3, carries the
                        // free-text instructions and the quantity from the result. Its item is
                        // Activo only when editing, and it has a price of 0, so selecting it never
                        // changes the total. AgregarAlCarrito reads the instructions from the last
                        // item of the last group, so this group must stay the final one added.
                        var ins = new ComplementosList();
                        ins.Titulo = resmgr.GetString("InstruccionesEspeciales", ci);
                        ins.IdComplemento = -1;
                        ins.Cantidad = 0;
                        ins.Add(new Complementos()
                        {
                            IdComplemento = -1,
                            Activo = IdDetallePedido != 0,
                            FaseLista = 3,
                            Nombre = resmgr.GetString("InstruccionesEspeciales", ci),
                            Descripcion = resmgr.GetString("InstruccionesEspeciales", ci),
                            PrecioUnitario = 0,
                            IdAlimento = 3,
                            IdDetalleComplemento = 4,
                            InstruccionesEspeciales = result.Result.InstruccionesEspeciales,
                            Cantidad = result.Result.Cantidad
                        });
                        Complementos.Add(ins);
                    }
                    IsLoading = false;
                });
            }

        }

        /// <summary>
        /// Builds a one-line order from Alimento, Cantidad and every selected option, posts it, and
        /// then either opens the cart or raises Close. It needs Buscar to have finished first,
        /// because it reads Alimento and the last group of Complementos.
        /// </summary>
        public async Task AgregarAlCarrito()
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            PedidoModel model = new PedidoModel();
            var pedido = new Pedido();
            pedido.IdRestaurant = Alimento.IdRestaurant;
            // Total is the sum of the prices of the selected items in every group, plus the dish
            // price, times Cantidad. For example, options at 20 and 10, a dish at 100 and Cantidad
            // 2 give (30 + 100) × 2 = 260.
            pedido.Total = (Complementos.Sum(x => x.Complementos.Where(y => y.Selected).Sum(y => y.PrecioUnitario)) + Alimento.PrecioUnitario) * Cantidad;
            // Total is taken as Subtotal × 1.16. So 260 / 1.16 = 224.1379… rounds to 224.14, and
            // Iva is the remainder, 260 − 224.14 = 35.86, so the two add back to the total.
            pedido.Subtotal = Math.Round(pedido.Total / (decimal)1.16, 2);
            pedido.Iva = Math.Round(pedido.Total - pedido.Subtotal, 2);
            pedido.InstruccionesEspeciales = "";

            pedido.DetallePedido = new List<DetallePedido>();
            // The single DetallePedido carries IdDetallePedido: zero posts a new line, and a
            // non-zero id targets the line being edited. Its Importe repeats the Total formula.
            pedido.DetallePedido.Add(new DetallePedido()
            {
                IdDetallePedido = IdDetallePedido,

                IdAlimento = Alimento.IdAlimento,
                Cantidad = Cantidad,
                PrecioUnitario = Alimento.PrecioUnitario,
                Importe = (Complementos.Sum(x => x.Complementos.Where(y => y.Selected).Sum(y => y.PrecioUnitario)) + Alimento.PrecioUnitario) * Cantidad,
                InstruccionesEspeciales = Complementos.Last().Complementos.Last().InstruccionesEspeciales,
                Alimento = Alimento.Nombre
            });
            // Each selected item becomes one Extras entry with Cantidad 1 and an Importe of its
            // unit price times the order quantity, for example 20 × 2 = 40.
            pedido.DetallePedido[0].Extras = new List<Extras>();
            foreach (var item in Complementos)
            {
                foreach (var add in item.Complementos.Where(x => x.Selected))
                {
                    pedido.DetallePedido[0].Extras.Add(new Extras()
                    {
                        IdAlimento = add.IdAlimento,
                        Alimento = add.Nombre,
                        InstruccionesEspeciales = "",
                        Cantidad = 1,
                        PrecioUnitario = add.PrecioUnitario,
                        Importe = add.PrecioUnitario * Cantidad
                    });
                }
            }
            // The second argument tells the model whether this is an update of an existing line.
            var result = await model.PostAsync(pedido, IdDetallePedido != 0);
            if (result.Error)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
            }
            else if (IsUpdate)
            {
                // When editing, the cart is opened straight away by sending OpenCarrito with the
                // App as sender.
                MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "OpenCarrito");
            }
            else if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("DeseaConcluirPedido", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
            {
                // Reached for a new line when the user answers yes to finishing the order.
                MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "OpenCarrito");
            }
            else
            {
                // Answering no raises Close, the same signal Buscar uses when a dish is not found.
                RaisePropertyChanged("Close");
            }
            // Cleared only after any dialog has been answered.
            IsLoading = false;


        }
    }

    /// <summary>
    /// A list of option items that also carries group data (id, title, selection limit, required
    /// flag), so it can be bound as one group of a grouped list.
    /// </summary>
    public class ComplementosList : List<Complementos>
    {
        public int IdComplemento { get; set; }
        public string Titulo { get; set; }
        public int Cantidad { get; set; }

        /// <summary>
        /// The prompt text comes from the limit: 1 gives "Seleccione uno.", 0 gives an empty
        /// string, and any other value, such as 3, gives "Seleccione hasta 3".
        /// </summary>
        public string CantidadString
        {
            get
            {
                if (Cantidad == 1)
                {
                    return "Seleccione uno.";
                }
                else if (Cantidad == 0)
                {
                    return "";
                }
                else
                {
                    return "Seleccione hasta " + Cantidad.ToString();
                }
            }
        }
        public bool Obligatorio { get; set; }
        /// <summary>
        /// Returns the list itself, so items can be bound or added through this property; Buscar
        /// uses it for AddRange.
        /// </summary>
        public List<Complementos> Complementos { get { return this; } }
    }
}
