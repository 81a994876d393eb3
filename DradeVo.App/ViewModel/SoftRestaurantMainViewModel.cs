/*
 * Builds the two entries of the main screen's menu: the QR reader page and the account list page.
 * Each entry gets a zone-specific icon from Settings.IdZona, a localized name and a target page
 * type. Buscar runs from the constructor and sets everything without awaiting, so the entries
 * exist once construction finishes.
 */
using DradeVo.App.Helpers;
using Plugin.Multilingual;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using DradeVo.App.Views;

namespace DradeVo.App.ViewModel
{
    public class SoftRestaurantMainViewModel : VellaroViewModelBase
    {
        PantallasPrincipales _lectorQr;
        PantallasPrincipales _listaCuentas;

        public PantallasPrincipales LectorQr
        {
            get { return _lectorQr; }
            set { _lectorQr = value; RaisePropertyChanged(); }
        }

        public PantallasPrincipales ListaCuentas
        {
            get { return _listaCuentas; }
            set { _listaCuentas = value; RaisePropertyChanged(); }
        }

        public SoftRestaurantMainViewModel()
        {
            Buscar();
        }

        public async Task Buscar()
        {
            IsLoading = true;
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            // The icon path includes the current zone id. The name and description come from the
            // resource file in the active culture.
            LectorQr = new PantallasPrincipales
            {
                Icon = string.Format("https://assets.example/documentos/{0}/lectorQr.png", Settings.IdZona),
                PageType = typeof(SoftRestaurantLectorQrPage),
                Name = resmgr.GetString("LectorQr", ci),
                Description = resmgr.GetString("AbrirCuentasEnSoftRestaurant", ci),
                IsVisible = true
            };
            ListaCuentas = new PantallasPrincipales
            {
                Icon = string.Format("https://assets.example/documentos/{0}/listaCuentas.png", Settings.IdZona),
                PageType = typeof(SoftRestaurantListaCuentas),
                Name = resmgr.GetString("ListaCuentas", ci),
                Description = "",
                IsVisible = true
            };
            IsLoading = false;
        }


    }
}
