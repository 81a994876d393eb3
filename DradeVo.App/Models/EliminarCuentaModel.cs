/*
 * Deletes the signed-in user's account by posting to DeleteUserApi through ModelBase, with no body
 * and an empty parameter dictionary. It returns the server's bool.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System.Resources;
using System.Collections.Generic;
namespace DradeVo.App.Models
{
    class EliminarCuentaModel
    {
        const string ApiControllerName = "DeleteUserApi";

        public async Task<RootObject<bool>> PostAsync()
        {
            ModelBase<bool> model = new ModelBase<bool>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            return await model.PostAsync(null, parameteres);
        }
    }
}
