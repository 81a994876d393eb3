/*
 * Reads and saves a RegistrosUser through the HorarioUserApi controller via ModelBase: it fetches
 * one record by idRegistro and posts the whole entity for an int result.
 */
using System;
using System.Collections.Generic;
using DradeVo.App.Entities;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PersonalHorarioModel
    {
        private const string ApiControllerName = "HorarioUserApi";

        /// <summary>
        /// Uses the same parameter name as the RegistrosUserApi calls but is sent to
        /// HorarioUserApi.
        /// </summary>
        public async Task<RootObject<RegistrosUser>> GetAsync(long idRegistro)
        {

            var apiModel = new ModelBase<RegistrosUser>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }

            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<RegistrosUser>> GetAsync(long idRegistro)

        public async Task<RootObject<int>> PostAsync(RegistrosUser persona)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);


            return await apiModel.PostAsync(persona);
        } // End Task<RootObject<int>> PostAsync(RegistrosUser persona)


    }
}
