/*
 * Sends a new password to ChangePasswordApi through ModelBase and returns the server's bool. The
 * password goes in the parameter dictionary, and null is passed as PostAsync's first argument.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System.Resources;

namespace DradeVo.App.Models
{
    class ChangePasswordModel
    {
        const string ApiControllerName = "ChangePasswordApi";

        public async Task<RootObject<bool>> PostAsync(string password)
        {
            ModelBase<bool> model = new ModelBase<bool>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("password", password);
            return await model.PostAsync(null, parameteres);
        }
    }
}
