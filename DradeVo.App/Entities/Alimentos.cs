/*
 * Carries one dish of a restaurant menu: its ids, texts, image, unit price, the ordered quantity,
 * special instructions and its groups of complements.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Alimentos
    {
        public int IdAlimento { get; set; }
        public int IdRestaurant { get; set; }
        public int IdMenu { get; set; }
        public string MenuName { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public decimal PrecioUnitario { get; set; }
        public int Cantidad { get; set; }
        public string InstruccionesEspeciales { get; set; }
        /// <summary>
        /// Each group lists the Complementos that can be chosen for this dish.
        /// </summary>
        public List<ComplementosAlimento> ComplementosAlimento { get; set; }
    }
}
