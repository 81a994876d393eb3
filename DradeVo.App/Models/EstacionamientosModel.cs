/*
 * Gets the parking list from EstacionamientoApi through ModelBase with no parameters. The entries
 * are deserialized as the same Areas type used for common areas.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App;

namespace DradeVo.App.Models
{
    public class EstacionamientosModel
    {
        const string ApiControllerName = "EstacionamientoApi";

        public async System.Threading.Tasks.Task<RootObject<List<Areas>>> GetListAsync()
        {
            ModelBase<List<Areas>> model = new ModelBase<List<Areas>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            return await model.GetAsync(parameteres);
        }
    }
}
