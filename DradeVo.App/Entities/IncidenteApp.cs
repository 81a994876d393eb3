/*
 * Carries an incident report: the area and zone, texts, optional coordinates, and up to five
 * photos as raw bytes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class IncidenteApp
    {
        /// <summary>
        /// Nullable, so a report can have no area. IdZona is always set.
        /// </summary>
        public int? IdArea { get; set; }
        public int IdZona { get; set; }
        public string Descripcion { get; set; }
        public string ZonaCasa { get; set; }
        public string Falla { get; set; }
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }
        public byte[] FotoBytes { get; set; }
        public byte[] Foto1Bytes { get; set; }
        public byte[] Foto2Bytes { get; set; }
        public byte[] Foto3Bytes { get; set; }
        public byte[] Foto4Bytes { get; set; }
    }
}
