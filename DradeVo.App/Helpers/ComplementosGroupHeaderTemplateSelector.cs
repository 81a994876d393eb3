/*
 * Chooses the empty or populated group header template by testing IdComplemento for zero,
 * accepting the item as either a Complementos or a ComplementosList.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public class ComplementosGroupHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Vacio { get; set; }
        public DataTemplate ConDatos { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                var _item = (Complementos)item;
                return _item.IdComplemento == 0 ? Vacio : ConDatos;
            }
            catch (Exception)
            {
                // Reached when the first cast or member access throws; a second failure is written
                // to the console and rethrown to the caller.
                try
                {
                    var _item = (ComplementosList)item;
                    return _item.IdComplemento == 0 ? Vacio : ConDatos;
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex);
                    throw;
                }
            }
        }
    }
}
