/*
 * Fetches PaseInvitado lists from PaseInvitadoListaApi through ModelBase, sending
 * idTipoPaseInvitado as the only query parameter.
 */
using DradeVo.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PaseInvitadoListaModel
    {
        private const string ApiControllerName = "PaseInvitadoListaApi";

        /// <summary>
        /// When no argument is given, the request uses idTipoPaseInvitado 148.
        /// </summary>
        public async Task<RootObject<List<PaseInvitado>>> GetListAsync(int idTipoPaseInvitado = 148)
        {
            var apiModel = new ModelBase<List<PaseInvitado>>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
               { "idTipoPaseInvitado", idTipoPaseInvitado }
            };
            return await apiModel.GetAsync(values);
        } // End Task<RootObject<List<PaseInvitado>>> GetListAsync(int idTipoPaseInvitado)
    }  // End class PaseInvitadoListaModel
}
