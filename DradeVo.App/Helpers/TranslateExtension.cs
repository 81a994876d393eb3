using System;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Helpers
{
    /// <summary>
    /// {t:Translate Key}: the AppResources text of Key in the language the app shows
    /// (CrossMultilingual.Current.CurrentCultureInfo); the key itself when it has no text.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "DradeVo.App.Resources.AppResources";

        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            return ResMgr.Value.GetString(Text, ci) ?? Text;
        }
    }
}
