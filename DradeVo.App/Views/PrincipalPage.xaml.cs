/*
 * Builds the app's home screen. The constructor shows a localized greeting and the zone logo,
 * attaches a tap handler to each tile grid, and then moves tiles between columns depending on
 * which module permissions the user holds. One PrincipalViewModel is both the binding context and,
 * for several tiles, the source of the page type that a tap opens. Each tap handler either pushes
 * a page, opens a web view, shows an alert or dials a phone number. Most page-opening handlers
 * first check the navigation and modal stacks, so repeated taps do not push a second page of the
 * same type.
 */
using DradeVo.App.Models;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

using DradeVo.App.Helpers;
using System.Net.Http;
using DradeVo.App;
using Plugin.Badge;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;


namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrincipalPage : ContentPage
    {
        /// <summary>
        /// Shared by the bindings and by the tap handlers, which read each tile's PageType from it;
        /// it is assigned in the constructor before any tap can fire.
        /// </summary>
        PrincipalViewModel _vm;
        public PrincipalPage()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            InitializeComponent();
            _vm = new PrincipalViewModel();

            BindingContext = _vm;
            // The greeting is the localized "Bienvenido" text, a space, and the stored user name.
            LabelNombre.Text = resmgr.GetString("Bienvenido", ci) + " " + DradeVo.App.Helpers.Settings.NombreUser;
            ImagenLogo.Source = DradeVo.App.Helpers.Settings.LogoZona; 


            // Each grid gets its own recognizer instance. The handlers ignore the tapped View they
            // receive and act only on settings and the view model.
            TapGestureRecognizer tapPaseInvitado = new TapGestureRecognizer(PaseInvitadoTapped);
            TapGestureRecognizer tapPaseSecundario = new TapGestureRecognizer(PaseSecundarioTapped);
            TapGestureRecognizer tapPaseSalida = new TapGestureRecognizer(PaseSalidaTapped);
            TapGestureRecognizer tapIncidentes = new TapGestureRecognizer(IncidentesTapped);
            TapGestureRecognizer tapSugerencias = new TapGestureRecognizer(SugerenciasTapped);
            TapGestureRecognizer tapVicios = new TapGestureRecognizer(ViciosTapped);
            TapGestureRecognizer tapAreas = new TapGestureRecognizer(AreasTapped);
            TapGestureRecognizer tapReservaciones = new TapGestureRecognizer(ReservacionesTapped);
            TapGestureRecognizer tapEmergencia = new TapGestureRecognizer(EmergenciaTapped);
            TapGestureRecognizer tapPersonal = new TapGestureRecognizer(PersonalTapped);
            TapGestureRecognizer tapMascotas = new TapGestureRecognizer(MascotasTapped);
            TapGestureRecognizer tapObjetos = new TapGestureRecognizer(ObjetosTapped);
            TapGestureRecognizer tapNewsletter = new TapGestureRecognizer(Newsletter);
            TapGestureRecognizer tapComunicados = new TapGestureRecognizer(ComunicadosTapped);
            // GridNewsletter2 gets a separate recognizer, but it routes to the same Newsletter
            // handler as GridNewsletter, so both tiles behave identically.
            TapGestureRecognizer tapNewsletter2 = new TapGestureRecognizer(Newsletter);
            TapGestureRecognizer tapBlog = new TapGestureRecognizer(BlogTapped);
            TapGestureRecognizer tapAsambleas = new TapGestureRecognizer(AsambleasTapped);
            TapGestureRecognizer tapAutorizacionAcc = new TapGestureRecognizer(AutorizacionTapped);
            GridAutorizacionAcc.GestureRecognizers.Add(tapAutorizacionAcc);
            GridPaseInvitado.GestureRecognizers.Add(tapPaseInvitado);
            GridPaseSecundario.GestureRecognizers.Add(tapPaseSecundario);
            GridPaseSalida.GestureRecognizers.Add(tapPaseSalida);
            GridIncidentes.GestureRecognizers.Add(tapIncidentes);
            GridSugerencias.GestureRecognizers.Add(tapSugerencias);
            GridVicios.GestureRecognizers.Add(tapVicios);
            GridAreas.GestureRecognizers.Add(tapAreas);
            GridReservaciones.GestureRecognizers.Add(tapReservaciones);
            GridEmergencia.GestureRecognizers.Add(tapEmergencia);
            GridPersonal.GestureRecognizers.Add(tapPersonal);
            GridMascotas.GestureRecognizers.Add(tapMascotas);
            GridObjetos.GestureRecognizers.Add(tapObjetos);
            GridNewsletter.GestureRecognizers.Add(tapNewsletter);
            GridComunicados.GestureRecognizers.Add(tapComunicados);
            GridNewsletter2.GestureRecognizers.Add(tapNewsletter2);
            GridBlog.GestureRecognizers.Add(tapBlog);
            GridAsamblea.GestureRecognizers.Add(tapAsambleas);

            var modulos = new PermisosModel();
            modulos.TienePermiso(29);

            // Mostrar los Grids Dependiendo de los modulos///////////////////
            if (!modulos.TienePermiso(36))
            {
                // Without permission 36, Incidentes and AutorizacionAcc each take half of the
                // six-column row (columns 0–2 and 3–5). The next two blocks do the same for
                // permissions 40 and 7 with the other pairs.
                Grid.SetColumn(GridIncidentes, 0);
                Grid.SetColumnSpan(GridIncidentes, 3);
                Grid.SetColumn(GridAutorizacionAcc, 3);
                Grid.SetColumnSpan(GridAutorizacionAcc, 3);
            }

            if (!modulos.TienePermiso(40))
            {
                Grid.SetColumn(GridIncidentes, 0);
                Grid.SetColumnSpan(GridIncidentes, 3);
                Grid.SetColumn(GridSugerencias, 3);
                Grid.SetColumnSpan(GridSugerencias, 3);
            }

            if (!modulos.TienePermiso(7))
            {
                Grid.SetColumn(GridSugerencias, 0);
                Grid.SetColumnSpan(GridSugerencias, 3);
                Grid.SetColumn(GridAutorizacionAcc, 3);
                Grid.SetColumnSpan(GridAutorizacionAcc, 3);
            }

            if (!modulos.TienePermiso(36) && !modulos.TienePermiso(40))
            {
                Grid.SetColumn(GridIncidentes, 0);
                Grid.SetColumnSpan(GridIncidentes, 6);
            }

            if (!modulos.TienePermiso(36) && !modulos.TienePermiso(7))
            {
                Grid.SetColumn(GridAutorizacionAcc, 0);
                Grid.SetColumnSpan(GridAutorizacionAcc, 6);
            }

            if (!modulos.TienePermiso(7) && !modulos.TienePermiso(40))
            {
                Grid.SetColumn(GridSugerencias, 0);
                Grid.SetColumnSpan(GridSugerencias, 6);
            }

            // With neither permission 30 nor 38, Comunicados moves to column 0 with span 2.
            if (!modulos.TienePermiso(30) && !modulos.TienePermiso(38))
            {
                Grid.SetColumn(GridComunicados, 0);
                Grid.SetColumnSpan(GridComunicados, 2);
            }

            // Without permission 35, both Newsletter and Blog are placed at column 0 with span 2.
            if (!modulos.TienePermiso(35))
            {
                Grid.SetColumn(GridNewsletter, 0);
                Grid.SetColumnSpan(GridNewsletter, 2);
                Grid.SetColumn(GridBlog, 0);
                Grid.SetColumnSpan(GridBlog, 2);
            }

            if (!modulos.TienePermiso(5))
            {
                // The pass tiles follow the same scheme as the Incidentes row. A single missing
                // permission (5, 37 or 6) splits the row between the other two tiles, three
                // columns each.
                Grid.SetColumn(GridPaseSecundario, 0);
                Grid.SetColumnSpan(GridPaseSecundario, 3);
                Grid.SetColumn(GridPaseSalida, 3);
                Grid.SetColumnSpan(GridPaseSalida, 3);
            }

            if (!modulos.TienePermiso(37))
            {
                Grid.SetColumn(GridPaseInvitado, 0);
                Grid.SetColumnSpan(GridPaseInvitado, 3);
                Grid.SetColumn(GridPaseSalida, 3);
                Grid.SetColumnSpan(GridPaseSalida, 3);
            }

            if (!modulos.TienePermiso(6))
            {
                Grid.SetColumn(GridPaseInvitado, 0);
                Grid.SetColumnSpan(GridPaseInvitado, 3);
                Grid.SetColumn(GridPaseSecundario, 3);
                Grid.SetColumnSpan(GridPaseSecundario, 3);
            }

            // Pairwise overrides for the pass row. When two of 5, 37 and 6 are missing, the
            // remaining tile spans all six columns; this must run after the single checks above.
            if (!modulos.TienePermiso(37) && !modulos.TienePermiso(6))
            {
                Grid.SetColumn(GridPaseInvitado, 0);
                Grid.SetColumnSpan(GridPaseInvitado, 6);
            }
            if (!modulos.TienePermiso(5) && !modulos.TienePermiso(6))
            {
                Grid.SetColumn(GridPaseSecundario, 0);
                Grid.SetColumnSpan(GridPaseSecundario, 6);
            }

            if (!modulos.TienePermiso(5) && !modulos.TienePermiso(37))
            {
                Grid.SetColumn(GridPaseSalida, 0);
                Grid.SetColumnSpan(GridPaseSalida, 6);
            }

        }

        async void BlogTapped(View obj)
        {
            EtiquetasModel vm = new EtiquetasModel();

            // Opens the zone's blog in a WebViewPage titled with label 5. The URL is the
            // backoffice base followed directly by Blog/Index/ and the zone id, for example base
            // plus "Blog/Index/12" for zone 12, so the base must end with a slash.
            await Navigation.PushAsync(new WebViewPage(vm.GetEtiqueta(5), string.Format("{0}Blog/Index/{1}",Settings.VellaroBackofficeUri, Settings.IdZona),false));
        }

        async void PaseSecundarioTapped(View obj)
        {
            // The guard tests for any PaseInvitadoListPage, so if one is already open on either
            // stack for any argument, this tap does nothing.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(PaseInvitadoListPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(PaseInvitadoListPage)))
                {
                    EtiquetasModel vm = new EtiquetasModel();
                                   
                    // Opens the list page with the fixed argument 149 and label 2 as its title.
                    await Navigation.PushAsync(new PaseInvitadoListPage(149, vm.GetEtiqueta(2)), true);
                }

            }
        }

        async void AsambleasTapped(View obj)
        {
            // Pushes AsambleasListPage only if no page of that type is on the navigation or modal
            // stack.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(AsambleasListPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(AsambleasListPage)))
                {
                    await Navigation.PushAsync(new AsambleasListPage(), true);
                }
            }
        }
        async void SugerenciasTapped(View obj)
        {
            // Both branches build a new SugerenciaPage and push it only when no SugerenciaPage is
            // already on either stack, whatever the value of IdTipo.
            if(Settings.IdTipo == 28)
            {
                var paginaIncidentes = new SugerenciaPage();
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(SugerenciaPage)))
                {

                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(SugerenciaPage)))
                    {
                        await Navigation.PushAsync(paginaIncidentes);
                    }
                }
            }
            else
            {
                var paginaIncidentes = new SugerenciaPage();
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(SugerenciaPage)))
                {

                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(SugerenciaPage)))
                    {
                        await Navigation.PushAsync(paginaIncidentes);
                    }
                }
            }

          
        }
        async void ObjetosTapped(View obj)
        {
            // PageType comes from the view model's Objetos entry. When it is null, the tap does
            // nothing; otherwise the page is pushed only if no instance of that exact type is on
            // either stack.
            var pantalla = _vm.Objetos.PageType;
            if (pantalla != null)
            {
                {
                    // All(x => type != pantalla) is true only when no page of that type is
                    // present, so the negation returns early on a duplicate. An empty stack passes
                    // the check.
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // type, or it throws MissingMethodException.
                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }

        async void AutorizacionTapped(View obj)
        {
            // Same duplicate-guarded, reflection-created push as ObjetosTapped, driven by the
            // AutorizacionAcc entry's PageType.
            var pantalla = _vm.AutorizacionAcc.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }

        async void MascotasTapped(View obj)
        {
            // Same pattern as ObjetosTapped, using the Mascotas entry's PageType.
            var pantalla = _vm.Mascotas.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }

        async void PersonalTapped(View obj)
        {
            // Same pattern as ObjetosTapped, using the Personal entry's PageType.
            var pantalla = _vm.Personal.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }


        async void EmergenciaTapped(View obj)
        {
            // Asks the platform to open a tel: URI built from the stored emergency number, which
            // normally starts the dialer with that number filled in.
            Device.OpenUri(new Uri(string.Format("tel:{0}", Settings.TelefonoEmergencia)));
        }

        async void Newsletter(View obj)
        {
            // A null, empty or whitespace-only newsletter URL shows a localized "NewsletterVacio"
            // alert instead of opening a web view.
            if (string.IsNullOrWhiteSpace(DradeVo.App.Helpers.Settings.Newsletter))
            {
                ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

                var ci = CrossMultilingual.Current.CurrentCultureInfo;

                await DisplayAlert("Error", resmgr.GetString("NewsletterVacio", ci), "Ok");
            }
            else
            {
                // The title falls back to "Newsletter" when no newsletter name is stored, and the
                // stored URL is loaded in the web view.
                await Navigation.PushAsync(new WebViewPage(string.IsNullOrWhiteSpace(Settings.NewsletterNombre) ? "Newsletter" : Settings.NewsletterNombre, Settings.Newsletter, false));
            }
        }

        async void ComunicadosTapped(View obj)
        {
            // Same stack-based duplicate guard as ObjetosTapped, but with the fixed
            // ComunicadosPage type, created with the argument false.
            if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(ComunicadosPage)))
                return;

            if (!Navigation.ModalStack.All(x => x.GetType() != typeof(ComunicadosPage)))
                return;

            await Navigation.PushAsync(new ComunicadosPage(false), true);
        }

        async void ReservacionesTapped(View obj)
        {
            // Same pattern as ObjetosTapped, using the Reservaciones entry's PageType.
            var pantalla = _vm.Reservaciones.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }

        async void AreasTapped(View obj)
        {
            // Same pattern as ObjetosTapped, using the Areas entry's PageType.
            var pantalla = _vm.Areas.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }

        async void IncidentesTapped(View obj)
        {
            // Same pattern as ObjetosTapped, using the Incidentes entry's PageType.
            var pantalla = _vm.Incidentes.PageType;
            if (pantalla != null)
            {
                {
                    if (!Navigation.NavigationStack.All(x => x.GetType() != pantalla))
                        return;

                    if (!Navigation.ModalStack.All(x => x.GetType() != pantalla))
                        return;

                    var page = Activator.CreateInstance(pantalla) as Page;
                    await Navigation.PushAsync(page, true);
                }
            }
        }
    }
}
