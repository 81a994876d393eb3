/*
 * Wraps two server controllers behind typed calls: catalog reads go to TipoServicioApi, and
 * access-authorization reads, deletes and posts go to AccesosAutorizadosApi. Each method builds a
 * fresh ModelBase with the controller name and the same 2560000 argument. It puts its arguments
 * into a dictionary keyed by parameter name and returns the RootObject result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.ViewModel
{
    /// <summary>
    /// Service types and providers (TipoServicioApi) and the access authorisations made for them
    /// (AccesosAutorizadosApi).
    /// </summary>
    public class TipoServicioModel
    {
        const string ApiControllerName = "TipoServicioApi";
        const string ApiAccesosName = "AccesosAutorizadosApi";

        public async Task<RootObject<List<CatalogoTpoServicio>>> GetListAsync()
        {
            // No parameters are sent, so the whole catalog is requested; GetListIdTipoAsync
            // narrows it by idTipo.
            var model = new ModelBase<List<CatalogoTpoServicio>>(ApiControllerName, 2560000);
            return await model.GetAsync(new Dictionary<string, object>());
        }

        /// <summary>The providers of one service type.</summary>
        public async Task<RootObject<List<CatalogoTpoServicio>>> GetListIdTipoAsync(int idTipo)
        {
            var model = new ModelBase<List<CatalogoTpoServicio>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idTipo", idTipo }
            };
            return await model.GetAsync(parametros);
        }

        public async Task<RootObject<List<vAccesosLista>>> GetListAsyncAccesos(int page, int pageSize)
        {
            var model = new ModelBase<List<vAccesosLista>>(ApiAccesosName, 2560000);
            // page and pageSize are passed exactly as given, with no range check here.
            var parametros = new Dictionary<string, object>
            {
                { "page", page },
                { "pageSize", pageSize }
            };
            return await model.GetAsync(parametros);
        }

        public async Task<RootObject<vAccesosLista>> GetAsyncIdAcceso(int id)
        {
            var model = new ModelBase<vAccesosLista>(ApiAccesosName, 2560000);
            // The argument is sent under the key idAcceso, while DeleteAsync sends its value under
            // the key id.
            var parametros = new Dictionary<string, object>
            {
                { "idAcceso", id }
            };
            return await model.GetAsync(parametros);
        }

        public async Task<RootObject<long>> DeleteAsync(long id)
        {
            var model = new ModelBase<long>(ApiAccesosName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "id", id }
            };
            return await model.DeleteAsync(parametros);
        }

        public async Task<RootObject<long>> PostAsync(AccesosAutorizados acceso)
        {
            // The whole AccesosAutorizados object is posted, and the response is read as a long.
            var model = new ModelBase<long>(ApiAccesosName, 2560000);
            return await model.PostAsync(acceso);
        }
    }
}
