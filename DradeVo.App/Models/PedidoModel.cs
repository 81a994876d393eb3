/*
 * Passes order calls on PedidoApi to ModelBase. Each method chooses the result type and whether a
 * Pedido travels as the body alongside parameters or only parameters are sent.
 */
using System;
using System.Collections.Generic;
using DradeVo.App.Entities;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PedidoModel
    {
        private const string ApiControllerName = "PedidoApi";

        /// <summary>
        /// The Pedido is the body and the updatePedido flag is sent beside it as a parameter.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(Pedido pedido, bool updatePedido)
        {
            var apiModel = new ModelBase<int>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                 { "updatePedido", updatePedido}
            };

            return await apiModel.PostAsync(pedido, values);
        } // End Task<RootObject<int>> PostAsync(Pedido pedido, bool updatePedido)

        public async Task<RootObject<DetallePedidoReview>> GetAsync(long idDetallePedido)
        {
            var apiModel = new ModelBase<DetallePedidoReview>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
                { "idDetallePedido", idDetallePedido}
            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<DetallePedidoReview>> GetAsync(long idDetallePedido)

        /// <summary>
        /// An empty parameter dictionary makes this a bare GET on PedidoApi whose payload is read
        /// as an int.
        /// </summary>
        public async Task<RootObject<int>> GetAsync()
        {
            var apiModel = new ModelBase<int>(ApiControllerName);

            var values = new Dictionary<string, object>
            {
            };

            return await apiModel.GetAsync(values);
        } // End Task<RootObject<int>> GetAsync()
    } // End class PedidoModel
}
