/*
 * Fetches zone lists from the ZonasApi controller through ModelBase, either filtered by text or
 * without parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;

namespace DradeVo.App.Models
{
    public class ZonasModel
    {
        const string ApiControllerName = "ZonasApi";

        public async Task<RootObject<List<Zonas>>> GetListAsync(string filtro = "")
        {
            // Both methods build a fresh ModelBase per call with the same controller name and
            // 2560000.
            var model = new ModelBase<List<Zonas>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"filtro", filtro },
            };
            // Unlike the other zone calls, this one targets the Settings.VellaroApiUri base; an
            // empty filtro is still sent.
            return await model.GetAsync(parametros, Settings.VellaroApiUri);
        }

        /// <summary>
        /// Takes no filter: the dictionary is empty, and the call matches GetListAsync apart from
        /// the missing filtro key and base argument.
        /// </summary>
        public async Task<RootObject<List<Zonas>>> GetListZonasHijo()
        {
            var model = new ModelBase<List<Zonas>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
            };
            return await model.GetAsync(parametros, "");
        }
    }
}
