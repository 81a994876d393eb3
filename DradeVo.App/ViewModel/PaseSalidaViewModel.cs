/*
 * Builds the menu of exit-code screens the user may open, gating each entry on a permission id.
 * The constructor creates both collections empty and then starts Buscar without awaiting it.
 * Buscar adds at most one entry to PantallasPrincipales, for permission 31. It adds up to two
 * entries to Pantallas: first for permission 33, then for permission 32. Each entry has a
 * zone-specific icon, a target page type and a localized name. Visibility flags then hide any
 * section that received no entries.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using DradeVo.App.Views;
using GalaSoft.MvvmLight.Command;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Resources;


namespace DradeVo.App.ViewModel
{
    class PaseSalidaViewModel : VellaroViewModelBase
    {

        /// <summary>
        /// Secondary list, filled by permissions 33 and 32.
        /// </summary>
        ObservableCollection<PantallasPrincipales> _pantallas;
        /// <summary>
        /// Primary list, filled only by permission 31.
        /// </summary>
        ObservableCollection<PantallasPrincipales> _pantallasPrincipales;
        PantallasPrincipales _pantallaPrincipalSeleccionada;
        PantallasPrincipales _pantallaSeleccionada;
        bool _isVisiblePantallas;
        bool _isVisiblePantallasPrincipales;


        public ObservableCollection<PantallasPrincipales> PantallasPrincipales
        {
            get { return _pantallasPrincipales; }
            set
            {
                _pantallasPrincipales = value;
                RaisePropertyChanged("PantallasPrincipales");
            }
        }

        public PantallasPrincipales PantallaPrincipalSeleccionada
        {
            get
            {
                return _pantallaPrincipalSeleccionada;
            }
            set
            {
                _pantallaPrincipalSeleccionada = value;
                RaisePropertyChanged("PantallaPrincipalSeleccionada");
            }
        }

        public ObservableCollection<PantallasPrincipales> Pantallas
        {
            get { return _pantallas; }
            set
            {
                _pantallas = value;
                RaisePropertyChanged("Pantallas");
            }
        }

        public PantallasPrincipales PantallaSeleccionada
        {
            get
            {
                return _pantallaSeleccionada;
            }
            set
            {
                _pantallaSeleccionada = value;
                RaisePropertyChanged("PantallaSeleccionada");
            }
        }

        public bool IsVisiblePantallas
        {
            get { return _isVisiblePantallas; }
            set
            {
                _isVisiblePantallas = value;
                RaisePropertyChanged("IsVisiblePantallas");
            }
        }

        public bool IsVisiblePantallasPrincipales
        {
            get { return _isVisiblePantallasPrincipales; }
            set
            {
                _isVisiblePantallasPrincipales = value;
                RaisePropertyChanged("IsVisiblePantallasPrincipales");
            }
        }



        /// <summary>
        /// The collections exist before Buscar runs, so its Add calls have targets and bindings
        /// observe the same instances.
        /// </summary>
        public PaseSalidaViewModel()
        {
            Pantallas = new ObservableCollection<PantallasPrincipales>();
            PantallasPrincipales = new ObservableCollection<PantallasPrincipales>();

            Buscar();
        }


        /// <summary>
        /// Appends to the existing collections without clearing them.
        /// </summary>
        public async Task Buscar()
        {
            var assembly = typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;


            PermisosModel permisosModel = new PermisosModel();

            // The icon path includes the current IdZona setting, so each zone can show its own
            // image.
            if (permisosModel.TienePermiso(31))
            {
                PantallasPrincipales.Add(new PantallasPrincipales
                {
                    Icon = "https://storage.example/documentos/" + Helpers.Settings.IdZona + "/codigo.png",
                    PageType = typeof(CodigoSalidaParaMiPage),
                    Name = resmgr.GetString("ParaMi", ci),
                    Description = "",
                });
            }

            // Entries keep insertion order, so the 33 entry comes before the 32 entry.
            if (permisosModel.TienePermiso(33))
            {
                Pantallas.Add(new PantallasPrincipales
                {
                    Icon = "https://storage.example/documentos/" + Helpers.Settings.IdZona + "/codigo_uber.png",
                    PageType = typeof(CodigoSalidaUberPage),
                    Name = resmgr.GetString("CuandoVengoUber", ci),
                    Description = "",
                });
            }

            if (permisosModel.TienePermiso(32))
            {
                Pantallas.Add(new PantallasPrincipales
                {
                    Icon = "https://storage.example/documentos/" + Helpers.Settings.IdZona + "/codigo_invitado.png",
                    PageType = typeof(CodigoSalidaInvitadoPage),
                    Name = resmgr.GetString("CuandoMeDejaUnInvitado", ci),
                    Description = "",
                });
            }

            // The flags repeat the same permission checks, so a section is visible only when it
            // has at least one entry.
            IsVisiblePantallasPrincipales = permisosModel.TienePermiso(31);
            IsVisiblePantallas = permisosModel.TienePermiso(32) || permisosModel.TienePermiso(33);

            IsLoading = false;
        }
    }
}
