/*
 * Returns the display text for a label category. It first looks for an entry with a matching
 * IdCatEtiqueta in the JSON stored in Settings.Etiquetas. If one exists, it returns Texto when the
 * current culture's language code is "es" and TextoEn otherwise. If none exists,
 * GetEtiquetaDefault supplies the text from resources or fixed strings.
 */
using Newtonsoft.Json;
using Plugin.Multilingual;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;


namespace DradeVo.App.Models
{
    public class EtiquetasModel
    {
        /// <summary>
        /// These ids are compared with IdCatEtiqueta in the stored labels and select the cases of
        /// the default switch.
        /// </summary>
        public const long PersonalDomestico = 1;
        public const long PaseSecundario = 2;
        public const long MensajePaseInvitado = 3;
        public const long MensajePaseSecundario = 4;
        public const long Blog = 5;
        public const long PassLimitado = 6;
        public const long Asambleas = 7;

        public string GetEtiqueta(long idCatEtiqueta)
        {
            List<DradeVo.App.Entities.Etiquetas> etiquetas = new List<DradeVo.App.Entities.Etiquetas>();

            // When the setting is null or empty, the list stays empty, so every id falls through
            // to the default text.
            if (!string.IsNullOrEmpty(Settings.Etiquetas))
            {
                etiquetas = JsonConvert.DeserializeObject<List<DradeVo.App.Entities.Etiquetas>>(Settings.Etiquetas);
            }
            CultureInfo cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;

            // Falling back happens only when no entry has the id. An entry whose text is null
            // gives "" below, not the default.
            if (!etiquetas.Any(x => x.IdCatEtiqueta == idCatEtiqueta))
            {
                return GetEtiquetaDefault(idCatEtiqueta);
            }

            // Any language other than Spanish, English included, gets TextoEn.
            return cultureInfo.TwoLetterISOLanguageName == "es" ? etiquetas.FirstOrDefault(x => x.IdCatEtiqueta == idCatEtiqueta)?.Texto ?? "" :
                etiquetas.FirstOrDefault(x => x.IdCatEtiqueta == idCatEtiqueta)?.TextoEn ?? "";
        }


        private string GetEtiquetaDefault(long idCatEtiqueta)
        {
            // A new ResourceManager is built on every fallback call. The culture is read again at
            // this point.
            ResourceManager _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;

            // Ids 1 and 2 return localized resources. Ids 3, 4 and any unknown id return an empty
            // string. Ids 5 and 6 return fixed strings whatever the culture, so id 6 with an
            // English culture and no stored label still yields the Spanish sentence.
            switch (idCatEtiqueta)
            {
                case PersonalDomestico:
                    return _resourceManager.GetString("PersonalDomestico", _cultureInfo);
                case PaseSecundario:
                    return _resourceManager.GetString("PaseSecundario", _cultureInfo);
                case MensajePaseInvitado:
                    return string.Empty;
                case MensajePaseSecundario:
                    return string.Empty;
                case Blog:
                    return "Blog";
                case PassLimitado:
                    return "Cuando un pase es limitado, la barrera para vehículos no se abre automáticamente. Se realizará una búsqueda manual del visitante.";
                default:
                    return string.Empty;
            }
        }
    }
}
