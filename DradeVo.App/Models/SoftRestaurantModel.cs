/*
 * Talks to SoftRestaurantQrApi through ModelBase. One POST sends a code as a query value and
 * returns a user, a GET loads catalogs, and a second POST sends an account object as the body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class SoftRestaurantModel
    {
        private const string ApiControllerName = "SoftRestaurantQrApi";

        public async Task<RootObject<SoftRestaurantUser>> PostAsync(string code)
        {
            var model = new ModelBase<SoftRestaurantUser>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>
            {
                { "code", code }
            };

            // The code goes in the query string with a null body.
            var res = await model.PostAsync(null, queryStrings);
            return res;
        }

        public async Task<RootObject<SoftRestaurantCatalogos>> GetAsync()
        {
            var model = new ModelBase<SoftRestaurantCatalogos>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();

            var res = await model.GetAsync(queryStrings);
            return res;
        }

        public async Task<RootObject<int>> PostAsync(CuentaSoftRestaurant cuenta)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            // This overload gives ModelBase the account as the body and no query values.
            var res = await model.PostAsync(cuenta);
            return res;
        }
    }
}
