/*
 * Gets the classifications of one zone from ClasificacionesApi through ModelBase. Unlike the area
 * zone query, the zone id here is a long.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App;

namespace DradeVo.App.Models
{
    public class ClasificacionesModel
    {
        const string ApiControllerName = "ClasificacionesApi";

        public async System.Threading.Tasks.Task<RootObject<List<Clasificacion>>> GetListAsync(long idZona)
        {
            // The fully qualified name refers to the same ModelBase type the other models reach
            // through their using directive.
            DradeVo.App.Entities.ModelBase<List<Clasificacion>> model = new DradeVo.App.Entities.ModelBase<List<Clasificacion>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idZona", idZona);
            return await model.GetAsync(parameteres);
        }
    }
}
