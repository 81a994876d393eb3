/*
 * Loads the regulation document list from ReglamentosApi through ModelBase with an empty query,
 * and returns ModelBase's wrapped result as is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    class ReglamentoModel
    {
        const string ApiControllerName = "ReglamentosApi";

        public async Task<RootObject<List<ProteccionCivilDocumentos>>> GetListAsync()
        {
            var model = new ModelBase<List<ProteccionCivilDocumentos>>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();
            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
