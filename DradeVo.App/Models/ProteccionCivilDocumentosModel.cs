/*
 * Fetches ProteccionCivilDocumentos lists from DocumentosProteccionCivilApi via ModelBase,
 * filtered by idTipoDocumento as the only parameter, and returns ModelBase's RootObject as is.
 */
using DradeVo.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    class ProteccionCivilDocumentosModel
    {
        private const string ApiControllerName = "DocumentosProteccionCivilApi";

        /// <summary>
        /// The caller must supply the type id; unlike PaseInvitadoListaModel, there is no default
        /// here.
        /// </summary>
        public async Task<RootObject<List<ProteccionCivilDocumentos>>> GetListAsync(int idTipoDocumento)
        {
            var apiModel = new ModelBase<List<ProteccionCivilDocumentos>>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
               { "idTipoDocumento", idTipoDocumento }
            };
            return await apiModel.GetAsync(values);
        } // End Task<RootObject<List<ProteccionCivilDocumentos>>> GetListAsync(int idTipoDocumento)
    }  // End class ProteccionCivilDocumentosModel
}
