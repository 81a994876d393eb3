/*
 * Places a chat message on the left when its TipoEnvio is 2 and on the right for every other
 * value, including 0 and unknown codes.
 */
using DradeVo.App.Entities;
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public class IncidenteChatDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LeftChatTemplate { get; set; }
        public DataTemplate RightChatTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var _item = (IncidenteChat)item;
            if (_item.TipoEnvio != 2)
            {
                return RightChatTemplate;
            }
            return LeftChatTemplate;
        }
    }
}
