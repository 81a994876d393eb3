/*
 * Wraps IncidentesApi through ModelBase: a paged list of the user's incidents, one incident by id,
 * creating an incident, and rating one. The two PostAsync overloads differ in that one sends the
 * incident as the body, while the other sends only query values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class IncidentesModel
    {
        const string ApiControllerName = "IncidentesApi";

        /// <summary>
        /// Paging values go straight to the server without checks.
        /// </summary>
        public async Task<RootObject<List<Incidentes>>> GetListAsync(int page, int pageSize)
        {
            var model = new ModelBase<List<Incidentes>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "page", page },
                { "pageSize", pageSize }
            };
            return await model.GetAsync(parametros);
        }

        public async Task<RootObject<Incidentes>> GetAsync(long idIncidente)
        {
            var model = new ModelBase<Incidentes>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idIncidente", idIncidente }
            };
            return await model.GetAsync(parametros);
        }

        /// <summary>
        /// The int result is what the server returns for the created incident.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(IncidenteApp incidente)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            return await model.PostAsync(incidente);
        }

        /// <summary>Rates an attended incident (query only, no body).</summary>
        public async Task<RootObject<int>> PostAsync(long idIncidente, int calificacion)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idIncidente", idIncidente },
                { "calificacion", calificacion }
            };
            // A null body with the values in the query string; the rating value is not checked
            // against any range here.
            return await model.PostAsync(null, parametros);
        }
    }
}
