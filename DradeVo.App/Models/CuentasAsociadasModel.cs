/*
 * Manages associated accounts through the CuentasAsociadasApi controller via ModelBase. It lists
 * them, answers an association request for a user id, and removes an association.
 */
using DradeVo.App.Entities;
using System.Collections.Generic;

namespace DradeVo.App.Models
{
    public class CuentasAsociadasModel
    {
        const string ApiControllerName = "CuentasAsociadasApi";
        public async System.Threading.Tasks.Task<RootObject<List<CuentaAsociada>>> GetAsync()
        {
            ModelBase<List<CuentaAsociada>> model = new ModelBase<List<CuentaAsociada>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            return await model.GetAsync(parameteres);
        }

        /// <summary>
        /// Sends both values as parameters with no body. The aceptado flag tells the server whether
        /// the link is accepted or rejected.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<int>> PostAsync(long idUser, bool aceptado)
        {
            ModelBase<int> model = new ModelBase<int>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idUser", idUser);
            parameteres.Add("aceptado", aceptado);
            return await model.PostAsync(null, parameteres);
        }

        /// <summary>
        /// Removes the association with the given user id through ModelBase's DeleteAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<int>> DeleteAsync(long idUser)
        {
            ModelBase<int> model = new ModelBase<int>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idUser", idUser);
            return await model.DeleteAsync(parameteres);
        }
    }
}
