using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App.Entities;

namespace DradeVo.App.Models
{
    /// <summary>Gates and locks the user may open or close.</summary>
    public class HardwareModel
    {
        const string ApiControllerName = "HardwareApi";

        public async Task<RootObject<List<Hardware>>> GetListAsync()
        {
            var model = new ModelBase<List<Hardware>>(ApiControllerName, 2560000);
            return await model.GetAsync(new Dictionary<string, object>());
        }

        /// <summary>Sets the state of one device (true open, false locked).</summary>
        public async Task<RootObject<int>> PostAsync(int idHardware, bool estado)
        {
            var model = new ModelBase<int>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                { "idHardware", idHardware },
                { "estado", estado }
            };
            return await model.PostAsync(null, parametros);
        }
    }
}
