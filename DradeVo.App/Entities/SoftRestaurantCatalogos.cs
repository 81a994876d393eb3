/*
 * Bundles the SoftRestaurant area, station and waiter lists with optional preselected ids; a null
 * PreSelected* value means none is given.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class SoftRestaurantCatalogos
    {
        public List<AreasSoftRestaurant> Areas { get; set; }
        public List<EstacionesSoftRestaurant> Estaciones { get; set; }
        public List<MeserosSoftRestaurant> Meseros { get; set; }
        public long? PreSelectedArea { get; set; }
        public long? PreSelectedEstacion { get; set; }
        public long? PreSelectedMesero { get; set; }
    }
}
