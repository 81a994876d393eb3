/*
 * Holds one order line: the dish, quantity, unit price, amount, instructions and the extras added
 * to it.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class DetallePedido
    {
        public long IdDetallePedido { get; set; }
        public int IdAlimento { get; set; }
        public string Alimento { get; set; }
        public int Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal Importe { get; set; }
        public string InstruccionesEspeciales { get; set; }
        public List<Extras> Extras { get; set; }
    }
}
