/*
 * Wraps the EventosApi controller through ModelBase: it lists an area's events for one day,
 * fetches one event, and saves a new one. Each call builds its own ModelBase with the query values
 * in a dictionary and returns the server's RootObject unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class EventosModel
    {
        const string ApiControllerName = "EventosApi";

        /// <summary>Events booked in an area on one day (fecha as dd/MM/yyyy).</summary>
        public async Task<RootObject<List<Evento>>> GetListAsync(DateTime fecha, int idArea)
        {
            var model = new ModelBase<List<Evento>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "fecha", fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) },
                { "idArea", idArea }
            };
            return await model.GetAsync(parametros);
        }

        /// <summary>One event, for its detail page.</summary>
        public async Task<RootObject<Evento>> GetAsync(long idEvento)
        {
            var model = new ModelBase<Evento>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idEvento", idEvento }
            };
            return await model.GetAsync(parametros);
        }

        /// <summary>Saves a new event; reservacion=true books it as the user's reservation.</summary>
        public async Task<RootObject<int>> PostAsync(Evento evento, bool reservacion)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "reservacion", reservacion }
            };
            // The event goes as the request body, and reservacion goes as a query value; the int
            // result is whatever the server answers.
            return await model.PostAsync(evento, parametros);
        }
    }
}
