/*
 * Reads and updates user settings on UserApi through ModelBase. A GET returns the holder's info,
 * and a POST sends the notification preference as a query value with no body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class UserModel
    {
        private const string ApiControllerName = "UserApi";

        public async Task<RootObject<int>> PostAsync(bool notificacionesTitular)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);

            // The bool is passed to ModelBase in the query dictionary; ModelBase decides how it is
            // written into the URL.
            var queryStrings = new Dictionary<string, object>
            {
                { "notificacionesTitular", notificacionesTitular }
            };

            var res = await model.PostAsync(null, queryStrings);
            return res;
        }

        public async Task<RootObject<TitularInfo>> GetAsync()
        {
            var model = new ModelBase<TitularInfo>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string,object>();
            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
