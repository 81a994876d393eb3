/*
 * Fetches the resources of an area for a time window from RecursosApi. Each DateTime bound is
 * split into separate date and time query values before ModelBase sends the GET.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading.Tasks;

using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class RecursosModel
    {
        const string ApiControllerName = "RecursosApi";

        public async Task<RootObject<List<Recurso>>> GetAsync(int idArea, DateTime fechaInicio, DateTime fechaFin)
        {
            var model = new ModelBase<List<Recurso>>(ApiControllerName, 2560000);
            // Each bound becomes a yyyy-MM-dd date plus a 24-hour HH:mm time. For example, 2:05 PM
            // is sent as "14:05" and 9:05 AM as "09:05", and seconds are dropped.
            var queryStrings = new Dictionary<string, object>
            {
                { "idArea", idArea },
                { "fechaInicio", fechaInicio.ToString("yyyy-MM-dd")},
                { "horaInicio", fechaInicio.ToString("HH:mm", CultureInfo.InvariantCulture)},
                { "fechaFin", fechaFin.ToString("yyyy-MM-dd")},
                { "horaFin", fechaFin.ToString("HH:mm", CultureInfo.InvariantCulture)}
            };

            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
