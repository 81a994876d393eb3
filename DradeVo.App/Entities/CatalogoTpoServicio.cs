/*
 * An id and name pair for a catalogue list.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class CatalogoTpoServicio
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
    }
}
