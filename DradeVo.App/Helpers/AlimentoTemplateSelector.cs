/*
 * Chooses which of four templates renders a Complementos list row, using the row's FaseLista to
 * pick header, body or footer and its IdTipo to pick the body style.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public class AlimentoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Header { get; set; }
        public DataTemplate BodyRadio { get; set; }
        public DataTemplate BocyCheck { get; set; }
        public DataTemplate Footter { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException for any other item type. FaseLista 2 and every
        /// unlisted value fall to the same IdTipo test, e.g. FaseLista 0 with IdTipo 2 gives
        /// BocyCheck.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var _item = (Complementos)item;
            switch (_item.FaseLista)
            {
                case 1:
                    return Header;
                case 2:
                    if (_item.IdTipo == 1)
                    {
                        return BodyRadio;
                    }
                    else
                    {
                        return BocyCheck;
                    }
                case 3:
                    return Footter;
                default:
                    if (_item.IdTipo == 1)
                    {
                        return BodyRadio;
                    }
                    else
                    {
                        return BocyCheck;
                    }
            }
        }
    }
}
