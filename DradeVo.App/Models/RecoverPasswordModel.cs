/*
 * Asks RecoverPasswordApi, through ModelBase, to start password recovery for an email address. It
 * sends the address and the app's current language as query values and no request body.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

using Plugin.Multilingual;

namespace DradeVo.App.Models
{
    class RecoverPasswordModel
    {
        const string ApiControllerName = "RecoverPasswordApi";

        public async Task<RootObject<bool>> PostAsync(string correo)
        {
            var model = new ModelBase<bool>(ApiControllerName, 2560000);

            var queryStrings = new Dictionary<string, object>();
            // Only the two-letter code is kept, so a culture such as es-MX is sent as "es".
            var culture = CrossMultilingual.Current.CurrentCultureInfo.TwoLetterISOLanguageName;
            queryStrings.Add("correo", correo);
            queryStrings.Add("culture", culture);

            var res = await model.PostAsync(null, queryStrings);
            return res;
        }
    }
}
