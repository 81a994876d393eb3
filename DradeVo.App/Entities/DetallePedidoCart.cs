/*
 * Holds one cart line and the display strings that a list binds to. The strings are excluded from
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class DetallePedidoCart
    {
        public long IdDetallePedido { get; set; }
        public long IdAlimento { get; set; }
        public string Alimento { get; set; }
        public int Cantidad { get; set; }
        public decimal Importe { get; set; }
        public List<Extras> Extras { get; set; }

        [JsonIgnore]
        public string CantidadString => Cantidad.ToString();
        /// <summary>
        /// ImporteString uses the current culture's currency format.
        /// </summary>
        [JsonIgnore]
        public string ImporteString => Importe.ToString("C");
        [JsonIgnore]
        public string ExtrasString => Extras == null ? string.Empty : string.Join(", ", Extras.Select(x => x.Alimento));
    }
}
