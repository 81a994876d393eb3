/*
 * Picks the list template for each Notificacion: one with a positive IdEvento gets EventoTemplate,
 * and every other one gets NotificacionTemplate.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    class NotificacionDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EventoTemplate { get; set; }
        public DataTemplate NotificacionTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items bound to this selector must be Notificacion objects, since the direct cast
            // throws for any other type.
            var notificacion = (Notificacion)item;
            return (notificacion.IdEvento > 0) ? EventoTemplate : NotificacionTemplate;
        }
    }
}
