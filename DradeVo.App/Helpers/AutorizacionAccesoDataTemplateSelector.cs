/*
 * Supplies the template for vAccesosLista rows; both branches return AccesoTemplate, so every row,
 * whatever its Id, uses that one template.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    internal class AutorizacionAccesoDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AccesoTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any other item type makes this cast throw.
            var _item = (vAccesosLista)item;

            if (_item.Id <= 0)
            {
                return AccesoTemplate;
            }
            return AccesoTemplate;
        }
    }
}
