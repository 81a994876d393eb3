/*
 * Reads, lists and deletes announcements through ModelBase. Paged listing uses the
 * ComunicadosLista controller. Reading or deleting one announcement by id uses ComunicadosApi.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class ComunicadoModel
    {
        const string ApiControllerName = "ComunicadosApi";

        public async System.Threading.Tasks.Task<RootObject<List<Notificaciones>>> GetListAsync(int page)
        {
            // The list uses its own controller name rather than the class constant.
            ModelBase<List<Notificaciones>> model = new ModelBase<List<Notificaciones>>("ComunicadosLista", 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("page", page);
            // The page size is fixed at 10, so the caller chooses only which page to fetch.
            parameteres.Add("pageSize", 10);
            return await model.GetAsync(parameteres);
        }

        public async System.Threading.Tasks.Task<RootObject<Notificaciones>> GetAsync(long idNotificacion)
        {
            ModelBase<Notificaciones> model = new ModelBase<Notificaciones>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idNotificacion", idNotificacion);
            return await model.GetAsync(parameteres);
        }

        /// <summary>
        /// Deletes one announcement by id through ModelBase's DeleteAsync and returns the server's
        /// int result.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<int>> DeleteAsync(long idNotificacion)
        {
            ModelBase<int> model = new ModelBase<int>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idNotificacion", idNotificacion);
            return await model.DeleteAsync(parameteres);
        }
    }
}
