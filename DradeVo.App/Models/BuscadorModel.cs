/*
 * Searches residents by a text prefix, sending prefix as the only parameter to the ResidenteApi
 * controller through ModelBase, and returns the matches as a list.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class BuscadorModel
    {
        const string ApiControllerName = "ResidenteApi";

        public async System.Threading.Tasks.Task<RootObject<List<vCondominoBusqueda>>> GetAsync(string prefix)
        {
            ModelBase<List<vCondominoBusqueda>> model = new ModelBase<List<vCondominoBusqueda>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("prefix", prefix);
            return await model.GetAsync(parameteres);
        }
    }
}
