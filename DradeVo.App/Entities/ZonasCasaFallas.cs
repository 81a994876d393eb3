/*
 * Holds two Catalogo lists, home zones and faults, together in one object.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class ZonasCasaFallas
    {
        public List<Catalogo> ZonasCasa { get; set; }
        public List<Catalogo> Fallas { get; set; }
    }
}
