/*
 * Pairs a picture, Foto, with an Indicador text; Notificaciones.Images lists these.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class MultaImagen
    {
        public string Foto { get; set; }
        public string Indicador { get; set; }
    }
}
