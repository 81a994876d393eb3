/*
 * An access entry as listed: its type, the provider type (an id plus the free text
 * OtroTipoProveedor), vehicle or pedestrian mode, the person's full name, status, creation time
 * and a photo reference.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class vAccesosLista
    {
        public long Id { get; set; }
        public string Descripcion { get; set; }
        public string TipoAcceso { get; set; }
        public string TipoProveedor { get; set; }
        public int? IdTipoProveedor { get; set; }
        public string OtroTipoProveedor { get; set; }
        public string VehiculoPeatonal { get; set; }
        public string NombreCompleto { get; set; }
        public string Estatus { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string Foto { get; set; }
    }
}
