/*
 * Loads and saves the ProfileUser through the ProfileApi controller via ModelBase. The save posts
 * the whole object and gets a long back; the read sends an empty parameter dictionary, so the
 * request carries no filter.
 */
using DradeVo.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    class PerfilModel
    {
        private const string ApiControllerName = "ProfileApi";

        public async Task<RootObject<long>> PostAsync(ProfileUser user)
        {
            var apiModel = new ModelBase<long>(ApiControllerName);


            return await apiModel.PostAsync(user);
        } // End Task<RootObject<long>> PostAsync(ProfileUser user) 

        public async Task<RootObject<ProfileUser>> GetAsync()
        {
            var apiModel = new ModelBase<ProfileUser>(ApiControllerName);

            var values = new Dictionary<string, object>
            {

            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<ProfileUser>> GetAsync()
    }  // End class PerfilModel
}
