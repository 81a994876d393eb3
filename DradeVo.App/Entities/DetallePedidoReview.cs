/*
 * Carries the minimal line data for reviewing an order: ids, quantity and instructions.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class DetallePedidoReview
    {
        public long IdDetallePedido { get; set; }
        public long IdAlimento { get; set; }
        public int Cantidad { get; set; }
        public string InstruccionesEspeciales { get; set; }
    }
}
