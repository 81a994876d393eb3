/*
 * Wraps SoftRestaurantCuentasApi through ModelBase. A GET lists accounts, a POST sends an account
 * id, and a PUT sends an area id. Both writes pass their only argument as a query value with no
 * body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class SoftRestaurantCuentasModel
    {
        private const string ApiControllerName = "SoftRestaurantCuentasApi";

        public async Task<RootObject<List<SoftRestaurantCuenta>>> GetAsync()
        {
            var model = new ModelBase<List<SoftRestaurantCuenta>>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();

            var res = await model.GetAsync(queryStrings);
            return res;
        }

        public async Task<RootObject<int>> PostAsync(long idCuenta)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>
            {
                { "idCuenta", idCuenta }
            };

            // The null body means idCuenta travels only in the query string.
            var res = await model.PostAsync(null, queryStrings);
            return res;
        }

        public async Task<RootObject<long>> PutAsync(int idArea)
        {
            var model = new ModelBase<long>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>
            {
                { "idArea", idArea }
            };

            // The result is typed long even though the argument is an int area id; ModelBase
            // decides how the response is read.
            var res = await model.PutAsync(null, queryStrings);
            return res;
        }
    }
}
