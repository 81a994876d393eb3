/*
 * Carries one authorized access entry: its type, an optional provider type or a free-text other
 * provider, a description, the VehiculoPeatonal text, plates and a photo as raw bytes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class AccesosAutorizados
    {
        public int IdTipo { get; set; }
        /// <summary>
        /// Null when no provider type is set. OtroTipoProveedor holds the typed alternative.
        /// </summary>
        public int? IdTipoProveedor { get; set; }
        public string OtroTipoProveedor { get; set; }
        public string Descripcion { get; set; }
        public string VehiculoPeatonal { get; set; }
        public string Placas { get; set; }
        public byte[] Foto { get; set; }
    }
}
