/*
 * Reads consumption records from the server through ModelBase. One call returns a page of records
 * for a given year and month from ConsumosApi. The other returns monthly totals from
 * ListaTotalMes.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App;

namespace DradeVo.App.Models
{
    public class ConsumosModel
    {
        public const string ApiControllerName = "ConsumosApi";
        public const string ApiControllerListaName = "ListaTotalMes";

        /// <summary>
        /// The four values are added as named parameters. pageSize defaults to 10 when the caller
        /// leaves it out.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<List<Consumo>>> GetAsync(int anio, int mes, int page, int pageSize = 10)
        {
            ModelBase<List<Consumo>> model = new ModelBase<List<Consumo>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("anio", anio);
            parameteres.Add("mes", mes);
            parameteres.Add("page", page);
            parameteres.Add("pageSize", pageSize);
            return await model.GetAsync(parameteres);
        }

        public async System.Threading.Tasks.Task<RootObject<List<ConsumoMes>>> Get()
        {
            // No parameters are sent. An empty dictionary is still passed, because
            // ModelBase.GetAsync takes one.
            ModelBase<List<ConsumoMes>> model = new ModelBase<List<ConsumoMes>>(ApiControllerListaName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            return await model.GetAsync(parameteres);

        }
    }
}
