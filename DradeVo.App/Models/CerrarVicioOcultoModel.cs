/*
 * Closes an incident by posting its id, an observation text and a rating to CerrarVicioOcultoApi
 * through ModelBase. The server's reply comes back as an int.
 */
using System;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class CerrarVicioOcultoModel
    {
        const string ApiControllerName = "CerrarVicioOcultoApi";

        public async Task<RootObject<int>> PostAsync(long idIncidente, string observaciones, int calificacion)
        {
            ModelBase<int> model = new ModelBase<int>(ApiControllerName, 2560000);
            var parametros = new
            {
                idIncidente = idIncidente,
                observaciones = observaciones,
                calificacion = calificacion
            };
            // The anonymous object is passed as ModelBase's first PostAsync argument, with no
            // parameter dictionary.
            return await model.PostAsync(parametros, null);
        }
    }
}
