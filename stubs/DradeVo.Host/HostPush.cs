// Stands in for the Android head's push handling (its messaging service and MainActivity): a notification
// is raised through the Push stand-in's events and handed to TabPage as the MessagingCenter message the
// head sends, a Notificaciones built from the notification's fields.
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.Views.Navigation;
using Push;
using Xamarin.Forms;

namespace DradeVo.Host
{
    public sealed partial class FormsHost
    {
        PushNotificationEventArgs _pendingOpen;

        /// <summary>A notification arrives while the app is open: OnReceived, then "HubNotification".</summary>
        public void PushReceived(PushNotificationEventArgs e) => Run(() =>
        {
            PushNotification.Current.RaiseReceived(e);
            MessagingCenter.Send((DradeVo.App.App)Application.Current, "HubNotification", Notificacion(e));
        });

        /// <summary>The user opens a notification while the app runs: OnOpened, then "NotificacionSeleccionada".</summary>
        public void PushOpened(PushNotificationEventArgs e) => Run(() =>
        {
            PushNotification.Current.RaiseOpened(e);
            MessagingCenter.Send((DradeVo.App.App)Application.Current, "NotificacionSeleccionada", Notificacion(e));
        });

        /// <summary>The user opens a notification that starts the app: the app starts anew (same settings) and,
        /// once the tabs show (after the login), gets OnOpened and "OpenFromNotificationBar".</summary>
        public void PushStartsApp(Func<Application> create, PushNotificationEventArgs e)
        {
            _pendingOpen = e;
            Start(create);
        }

        /// <summary>Hands a notification that started the app over once the tabs show. True when it did.</summary>
        bool DeliverPendingOpen()
        {
            var e = _pendingOpen;
            if (e == null || !Chain().Any(p => p is TabPage)) return false;
            _pendingOpen = null;
            Guard(() =>
            {
                PushNotification.Current.RaiseOpened(e);
                MessagingCenter.Send((DradeVo.App.App)Application.Current, "OpenFromNotificationBar", Notificacion(e));
            });
            return true;
        }

        /// <summary>The notification's fields as the app's Notificaciones: Title, Message, and the data keys
        /// PageToOpen, Parameters (JSON) and IdNotificacion (or else IdNotificacionHistorial).</summary>
        public static Notificaciones Notificacion(PushNotificationEventArgs e)
        {
            string Data(string key) => e.Data != null && e.Data.TryGetValue(key, out var v) ? v?.ToString() : null;
            long.TryParse(Data("IdNotificacion") ?? e.IdNotificacionHistorial, out long id);
            return new Notificaciones
            {
                IdNotificacion = id,
                Titulo = e.Title,
                Descripcion = e.Message,
                Fecha = DateTime.Now,
                PageToOpen = Data("PageToOpen"),
                Parameters = Data("Parameters")
            };
        }
    }
}
