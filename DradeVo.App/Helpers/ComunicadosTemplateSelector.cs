/*
 * Selects a notification template: zone 1 gets its own template, and all other notifications are
 * split by whether they carry an image.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public class ComunicadosTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComunicadoConImagen { get; set; }
        public DataTemplate ComunicadoSinImagem { get; set; }
        public DataTemplate ComunicadoCGB { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var _item = (Notificaciones)item;
            // IdZona 1 wins over the image test, so a zone-1 notice with an image still gets
            // ComunicadoCGB.
            if (_item.IdZona.HasValue)
            {
                if (_item.IdZona.Value == 1)
                {
                    return ComunicadoCGB;
                }
            }
            return (string.IsNullOrWhiteSpace(((Notificaciones)item).Imagen)) ? ComunicadoSinImagem : ComunicadoConImagen;
        }
    }
}
