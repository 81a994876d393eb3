/*
 * Holds a menu entry as a name paired with a URL.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Menus
    {
        public string Nombre { get; set; }
        public string Url { get; set; }
    }
}
