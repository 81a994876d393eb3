/*
 * Loads the emergency phone number list from TelefonosEmergenciasApi through ModelBase with an
 * empty query, and returns the wrapped result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    class TelefonosEmergenciasModel
    {
        const string ApiControllerName = "TelefonosEmergenciasApi";

        public async Task<RootObject<List<TelefonosEmergencia>>> GetListAsync()
        {
            var model = new ModelBase<List<TelefonosEmergencia>>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();
            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
