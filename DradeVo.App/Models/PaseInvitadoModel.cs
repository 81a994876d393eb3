/*
 * Guest-pass operations on the PaseInvitadoApi controller, all handed to ModelBase. The three
 * PostAsync overloads differ in what travels as the body and what travels as parameters. The
 * generic type each ModelBase is built with fixes the RootObject payload: long for the plain post
 * and the delete, int for the favorito and renovation posts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    public class PaseInvitadoModel
    {
        private const string ApiControllerName = "PaseInvitadoApi";

        public async Task<RootObject<PaseInvitado>> GetAsync(long id)
        {
            var apiModel = new ModelBase<PaseInvitado>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
               { "id", id }
            };
            return await apiModel.GetAsync(values);
        } // End Task<RootObject<PaseInvitado>> GetAsync(long id)

        /// <summary>
        /// An empty dictionary is sent, so the request carries no filter; GetAsync(id) answers
        /// single-pass queries on the same controller.
        /// </summary>
        public async Task<RootObject<List<PaseInvitado>>> GetListAsync()
        {
            var apiModel = new ModelBase<List<PaseInvitado>>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
            };
            return await apiModel.GetAsync(values);
        } // End Task<RootObject<List<PaseInvitado>>> GetListAsync()

        public async Task<RootObject<long>> PostAsync(PaseInvitado pase)
        {
            var apiModel = new ModelBase<long>(ApiControllerName);
            return await apiModel.PostAsync(pase);
        } // End Task<RootObject<long>> PostAsync(PaseInvitado pase)

        public async Task<RootObject<long>> DeleteAsync(long id)
        {
            var apiModel = new ModelBase<long>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "id", id }
            };

            return await apiModel.DeleteAsync(values);
        } // End Task<RootObject<long>> DeleteAsync(long id)

        /// <summary>
        /// Sends idPaseInvitado and the favorito flag together as parameters, with null as the
        /// body.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(long idPaseInvitado, bool favorito)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                 { "idPaseInvitado", idPaseInvitado},
                 { "favorito", favorito}
            };

            return await apiModel.PostAsync(null, values);
        } // End Task<RootObject<int>> PostAsync(long idPaseInvitado, bool favorito)

        /// <summary>
        /// Here the PaseInvitadoRenovacion is the body and idPaseInvitado goes along as a
        /// parameter, the mixed form of ModelBase.PostAsync.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(long idPaseInvitado, PaseInvitadoRenovacion pase)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                 { "idPaseInvitado", idPaseInvitado}
            };

            return await apiModel.PostAsync(pase, values);
        } // End Task<RootObject<int>> PostAsync(long idPaseInvitado, PaseInvitadoRenovacion pase)
    }  // End class PaseInvitadoModel
}
