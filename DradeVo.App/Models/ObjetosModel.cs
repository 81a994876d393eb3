/*
 * Thin wrappers over ModelBase for the RegistrosUserApi controller. Each method creates a
 * ModelBase typed to the result it expects, passes either the RegistrosUser entity or a one-entry
 * parameter dictionary, and returns ModelBase's RootObject unchanged.
 */
using System;
using System.Collections.Generic;
using DradeVo.App.Entities;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class ObjetosModel
    {
        private const string ApiControllerName = "RegistrosUserApi";

        /// <summary>
        /// The GetAsync overloads are chosen by the argument's static type: an int selects this
        /// list query by type and a long selects the single-record query below, so a literal like 5
        /// calls this one.
        /// </summary>
        public async Task<RootObject<List<RegistrosUser>>> GetAsync(int idTipoRegistro)
        {
            var apiModel = new ModelBase<List<RegistrosUser>>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
                { "idTipoRegistro", idTipoRegistro }
            };
            return await apiModel.GetAsync(values);
        } // End Task<RootObject<List<RegistrosUser>>> GetAsync(int idTipoRegistro)

        /// <summary>
        /// Returns one record; a caller holding an int id must cast it to long to reach this
        /// overload.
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

        public async Task<RootObject<long>> DeleteAsync(long idRegistro)
        {
            var apiModel = new ModelBase<long>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }
            };

            return await apiModel.DeleteAsync(values);
        } // End Task<RootObject<long>> DeleteAsync(long idRegistro)

    }  // End class ObjetosModel
}
