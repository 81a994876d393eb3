/*
 * Sends a numeroAccion string to the NumeroAccionApi controller through ModelBase and returns its
 * RootObject<ResultNumeroAccion>. The value travels in the parameter dictionary, with null passed
 * as the body argument.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class NumeroAccionModel
    {
        private const string ApiControllerName = "NumeroAccionApi";
        public async Task<RootObject<ResultNumeroAccion>> PostAsync(string numeroAccion)
        {
            var api = new ModelBase<ResultNumeroAccion>(ApiControllerName);
            var parametros = new Dictionary<string, object>
            {
                { "numeroAccion", numeroAccion }
            };
            return await api.PostAsync(null, parametros);
        } // End async Task<RootObject<ResultNumeroAccion>> PostAsync(string numeroAccion)
    }  // End class NumeroAccionModel
}
