/*
 * Describes a bookable area and how it is reserved: its parent and zone, its location, child areas
 * and documents, menu data, and event and reservation limits.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Areas
    {
        public int IdArea { get; set; }
        /// <summary>
        /// Nullable, so an area can exist without a parent id.
        /// </summary>
        public int? IdAreaPadre { get; set; }
        public int IdZona { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// Latitud and Longitud are both nullable, so an area may have no location.
        /// </summary>
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }
        public List<AreasHijo> AreasHijo { get; set; }
        public List<DocumentosArea> DocumentosArea { get; set; }
        public bool HasMenu { get; set; }
        /// <summary>
        /// The menus arrive as one raw JSON string, and HasMenu is a separate flag from it.
        /// </summary>
        public string MenusJson { get; set; }
        public bool? IsVisibleApp { get; set; }
        public bool HabilitadoEventos { get; set; }
        public int IdModoReservacion { get; set; }
        public string ModoReservacion { get; set; }
        public int CupoMaximo { get; set; }
        /// <summary>
        /// HoraInicio and HoraFin are nullable times of day. EtiquetaInicio and EtiquetaFin hold
        /// the texts shown beside them.
        /// </summary>
        public TimeSpan? HoraInicio { get; set; }
        public TimeSpan? HoraFin { get; set; }
        public string EtiquetaInicio { get; set; }
        public string EtiquetaFin { get; set; }
        public int MaximoHorasEvento { get; set; }
        /// <summary>
        /// Nullable, so this can be left unset as well as true or false.
        /// </summary>
        public bool? RecursosHabilitados { get; set; }
        public string TextoRecursos { get; set; }
        public string SeleccioneRecursoLabel { get; set; }
        public string SinRecursosLabel { get; set; }
        public bool RequiereParticipantes { get; set; }
        public int ReservaMaxima { get; set; }
        public int TiempoMinReservacion { get; set; }
        public int ToleranciaReservacion { get; set; }
    }
}
