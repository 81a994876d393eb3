/*
 * Picks the childless or with-children template for an Areas item depending on whether its
 * AreasHijo sequence has any elements.
 */
using System.Linq;
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    internal class AreasTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AreaSinHijosTemplate { get; set; }
        public DataTemplate AreaConHijosTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var reserva = (Areas)item;
            // Any() throws on a null AreasHijo, so childless items need an empty collection.
            if (!reserva.AreasHijo.Any())
            {
                return AreaSinHijosTemplate;
            }
            return AreaConHijosTemplate;
        }
    }
}
