/*
 * Builds the entries of a menu screen. Each entry is a PantallasPrincipales holding an icon
 * address, a page type to open, a localized caption and a visibility flag. The constructor fills
 * nothing, so a caller must run Buscar. Buscar replaces every entry in one pass and then raises
 * change notices for the two group flags, which are computed from the entries and have no setters.
 * Most entries get their visibility from PermisosModel.TienePermiso with a numeric code, so the
 * user sees only what that check allows.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using DradeVo.App.Models;
using DradeVo.App.Helpers;
using DradeVo.App.Entities;
using DradeVo.App.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using Xamarin.Essentials;
using GalaSoft.MvvmLight.Ioc;
using System.Resources;
using System.Reflection;


namespace DradeVo.App.ViewModel
{
    public class MasViewModel : VellaroViewModelBase
    {
        #region Variables

        /// <summary>
        /// Backing fields for the entries. All of them stay null until Buscar runs, and the group
        /// flags below treat null as hidden.
        /// </summary>
        private PantallasPrincipales _asamblea;
        private PantallasPrincipales _vicio;
        private PantallasPrincipales directorioServicios;
        private PantallasPrincipales telefonosEmergencia;
        private PantallasPrincipales documentos;
        private PantallasPrincipales reglamentoSeguridad;
        private PantallasPrincipales avisoPrivacidad;
        private PantallasPrincipales acercaDe;
        private PantallasPrincipales _buscadorVisitas;

        #endregion

        #region Properties

        public PantallasPrincipales Asamblea
        {
            set
            {
                _asamblea = value;
                RaisePropertyChanged(nameof(Asamblea));
            }
            get { return _asamblea; }
        }

        public PantallasPrincipales Vicio
        {
            set
            {
                _vicio = value;
                RaisePropertyChanged(nameof(Vicio));
            }
            get { return _vicio; }
        }

        public PantallasPrincipales DirectorioServicios
        {
            set
            {
                directorioServicios = value;
                RaisePropertyChanged(nameof(DirectorioServicios));
            }
            get { return directorioServicios; }
        }

        public PantallasPrincipales TelefonosEmergencia
        {
            set
            {
                telefonosEmergencia = value;
                RaisePropertyChanged(nameof(TelefonosEmergencia));
            }
            get { return telefonosEmergencia; }
        }

        public PantallasPrincipales Documentos
        {
            set
            {
                documentos = value;
                RaisePropertyChanged(nameof(Documentos));
            }
            get { return documentos; }
        }

        public PantallasPrincipales ReglamentoSeguridad
        {
            set
            {
                reglamentoSeguridad = value;
                RaisePropertyChanged(nameof(ReglamentoSeguridad));
            }
            get { return reglamentoSeguridad; }
        }

        public PantallasPrincipales AvisoPrivacidad
        {
            set
            {
                avisoPrivacidad = value;
                RaisePropertyChanged(nameof(AvisoPrivacidad));
            }
            get { return avisoPrivacidad; }
        }

        public PantallasPrincipales AcercaDe
        {
            set
            {
                acercaDe = value;
                RaisePropertyChanged(nameof(AcercaDe));
            }
            get { return acercaDe; }
        }

        public PantallasPrincipales BuscadorVisitas
        {
            set
            {
                _buscadorVisitas = value;
                RaisePropertyChanged(nameof(BuscadorVisitas));
            }
            get { return _buscadorVisitas; }
        }

        /// <summary>
        /// True when either directory entry is visible. It returns false while either entry is
        /// still null, so the group stays hidden before Buscar completes. It has no setter, so
        /// Buscar raises its change notice by name.
        /// </summary>
        public bool IsVisibleDirectorios
        {
            get
            {
                if (DirectorioServicios == null || TelefonosEmergencia == null)
                    return false;

                return DirectorioServicios.IsVisible || TelefonosEmergencia.IsVisible;
            }
        }

        /// <summary>
        /// Uses the same rule for the three document entries: false until all three exist, then
        /// true if any one is visible. For example, Documentos hidden, ReglamentoSeguridad visible
        /// and AvisoPrivacidad hidden gives true.
        /// </summary>
        public bool IsVisibleDocumentos
        {
            get
            {
                if (Documentos == null || ReglamentoSeguridad == null || AvisoPrivacidad == null)
                    return false;

                return Documentos.IsVisible || ReglamentoSeguridad.IsVisible || AvisoPrivacidad.IsVisible;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every entry null, so the view has to call Buscar to populate the menu.
        /// </summary>
        public MasViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds every entry from scratch on each call, so permission and language changes show
        /// up on the next run. Nothing in the body is awaited, so all of it runs before the
        /// returned task completes.
        /// </summary>
        public async Task Buscar()
        {
            IsLoading = true;
            // Captions come from the app's resource set, in the culture currently chosen by the
            // multilingual plugin.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            // This one permission model answers every TienePermiso check in this pass.
            var permisos = new PermisosModel();

            // Each icon address puts Settings.IdZona in its path, so every zone gets its own image
            // set.
            Asamblea = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/asambleas.png", Settings.IdZona),
                PageType = typeof(AsambleasListPage),
                Name = resmgr.GetString("ASAMBLEAS", ci),
                IsVisible = permisos.TienePermiso(15)
            };

            // Unlike the other entries, this caption is a fixed string rather than a resource
            // lookup. The entry is always hidden, whatever the permissions.
            Vicio = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/incidentes.png", Settings.IdZona),
                PageType = typeof(ViciosOcultosDPage),
                Name = "Vicios Ocultos",
                IsVisible = false
            };

            // This entry and TelefonosEmergencia together drive IsVisibleDirectorios.
            DirectorioServicios = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/telefonos.png", Settings.IdZona),
                PageType = typeof(TelefonosEmergenciaPage),
                Name = resmgr.GetString("TELEFONOSDEEMERGENCIA", ci),
                IsVisible = permisos.TienePermiso(19),
                IconFA = Icon.FAPhone

            };

            TelefonosEmergencia = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/directorioservicios.png", Settings.IdZona),
                PageType = typeof(ClasificacionesPage),
                Name = resmgr.GetString("DIRECTORIODESERVICIOS", ci),
                IsVisible = permisos.TienePermiso(18),
                IconFA = Icon.FABook

            };

            // Documentos, ReglamentoSeguridad and AvisoPrivacidad together drive
            // IsVisibleDocumentos.
            Documentos = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/documentos.png", Settings.IdZona),
                PageType = typeof(DocumentosPage),
                Name = resmgr.GetString("Otros", ci),
                IsVisible = permisos.TienePermiso(17),
                IconFA = Icon.FATasks
            };

            ReglamentoSeguridad = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/reglamentos.png", Settings.IdZona),
                PageType = typeof(ReglamentoSeguridadPage),
                Name = resmgr.GetString("REGLAMENTODESEGURIDAD", ci),
                IsVisible = permisos.TienePermiso(14),
                IconFA = Icon.FAList

            };

            AvisoPrivacidad = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/avisoprivacidad.png", Settings.IdZona),
                PageType = typeof(AvisodePrivacidadPage),
                Name = resmgr.GetString("AVISODEPRIVACIDAD", ci),
                IsVisible = permisos.TienePermiso(16),
                IconFA = Icon.FABookmark
            };

            AcercaDe = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/acercade.png", Settings.IdZona),
                PageType = typeof(AboutPage),
                Name = resmgr.GetString("AcercaDe", ci),
                IsVisible = permisos.TienePermiso(25),
                IconFA = Icon.FAInfoCircle
            };

            // Visible only when the permission check passes and Settings.IdTipo equals 28; if
            // either fails, the entry is hidden.
            BuscadorVisitas = new PantallasPrincipales
            {
                Icon = String.Format("https://files.example/documentos/{0}/buscadorVisitas.png", Settings.IdZona),
                PageType = typeof(BuscadorPage),
                Name = resmgr.GetString("BUSCADORDEVISITAS", ci),
                IsVisible = permisos.TienePermiso(28) && Settings.IdTipo == 28
            };

            // The computed flags cannot see the entry setters, so they need these notices. Without
            // them, bound views keep the values they read before Buscar. The strings must match
            // the property names exactly.
            RaisePropertyChanged("IsVisibleDirectorios");
            RaisePropertyChanged("IsVisibleDocumentos");


            IsLoading = false;
        }

        #endregion
    }
}
