/*
 * Fetches a restaurant's dishes from the AlimentosApi controller through ModelBase, sending the
 * restaurant id as the only query parameter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class AlimentosModel
    {
        const string ApiControllerName = "AlimentosApi";

        /// <summary>The dishes of a restaurant, each with its menu (IdMenu, MenuName).</summary>
        public async Task<RootObject<List<Alimentos>>> GetListAsync(int idRestaurante)
        {
            // A new ModelBase is built on every call, with the same second argument the other
            // models pass.
            var model = new ModelBase<List<Alimentos>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idRestaurante", idRestaurante }
            };
            return await model.GetAsync(parametros);
        }
    }
}
