/*
 * Fetches the remaining guest passes from TitularesApi through ModelBase with an empty query, and
 * returns the wrapped result as is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class TitularesModel
    {
        private string ApiControllerName = "TitularesApi";
        public async Task<RootObject<PasesInvitadoRestantes>> GetAsync()
        {
            var model = new ModelBase<PasesInvitadoRestantes>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();
            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
