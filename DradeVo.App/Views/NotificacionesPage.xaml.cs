/*
 * Shows a list of notifications bound to a NotificacionesViewModel and opens a detail page for a
 * tapped one. A positive event id opens an EventoPage, a VicioOcultoPage target with parseable
 * JSON parameters opens that page, and otherwise a generic NotificacionPage opens. Before each
 * push, both the navigation and modal stacks are checked so the same page type isn't stacked
 * twice. List cells slide and fade in as they appear.
 */
using DradeVo.App.ViewModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesPage : ContentPage
    {
        NotificacionesViewModel _vm;

        public NotificacionesPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            this.InitializeComponent();

            _vm = new NotificacionesViewModel();
            this.BindingContext = _vm;
        }

        async void ListViewNotificaciones_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = ((ListView)sender).SelectedItem;
            var post = (Entities.Notificacion)item;

            // A null event id reads as 0, so only positive ids open an event page.
            if (post.IdEvento.GetValueOrDefault() > 0)
            {
                var vm = new EventoViewModel(post.IdEvento.GetValueOrDefault());
                var p = new EventoPage(vm);
                // The view model and page are built before this check, but nothing is pushed while
                // an EventoPage is on either stack.
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(EventoPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(EventoPage)))
                    {
                        await Navigation.PushAsync(p);
                    }
                }
            }
            else
            {
                if(post.PageToOpen == "VicioOcultoPage")
                {
                    // Any exception from parsing or pushing is swallowed, and the generic
                    // notification page below opens instead.
                    try
                    {
                        var setting = new JsonSerializerSettings
                        {
                            DateTimeZoneHandling = DateTimeZoneHandling.Local
                        };

                        // Dates in the parameters are converted to local time.
                        var parameters = JsonConvert.DeserializeObject<Entities.VicioOcultoNotificacionParameters>(post.Parameters, setting);
                        // If a VicioOcultoPage is already open, the return is skipped and control
                        // falls through to the generic page.
                        if (Navigation.NavigationStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                        {
                            if (Navigation.ModalStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                            {
                                await Navigation.PushAsync(new VicioOcultoPage(parameters.IdIncidente));
                                return;
                            }
                        }
                    }
                    catch(Exception) { }
                }

                var vmo = new NotificacionViewModel(post.IdNotificacion);
                var postPage = new NotificacionPage(vmo);
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NotificacionPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NotificacionPage)))
                    {
                        await Navigation.PushAsync(postPage);
                    }
                }
            }
        }     

        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
            var view = (sender as ViewCell).View;
            // Each cell starts 100 units to the left at half opacity.
            view.TranslationX = -100;
            view.Opacity = 0.5;
            // WhenAny finishes when the 250 ms slide ends, while the 500 ms fade keeps running.
            await Task.WhenAny(
  view.TranslateTo(0, 0, 250, Easing.SinIn),
  view.FadeTo(1, 500, Easing.BounceIn));
        }
    }
}
