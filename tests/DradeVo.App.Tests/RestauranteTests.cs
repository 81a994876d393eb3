using System;
using System.IO;
using System.Linq;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using DradeVo.App.Views.Common;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace DradeVo.App.Tests
{
    /// <summary>Visit search, SoftRestaurant, food orders and devices.</summary>
    public class RestauranteTests
    {
        static void Push(AppSession s, Page page) => s.Host.Run(() => s.Host.CurrentPage.Navigation.PushAsync(page));

        static T Vm<T>(AppSession s) => (T)s.Host.Run(() => s.Host.CurrentPage.BindingContext);

        static void OpenVisitSearch(AppSession s)
        {
            s.Login("guardia@demo.example", "Guardia123");
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridBuscadorVisitas");
            s.Host.Type("SearchBarResidente", "Laura");
            s.Host.TapListItem("searchResults", 0);
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(-2));
            s.Host.Type("Escriba nombre visitante", "Carlos");
            s.Host.Choose("AccesoPicker", "Manual");
            s.Host.Choose("ColorPicker", "Rojo");
            s.Host.Type("Escriba un nombre tarjeton", "T-55");
            s.Host.Type("Escriba el numero de la placa", "ABC-123");
            s.Host.Type("Escriba la marca del carro", "Nissan");
        }

        // The guard finds a seeded visit by resident, dates, gate and car, and opens it with its photos.
        [Fact]
        public void GuardFindsAVisitAndOpensIt()
        {
            using var s = new AppSession();
            OpenVisitSearch(s);
            s.Host.SetDate("DpFecha2", DateTime.Today.AddDays(1));
            s.Host.Tap("BUSCAR");
            Assert.IsType<ListaBuscadorPage>(s.Host.CurrentPage);
            Assert.Contains("list: 1 items", s.Page);
            Assert.Contains("Carlos Ramírez", s.Page);

            s.Host.TapListItem(null, 0);
            Assert.IsType<DetalleVisitaPage>(s.Host.CurrentPage);
            Assert.Contains("label: ABC-123", s.Page);
            Assert.Contains("label: Acceso principal", s.Page);
            s.Host.Tap("Imagenn");
            Assert.IsType<ImagenPage>(s.Host.CurrentPage);
        }

        // The search asks for the end date until one is chosen.
        [Fact]
        public void VisitSearchWithoutEndDateShowsTheAlert()
        {
            using var s = new AppSession();
            OpenVisitSearch(s);
            s.Host.Tap("BUSCAR");

            Assert.Equal("Ingrese la fecha final.", s.Host.Dialog.Message);
            Assert.IsType<BuscadorPage>(s.Host.CurrentPage);
        }

        /// <summary>A QR image (binary PGM) of the text, for the scanner stand-in to read.</summary>
        static string QrImage(string text)
        {
            var path = Path.Combine(Path.GetTempPath(), "dradevo-qr-" + Guid.NewGuid().ToString("N") + ".pgm");
            var m = new MultiFormatWriter().encode(text, BarcodeFormat.QR_CODE, 200, 200);
            using var f = File.Create(path);
            f.Write(System.Text.Encoding.ASCII.GetBytes($"P5\n{m.Width} {m.Height}\n255\n"));
            for (int y = 0; y < m.Height; y++)
                for (int x = 0; x < m.Width; x++) f.WriteByte(m[x, y] ? (byte)0 : (byte)255);
            return path;
        }

        static void OpenQrReader(AppSession s)
        {
            s.Login("restaurante@demo.example", "Resta123");
            s.Host.Tap("GridLectorQr");
        }

        // The restaurant user scans a guest's pass and opens an account; the account is stored.
        [Fact]
        public void ScannedQrOpensAnAccount()
        {
            using var s = new AppSession();
            var qr = QrImage("DVPASE000001");
            ZXingScannerPage.HostImagePath = qr;
            try
            {
                OpenQrReader(s);
                s.Host.Tap("BtnLeerQr");
                Assert.Contains("label: María González", s.Page);

                s.Host.Choose("Seleccione un área", "Bar");
                s.Host.Choose("Seleccione una estación", "Caja bar");
                s.Host.Choose("Seleccione un mesero", "Ana López");
                s.Host.Type("EntryMesa", "12");
                s.Host.Type("EntryPersonas", "3");
                s.Host.Tap("Abrir cuenta");
                Assert.Equal("La cuenta se envió correctamente.", s.Host.Dialog.Message);
                s.Host.Answer("Ok");

                s.Host.Back();
                s.Host.Tap("GridListaCuentas");
                Assert.Contains("list ListViewCuentas: 3 items", s.Page);
                var cuenta = Vm<SoftRestaurantListaCuentasViewModel>(s).Cuentas.First();
                Assert.Equal("12", cuenta.Mesa);
                Assert.Equal(3, cuenta.NumeroPersonas);
            }
            finally
            {
                ZXingScannerPage.HostImagePath = null;
                File.Delete(qr);
            }
        }

        // A code that is no pass or access code is refused.
        [Fact]
        public void UnknownQrIsRefused()
        {
            using var s = new AppSession();
            var qr = QrImage("NO-ES-UN-PASE");
            ZXingScannerPage.HostImagePath = qr;
            try
            {
                OpenQrReader(s);
                s.Host.Tap("BtnLeerQr");

                Assert.Equal("El código no es válido.", s.Host.Dialog.Message);
                s.Host.Answer("Ok");
                Assert.DoesNotContain("Abrir cuenta", s.Page);
            }
            finally
            {
                ZXingScannerPage.HostImagePath = null;
                File.Delete(qr);
            }
        }

        // An account that did not open is resent, and then shows as open.
        [Fact]
        public void FailedAccountIsResent()
        {
            using var s = new AppSession();
            s.Login("restaurante@demo.example", "Resta123");
            s.Host.Tap("GridListaCuentas");
            var vm = Vm<SoftRestaurantListaCuentasViewModel>(s);
            Assert.False(vm.Cuentas.Single(c => c.Id == 2).AbrioCorrectamente);

            s.Host.Run(() => vm.Reenviar(2));
            s.Host.Answer("Sí");
            Assert.Equal("La cuenta se envió correctamente.", s.Host.Dialog.Message);
            s.Host.Answer("Ok");

            Assert.True(vm.Cuentas.Single(c => c.Id == 2).AbrioCorrectamente);
        }

        // An account that opened is not resent.
        [Fact]
        public void OpenAccountIsNotResent()
        {
            using var s = new AppSession();
            s.Login("restaurante@demo.example", "Resta123");
            s.Host.Tap("GridListaCuentas");
            var vm = Vm<SoftRestaurantListaCuentasViewModel>(s);
            s.Host.Run(() => vm.Reenviar(1));

            Assert.Equal("No se pueden reenviar cuentas abiertas.", s.Host.Dialog.Message);
        }

        static void OpenTacos(AppSession s)
        {
            s.Login();
            Push(s, new PrincipalComidaPage());
            s.Host.TapListItem(null, 0);   // Categorías
            s.Host.TapListItem(null, 0);   // Comida mexicana
            s.Host.TapListItem(null, 0);   // La Terraza
            s.Host.TapListItem(null, 1);   // Tacos de arrachera
        }

        // A dish with its side dishes and instructions goes into the cart (TabPage opens it), the cart is
        // edited and confirmed, and the order shows in my orders with its state.
        [Fact]
        public void FoodOrderGoesFromCartToMyOrders()
        {
            using var s = new AppSession();
            OpenTacos(s);
            s.Host.TapListItem(null, 2);   // Harina
            s.Host.Tap("Guacamole extra");
            s.Host.Type("Agrega una nota para este alimento", "Sin cebolla");
            s.Host.Tap("al carrito");
            s.Host.Answer("Sí");
            Assert.IsType<CarritoPage>(s.Host.CurrentPage);
            Assert.Contains("Tacos de arrachera | $215.00 | Harina, Guacamole extra", s.Page);

            s.Host.TapListItem("1", 0);
            s.Host.Tap("BtnPlus");
            s.Host.Tap("Actualizar carrito");
            Assert.Contains("| 2 | Tacos de arrachera | $430.00", s.Page);

            s.Host.Tap("Confirmar pedido");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Push(s, new MisPedidosPage());
            Assert.Contains("Recibido", s.Page);
            Assert.Contains("$430.00", s.Page);

            Push(s, new PrincipalComidaPage());   // each appearing lists its three entries once
            Push(s, new MisPedidosPage());
            s.Host.Back();
            Assert.Contains(": 3 items", s.Page);
        }

        // Of one group's options only the last chosen stays, by its button or by its row.
        [Fact]
        public void OnlyTheLastTortillaChosenStays()
        {
            using var s = new AppSession();
            OpenTacos(s);
            s.Host.Tap("Maíz");
            s.Host.Tap("Harina");
            s.Host.TapListItem(null, 1);   // Maíz
            s.Host.TapListItem(null, 2);   // Harina
            s.Host.Tap("Guacamole extra");
            s.Host.Tap("al carrito");
            s.Host.Answer("Sí");

            Assert.Contains("| Harina, Guacamole extra", s.Page);
            Assert.DoesNotContain("Maíz", s.Page);
        }

        // A required side dish must be chosen before the dish goes into the cart.
        [Fact]
        public void DishWithoutRequiredSideShowsTheAlert()
        {
            using var s = new AppSession();
            OpenTacos(s);
            s.Host.Tap("al carrito");

            Assert.Equal("No ha seleccionado todos los complementos necesarios.", s.Host.Dialog.Message);
        }

        // A dish the server does not have shows the server's message.
        [Fact]
        public void MissingDishShowsTheServersMessage()
        {
            using var s = new AppSession();
            s.Login();
            Push(s, new AlimentoDetailPage(9999));

            Assert.Equal("El platillo no existe.", s.Host.Dialog?.Message);
        }

        // One tap on a quantity's plus raises one change.
        [Fact]
        public void QuantityPlusRaisesOneChange()
        {
            using var s = new AppSession();
            s.Login();
            var cambios = 0;
            var selector = new NumberSelector();
            selector.NumberChanged += (o, e) => cambios++;
            Push(s, new ContentPage { Content = selector });
            s.Host.Tap("BtnPlus");

            Assert.Equal(2, selector.Number);
            Assert.Equal(1, cambios);
        }

        // A device is unlocked from HardwarePage and the state is kept.
        [Fact]
        public void DeviceStateIsKept()
        {
            using var s = new AppSession();
            s.Login();
            Push(s, new HardwarePage());
            Assert.Contains("Pluma acceso principal | False", s.Page);

            s.Host.TapListItem(null, 0);
            Assert.Contains("Pluma acceso principal | True", s.Page);
            s.Host.Back();
            Push(s, new HardwarePage());

            Assert.Contains("Pluma acceso principal | True", s.Page);
        }
    }
}
