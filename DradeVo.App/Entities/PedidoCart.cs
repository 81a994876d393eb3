/*
 * Holds a placed order as the server returns it. Amounts come both as a number (Total) and as
 * preformatted strings, plus the detail lines.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class PedidoCart
    {
        public long IdPedido { get; set; }
        public string NombreRestaurant { get; set; }
        public string FotoRestaurant { get; set; }
        public string Estatus { get; set; }
        public DateTime Fecha { get; set; }
        public string Orden { get; set; }
        public string InstruccionesEspeciales { get; set; }
        public decimal Total { get; set; }
        public string SubTotalString { get; set; }
        public string IvaString { get; set; }
        public string TotalString { get; set; }
        public string TotalPedidoString { get; set; }
        public List<DetallePedidoCart> Detalle { get; set; }

        [JsonIgnore]
        public int ItemsAlimento => (Detalle?.Count ?? 0) * 60;
        [JsonIgnore]
        public int ItemsPedidosAlimento => (Detalle?.Count ?? 0) * 40;
    }
}
