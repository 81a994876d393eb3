/*
 * An order for one restaurant, with decimal totals, special instructions and DetallePedido lines.
 * Nothing here checks that Total matches Subtotal plus Iva.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Pedido
    {
        public int IdRestaurant { get; set; }
        public decimal Total { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Iva { get; set; }
        public string InstruccionesEspeciales { get; set; }
        public List<DetallePedido> DetallePedido { get; set; }
    }
}
