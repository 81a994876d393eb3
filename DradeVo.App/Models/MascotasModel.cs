/*
 * Reads, saves and deletes the user's pet records through ModelBase on RegistrosUserApi. The list
 * call filters by record type, while the single read and the delete address one record by
 * idRegistro. Each call returns the server's RootObject unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    /// <summary>Pets are RegistrosUser records of type 41 (staff are 40, objects 42).</summary>
    public class MascotasModel
    {
        private const string ApiControllerName = "RegistrosUserApi";

        public async Task<RootObject<List<RegistrosUser>>> GetAsync(int idTipoRegistro)
        {
            // Unlike the other models, no second constructor argument is passed here, so
            // ModelBase's own default applies.
            var apiModel = new ModelBase<List<RegistrosUser>>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "idTipoRegistro", idTipoRegistro }
            };
            // The type is passed as given, so passing another type id returns those records
            // instead of pets.
            return await apiModel.GetAsync(values);
        }

        public async Task<RootObject<RegistrosUser>> GetAsync(long idRegistro)
        {
            var apiModel = new ModelBase<RegistrosUser>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }
            };
            return await apiModel.GetAsync(values);
        }

        public async Task<RootObject<int>> PostAsync(RegistrosUser mascota)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);
            // The record is sent as the body, and the int result is what the server returns.
            return await apiModel.PostAsync(mascota);
        }

        public async Task<RootObject<long>> DeleteAsync(long idRegistro)
        {
            var apiModel = new ModelBase<long>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "idRegistro", idRegistro }
            };
            // The id travels as a query value, and the long result is what the server returns.
            return await apiModel.DeleteAsync(values);
        }
    }
}
