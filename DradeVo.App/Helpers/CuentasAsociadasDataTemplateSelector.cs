/*
 * Shows an associated account with the Aceptadas template once its Aceptado flag is true and with
 * Pendientes while it is false.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    internal class CuentasAsociadasDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Pendientes { get; set; }
        public DataTemplate Aceptadas { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var Item = (CuentaAsociada)item;
            return Item.Aceptado ? Aceptadas : Pendientes;
        }
    }
}
