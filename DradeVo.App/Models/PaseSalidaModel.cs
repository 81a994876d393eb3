/*
 * Requests a Codigo from PaseSalidaApi through ModelBase, with the invitado flag as the only
 * parameter, and returns the RootObject unchanged.
 */
using DradeVo.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PaseSalidaModel
    {
        private const string ApiControllerName = "PaseSalidaApi";

        public async Task<RootObject<Codigo>> GetQrAsync(bool invitado)
        {
            var apiModel = new ModelBase<Codigo>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
                { "invitado", invitado}
            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<Codigo>> GetQrAsync(bool invitado)
    } // End class PaseSalidaModel
}
