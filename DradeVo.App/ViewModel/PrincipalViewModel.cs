/*
 * Builds the main menu as a fixed set of tiles, each a PantallasPrincipales value with an icon
 * path, target page type, title, description and visibility flag. Visibility comes from
 * PermisosModel.TienePermiso with a numeric permission id. Titles come from the AppResources
 * resource set, from EtiquetasModel.GetEtiqueta, from saved Settings or from fixed text, and most
 * icon paths include Settings.IdZona. Settings.IdTipo picks the branch: for 28 only Incidentes and
 * Emergencia can show and every other tile is created hidden; for any other value all tiles are
 * built from permissions. Each property setter raises PropertyChanged, so the view picks up every
 * tile as Buscar replaces it.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using Plugin.Settings.Abstractions;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DradeVo.App.ViewModel
{
    public class PrincipalViewModel : VellaroViewModelBase
    {
        #region Propiedades

        /// <summary>
        /// Backs PaseInvitado, which opens PaseInvitadoListPage, needs permission 5 and is only
        /// built with content outside the IdTipo 28 branch.
        /// </summary>
        private PantallasPrincipales _paseInvitado;

        /// <summary>
        /// Sets and gets the PaseInvitado property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales PaseInvitado
        {
            get
            {
                return _paseInvitado;
            }

            set
            {
                _paseInvitado = value;
                RaisePropertyChanged("PaseInvitado");
            }
        }

        /// <summary>
        /// Backs AutorizacionAcc, whose field and property names differ; the tile has a fixed
        /// Spanish title, an icon path without IdZona, opens AutAccesosListPage and needs
        /// permission 40.
        /// </summary>
        private PantallasPrincipales _autorizacion;

        /// <summary>
        /// Sets and gets the AutorizacionAcc property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales AutorizacionAcc
        {
            get
            {
                return _autorizacion;
            }

            set
            {
                _autorizacion = value;
                RaisePropertyChanged("AutorizacionAcc");
            }
        }


        /// <summary>
        /// Backs PaseSecundario, which opens the same PaseInvitadoListPage as PaseInvitado, takes
        /// its title from label 2 and needs permission 37.
        /// </summary>
        private PantallasPrincipales _paseSecundario;

        /// <summary>
        /// Sets and gets the PaseSecundario property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales PaseSecundario
        {
            get
            {
                return _paseSecundario;
            }

            set
            {
                _paseSecundario = value;
                RaisePropertyChanged("PaseSecundario");
            }
        }

        /// <summary>
        /// Backs PaseSalida, which opens PaseSalidaPage with a localized title and description and
        /// needs permission 6.
        /// </summary>
        private PantallasPrincipales _paseSalida;

        /// <summary>
        /// Sets and gets the PaseSalida property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales PaseSalida
        {
            get
            {
                return _paseSalida;
            }

            set
            {
                _paseSalida = value;
                RaisePropertyChanged("PaseSalida");
            }
        }

        /// <summary>
        /// Backs Incidentes, one of the two tiles that can be visible in both branches; it needs
        /// permission 7 either way, but its text comes from resources for IdTipo 28 and from
        /// Settings.IncidentesTituloZona and IncidentesDescZona otherwise.
        /// </summary>
        private PantallasPrincipales _incidentes;

        /// <summary>
        /// Sets and gets the Incidentes property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Incidentes
        {
            get
            {
                return _incidentes;
            }

            set
            {
                _incidentes = value;
                RaisePropertyChanged("Incidentes");
            }
        }

        /// <summary>
        /// Backs Sugerencias, which opens SugerenciaPage and needs permission 36; it is always
        /// hidden for IdTipo 28.
        /// </summary>
        private PantallasPrincipales _sugerencias;

        /// <summary>
        /// Sets and gets the Sugerencias property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Sugerencias
        {
            get
            {
                return _sugerencias;
            }

            set
            {
                _sugerencias = value;
                RaisePropertyChanged("Sugerencias");
            }
        }

        /// <summary>
        /// Backs ViciosOcultos, titled with the "Garantias" resource string, opening
        /// ViciosOcultosDPage and needing permission 29.
        /// </summary>
        private PantallasPrincipales _viciosOcultos;

        /// <summary>
        /// Sets and gets the ViciosOcultos property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales ViciosOcultos
        {
            get
            {
                return _viciosOcultos;
            }

            set
            {
                _viciosOcultos = value;
                RaisePropertyChanged("ViciosOcultos");
            }
        }

        /// <summary>
        /// Backs Areas, which opens AreasPage and needs permission 8.
        /// </summary>
        private PantallasPrincipales _areas;

        /// <summary>
        /// Sets and gets the Areas property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Areas
        {
            get
            {
                return _areas;
            }

            set
            {
                _areas = value;
                RaisePropertyChanged("Areas");
            }
        }

        /// <summary>
        /// Backs Reservaciones, which opens ReservacionesListPage and needs permission 9.
        /// </summary>
        private PantallasPrincipales _reservaciones;

        /// <summary>
        /// Sets and gets the Reservaciones property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Reservaciones
        {
            get
            {
                return _reservaciones;
            }

            set
            {
                _reservaciones = value;
                RaisePropertyChanged("Reservaciones");
            }
        }

        /// <summary>
        /// Backs Emergencia, built the same way in both branches with permission 13; like
        /// Newsletter, Newsletter2 and Blog, its PageType is typeof(string).
        /// </summary>
        private PantallasPrincipales _emergencia;

        /// <summary>
        /// Sets and gets the Emergencia property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Emergencia
        {
            get
            {
                return _emergencia;
            }

            set
            {
                _emergencia = value;
                RaisePropertyChanged("Emergencia");
            }
        }

        /// <summary>
        /// Backs Personal, which opens PersonalListPage, takes its title from label 1 with an empty
        /// string when that label is null, and needs permission 10.
        /// </summary>
        private PantallasPrincipales _personal;

        /// <summary>
        /// Sets and gets the Personal property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Personal
        {
            get
            {
                return _personal;
            }

            set
            {
                _personal = value;
                RaisePropertyChanged("Personal");
            }
        }

        /// <summary>
        /// Backs Mascotas, which opens MascotasListPage and needs permission 11.
        /// </summary>
        private PantallasPrincipales _mascotas;

        /// <summary>
        /// Sets and gets the Mascotas property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Mascotas
        {
            get
            {
                return _mascotas;
            }

            set
            {
                _mascotas = value;
                RaisePropertyChanged("Mascotas");
            }
        }

        /// <summary>
        /// Backs Objetos, which opens ObjetosListPage and needs permission 12.
        /// </summary>
        private PantallasPrincipales _objetos;

        /// <summary>
        /// Sets and gets the Objetos property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Objetos
        {
            get
            {
                return _objetos;
            }

            set
            {
                _objetos = value;
                RaisePropertyChanged("Objetos");
            }
        }

        /// <summary>
        /// Backs Newsletter, shown only with permission 30 and without permission 38, so it and
        /// Newsletter2 never show together.
        /// </summary>
        private PantallasPrincipales _newsletter;

        /// <summary>
        /// Sets and gets the Newsletter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Newsletter
        {
            get
            {
                return _newsletter;
            }

            set
            {
                _newsletter = value;
                RaisePropertyChanged("Newsletter");
            }
        }

        /// <summary>
        /// Backs Comunicados, which opens ComunicadoPage and needs permission 35.
        /// </summary>
        private PantallasPrincipales _comunicados;

        /// <summary>
        /// Sets and gets the Comunicados property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Comunicados
        {
            get
            {
                return _comunicados;
            }

            set
            {
                _comunicados = value;
                RaisePropertyChanged("Comunicados");
            }
        }


        /// <summary>
        /// Backs Asambleas, which opens AsambleasListPage, takes its title from label 7 with an
        /// empty string when that label is null, and needs permission 15.
        /// </summary>
        private PantallasPrincipales _asambleas;

        /// <summary>
        /// Sets and gets the Asambleas property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Asambleas
        {
            get
            {
                return _asambleas;
            }

            set
            {
                _asambleas = value;
                RaisePropertyChanged("Asambleas");
            }
        }


        /// <summary>
        /// Backs Newsletter2, which has the same icon and title rule as Newsletter but needs both
        /// permission 30 and permission 38.
        /// </summary>
        private PantallasPrincipales _newsletter2;

        /// <summary>
        /// Sets and gets the Newsletter2 property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Newsletter2
        {
            get
            {
                return _newsletter2;
            }

            set
            {
                _newsletter2 = value;
                RaisePropertyChanged("Newsletter2");
            }
        }

        /// <summary>
        /// Backs Blog, which needs permission 38, the same permission that switches the newsletter
        /// tile from Newsletter to Newsletter2, and takes its title from label 5.
        /// </summary>
        private PantallasPrincipales _blog;

        /// <summary>
        /// Sets and gets the Blog property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales Blog
        {
            get
            {
                return _blog;
            }

            set
            {
                _blog = value;
                RaisePropertyChanged("Blog");
            }
        }

        /// <summary>
        /// False only when Settings.IdTipo is 28 and true for any other value; it is set from the
        /// same test that picks the menu branch.
        /// </summary>
        private bool _isNotSeguridad;

        /// <summary>
        /// Sets and gets the IsNotSeguridad property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsNotSeguridad
        {
            get
            {
                return _isNotSeguridad;
            }

            set
            {
                _isNotSeguridad = value;
                RaisePropertyChanged("IsNotSeguridad");
            }
        }
        #endregion

        /// <summary>
        /// Buscar contains no await, so it runs to completion synchronously here and every tile
        /// property is set before the constructor returns.
        /// </summary>
        public PrincipalViewModel()
        {
            Buscar();
        }

        public async Task Buscar()
        {
            // There is no IsLoading check here: each call rebuilds every tile from scratch and
            // sets the flag back to false at the end.
            IsLoading = true;
            ResourceManager Translator = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // Both models are queried synchronously, once per tile and in the order the tiles are
            // built; a permission id that is checked twice, such as 30 or 38, is queried again
            // each time.
            var modelPermisos = new PermisosModel();

            var modelEtiquetas = new EtiquetasModel();

            // IdTipo 28 takes a reduced menu; every other value takes the full menu.
            if (Helpers.Settings.IdTipo == 28)
            {
                IsNotSeguridad = false;
                Incidentes = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/incidentes.png",
                    PageType = typeof(IncidentesPage),
                    Name = Translator.GetString("IncidentesDeSeguridad", ci),
                    Description = Translator.GetString("ReportarUnIncidenteDeSeguridad", ci),
                    IsVisible = modelPermisos.TienePermiso(7)
                };

                // The remaining tiles are still assigned as new hidden instances with no icon,
                // page or text, so after this branch every property holds an object whose
                // IsVisible is false rather than a tile left from an earlier call.
                Sugerencias = new PantallasPrincipales()
                {
                    IsVisible = false
                };


                PaseInvitado = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                PaseSecundario = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                PaseSalida = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Areas = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Reservaciones = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Personal = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Mascotas = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Objetos = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                ViciosOcultos = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Newsletter = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Comunicados = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                AutorizacionAcc = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Newsletter2 = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Asambleas = new PantallasPrincipales()
                {
                    IsVisible = false
                };

                Blog = new PantallasPrincipales()
                {
                    IsVisible = false
                };
                // Emergencia uses exactly the same values here as in the full-menu branch below.
                Emergencia = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/emergencias.jpg",
                    PageType = typeof(string),
                    Name = Translator.GetString("EmergenciasDelClub", ci),
                    Description = Translator.GetString("UsarloSoloEnCasoDeEmergencia", ci),
                    IsVisible = modelPermisos.TienePermiso(13)
                };
            }
            else
            {
                IsNotSeguridad = true;

                // From here on each tile's IsVisible is the result of its own permission check, so
                // a tile whose permission is denied is still created with full content but hidden.
                ViciosOcultos = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/vicios.png",
                    PageType = typeof(ViciosOcultosDPage),
                    Name = Translator.GetString("Garantias", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(29)
                };

                // Title and description come from saved settings, not resources, so they do not
                // follow the Multilingual culture.
                Incidentes = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/incidentes.png",
                    PageType = typeof(IncidentesPage),
                    Name = Helpers.Settings.IncidentesTituloZona,
                    Description = Helpers.Settings.IncidentesDescZona,
                    IsVisible = modelPermisos.TienePermiso(7)
                };

                // The title is fixed text rather than a resource lookup, so it stays the same in
                // every culture.
                AutorizacionAcc = new PantallasPrincipales()
                {
                    Icon = "https://files.example/documentos/AccesosAutorizados.png",
                    PageType = typeof(AutAccesosListPage),
                    Name = "Autorización de Accesos",
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(40)
                };

                Sugerencias = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/sugerencias.png",
                    PageType = typeof(SugerenciaPage),
                    Name = Translator.GetString("Sugerencias", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(36)
                };


                PaseInvitado = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/pase_invitado.png",
                    PageType = typeof(PaseInvitadoListPage),
                    Name = Translator.GetString("PasesdeInvitado", ci),
                    Description = Translator.GetString("GeneraUnPaseDeInvitadoParaCompartirloConCualquierPersona", ci),
                    IsVisible = modelPermisos.TienePermiso(5)
                };

                // The title takes GetEtiqueta(2) exactly as returned, while Personal and Asambleas
                // replace a null label with an empty string.
                PaseSecundario = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/pase_secundario.png",
                    PageType = typeof(PaseInvitadoListPage),
                    Name = modelEtiquetas.GetEtiqueta(2),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(37)
                };

                PaseSalida = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/pase_salida.png",
                    PageType = typeof(PaseSalidaPage),
                    Name = Translator.GetString("PasedeSalida", ci),
                    Description = Translator.GetString("ImprimeUnCódigoParaQueSeaUtilizadoLaSalida", ci),
                    IsVisible = modelPermisos.TienePermiso(6)
                };

                Areas = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/areas.jpg",
                    PageType = typeof(AreasPage),
                    Name = Translator.GetString("Areas", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(8)
                };

                Reservaciones = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/reservaciones.jpg",
                    PageType = typeof(ReservacionesListPage),
                    Name = Translator.GetString("MisReservaciones", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(9)
                };

                Personal = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/personal.jpg",
                    PageType = typeof(PersonalListPage),
                    Name = modelEtiquetas.GetEtiqueta(1) ?? "",
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(10)
                };

                Mascotas = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/mascotas.jpg",
                    PageType = typeof(MascotasListPage),
                    Name = Translator.GetString("RegistroDeMascotas", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(11)
                };

                Objetos = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/objetos.jpg",
                    PageType = typeof(ObjetosListPage),
                    Name = Translator.GetString("SalidaDeObjetosDelClub", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(12)
                };

                Emergencia = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/emergencias.jpg",
                    PageType = typeof(string),
                    Name = Translator.GetString("EmergenciasDelClub", ci),
                    Description = Translator.GetString("UsarloSoloEnCasoDeEmergencia", ci),
                    IsVisible = modelPermisos.TienePermiso(13)
                };
                // Example: with permission 30 granted and 38 denied, Newsletter shows and
                // Newsletter2 does not; with both granted, only Newsletter2 shows; with 30 denied,
                // neither shows whatever 38 is. A null, empty or whitespace NewsletterNombre gives
                // the title "Newsletter".
                Newsletter = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/newsletter.png",
                    PageType = typeof(string),
                    Name = string.IsNullOrWhiteSpace(Helpers.Settings.NewsletterNombre) ? "Newsletter" : Helpers.Settings.NewsletterNombre,
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(30) && !modelPermisos.TienePermiso(38)
                };
                Comunicados = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/comunicados.png",
                    PageType = typeof(ComunicadoPage),
                    Name = Translator.GetString("Comunicados", ci),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(35)
                };
                // Same icon path and title rule as Newsletter; only the visibility test differs,
                // requiring permission 38 instead of its absence.
                Newsletter2 = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/newsletter.png",
                    PageType = typeof(string),
                    Name = string.IsNullOrWhiteSpace(Helpers.Settings.NewsletterNombre) ? "Newsletter" : Helpers.Settings.NewsletterNombre,
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(30) && modelPermisos.TienePermiso(38)
                };
                Asambleas = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/asambleas.png",
                    PageType = typeof(AsambleasListPage),
                    Name = modelEtiquetas.GetEtiqueta(7) ?? "",
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(15)
                };

                var modeletiquetas2 = new EtiquetasModel();

                // The Blog title is read through the separate EtiquetasModel instance created just
                // above.
                Blog = new PantallasPrincipales()
                {
                    Icon = $"https://files.example/documentos/{Helpers.Settings.IdZona}/menu_blog.png",
                    PageType = typeof(string),
                    Name = modeletiquetas2.GetEtiqueta(5),
                    Description = "",
                    IsVisible = modelPermisos.TienePermiso(38)
                }; ;
            }

            // Reached after either branch; since nothing is awaited, a binding sees IsLoading go
            // true and back to false within the same call.
            IsLoading = false;
        }
    }
}
