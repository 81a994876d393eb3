/*
 * Reads and requests a user's zones through ModelBase against ZonasUsuarioApi: all of them, by
 * email, or the children of a parent zone, and posts the ids of requested zones.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class ZonasUsuarioModel
    {
        const string ApiControllerName = "ZonasUsuarioApi";

        public async Task<RootObject<List<Zonas>>> GetListAsync()
        {
            var model = new ModelBase<List<Zonas>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
            };
            return await model.GetAsync(parametros, "");
        }

        public async Task<RootObject<int>> PostAsync(List<int> zonasSolicitadas)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            // The id list is passed as ModelBase's first argument with null for the parameter
            // dictionary, the reverse of ViciosOcultosModel's status and message posts.
            return await model.PostAsync(zonasSolicitadas, null);
        }

        public async Task<RootObject<List<Zonas>>> GetListByEmailAsync(string email)
        {
            var model = new ModelBase<List<Zonas>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"email", email}
            };
            return await model.GetAsync(parametros, "");
        }

        /// <summary>
        /// todas defaults to false and is sent under the key estado; e.g. GetListAsync(7, true)
        /// puts idZonaPadre 7 and estado true in the dictionary.
        /// </summary>
        public async Task<RootObject<List<Zonas>>> GetListAsync(int idZonaPadre, bool todas = false)
        {
            var model = new ModelBase<List<Zonas>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"idZonaPadre", idZonaPadre},
                {"estado", todas}
            };
            return await model.GetAsync(parametros, "");
        }
    }
}
