/*
 * Manages pending requests on SolicitudesPendientesApi through ModelBase. The same idUser query
 * value is sent with POST or DELETE, so the HTTP verb alone picks the action. A GET returns the
 * current request data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class SolicitudesPendientesModel
    {
        private const string ApiControllerName = "SolicitudesPendientesApi";

        public async Task<RootObject<long>> PostAsync(long idUser)
        {
            var model = new ModelBase<long>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();
            queryStrings.Add("idUser", idUser);

            // A null body means idUser is the only data sent.
            var res = await model.PostAsync(null, queryStrings);
            return res;
        }

        public async Task<RootObject<long>> DeleteAsync(long idUser)
        {
            var model = new ModelBase<long>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();
            queryStrings.Add("idUser", idUser);

            // This targets the same controller and query key as PostAsync; only the verb differs.
            var res = await model.DeleteAsync(queryStrings);
            return res;
        }

        public async Task<RootObject<UserSolicitud>> GetAsync()
        {
            var model = new ModelBase<UserSolicitud>(ApiControllerName, 2560000);
            var queryStrings = new Dictionary<string, object>();

            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
