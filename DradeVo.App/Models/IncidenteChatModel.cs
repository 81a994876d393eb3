/*
 * Reads and posts an incident's chat messages through ModelBase on IncidenteChatApi. One overload
 * pages through the history, and the other fetches only messages after a known id, for refreshing
 * an open chat.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class IncidenteChatModel
    {
        const string ApiControllerName = "IncidenteChatApi";

        /// <summary>
        /// page and pageSize are passed to the server as given; nothing here checks them for zero
        /// or negative values.
        /// </summary>
        public async Task<RootObject<List<IncidenteChat>>> GetAsync(long idIncidente, int page, int pageSize)
        {
            var model = new ModelBase<List<IncidenteChat>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idIncidente", idIncidente },
                { "page", page },
                { "pageSize", pageSize }
            };
            return await model.GetAsync(parametros);
        }

        /// <summary>Messages of the incident newer than idLastMessage.</summary>
        public async Task<RootObject<List<IncidenteChat>>> GetAsync(long idIncidente, long idLastMessage)
        {
            // The server selects by idLastMessage, so the caller should pass the highest id it
            // already holds, or messages may repeat or be skipped.
            var model = new ModelBase<List<IncidenteChat>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idIncidente", idIncidente },
                { "idLastMessage", idLastMessage }
            };
            return await model.GetAsync(parametros);
        }

        /// <summary>
        /// The posted message goes as the body, and the reply carries the message as the server
        /// stored it.
        /// </summary>
        public async Task<RootObject<IncidenteChat>> PostAsync(IncidenteChat mensaje)
        {
            var model = new ModelBase<IncidenteChat>(ApiControllerName, 2560000);
            return await model.PostAsync(mensaje);
        }
    }
}
