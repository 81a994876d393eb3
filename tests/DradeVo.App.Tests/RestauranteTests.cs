using System;
using System.Linq;
using DradeVo.App.Views;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace DradeVo.App.Tests
{
    public class RestauranteTests
    {
        readonly ITestOutputHelper _out;
        public RestauranteTests(ITestOutputHelper output) => _out = output;

        [Fact]
        public void Explore()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Run(() => s.Host.CurrentPage.Navigation.PushAsync(new PrincipalComidaPage()));
            _out.WriteLine(s.Page);
            s.Host.TapListItem(null, 0);
            s.Host.TapListItem(null, 0);
            s.Host.TapListItem(null, 0);
            s.Host.TapListItem(null, 1);
            _out.WriteLine(s.Page);
            s.Host.TapListItem(null, 2);
            s.Host.Tap("Guacamole extra");
            s.Host.Type("Agrega una nota para este alimento", "Sin cebolla");
            _out.WriteLine(s.Page);
            s.Host.Tap("al carrito");
            _out.WriteLine(s.Page);
            s.Host.Answer("Sí");
            _out.WriteLine(s.Page);
            foreach (var e in s.Host.Errors) _out.WriteLine(e.ToString());
        }
    }
}
