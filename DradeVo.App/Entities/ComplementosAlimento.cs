/*
 * Holds one group of complements for a dish: a title, a quantity, whether the group is required,
 * and its options.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class ComplementosAlimento
    {
        public int IdComplemento { get; set; }
        public string Titulo { get; set; }
        public int Cantidad { get; set; }
        public bool Obligatorio { get; set; }
        public List<Complementos> Complementos { get; set; }
    }
}
