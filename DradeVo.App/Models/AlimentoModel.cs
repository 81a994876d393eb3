using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class AlimentoModel
    {
        const string ApiControllerName = "AlimentosApi";

        /// <summary>
        /// One dish with its groups of complements. With idDetallePedido other than 0 the answer
        /// carries that cart line's quantity, instructions and chosen complements.
        /// </summary>
        public async Task<RootObject<Alimentos>> GetAsync(long idAlimento, long idDetallePedido)
        {
            var model = new ModelBase<Alimentos>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idAlimento", idAlimento },
                { "idDetallePedido", idDetallePedido }
            };
            return await model.GetAsync(parametros);
        }
    }
}
