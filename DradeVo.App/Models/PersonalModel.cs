/*
 * Handles personnel records on RegistrosUserApi and two other controllers, all through ModelBase.
 * Reads, posts and deletes go to RegistrosUserApi by idTipoRegistro or idRegistro. A
 * BajaDefinitivaPersonal is put either to RegistrosUserApi or to PersonasApi, and activation posts
 * to ActivarPersonalApi.
 */
using System;
using System.Collections.Generic;
using DradeVo.App.Entities;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PersonalModel
    {
        private const string ApiControllerName = "RegistrosUserApi";

        /// <summary>
        /// The overloads resolve by static type: an int argument gets the list for a registration
        /// type, while a long gets one record from GetAsync(long) below.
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

        public async Task<RootObject<int>> PostAsync(RegistrosUser persona)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);


            return await apiModel.PostAsync(persona);
        } // End Task<RootObject<int>> PostAsync(RegistrosUser persona)

        public async Task<RootObject<RegistrosUser>> GetAsync(long idRegistro)
        {

            var apiModel = new ModelBase<RegistrosUser>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }

            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<RegistrosUser>> GetAsync(long idRegistro)

        /// <summary>
        /// Sends the same request as ObjetosModel.DeleteAsync, but the result is read as int rather
        /// than long.
        /// </summary>
        public async Task<RootObject<int>> DeleteAsync(long idRegistro)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }
            };

            return await apiModel.DeleteAsync(values);
        } // End Task<RootObject<int>> DeleteAsync(long idRegistro)

        public async Task<RootObject<int>> PutAsync(BajaDefinitivaPersonal baja)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);


            return await apiModel.PutAsync(baja);
        } // End Task<RootObject<int>> PutAsync(BajaDefinitivaPersonal baja);

        /// <summary>
        /// The same BajaDefinitivaPersonal shape goes to PersonasApi instead of RegistrosUserApi;
        /// only the controller separates this call from PutAsync.
        /// </summary>
        public async Task<RootObject<int>> PutTemporalAsync(BajaDefinitivaPersonal baja)
        {
            var apiModel = new ModelBase<int>("PersonasApi");


            return await apiModel.PutAsync(baja);
        } // End Task<RootObject<int>> PutTemporalAsync(BajaDefinitivaPersonal baja);

        public async Task<RootObject<int>> ActivarAsync(long idRegistro)
        {
            var apiModel = new ModelBase<int>("ActivarPersonalApi");

            // The anonymous object is passed as the body argument of PostAsync, not as a parameter
            // dictionary like the get and delete calls.
            var values = new  
            {
                idRegistro = idRegistro,
            };

            return await apiModel.PostAsync(values);
        } // End Task<RootObject<int>> ActivarAsync(long idRegistro)
    }  // End class PersonalModel
}
