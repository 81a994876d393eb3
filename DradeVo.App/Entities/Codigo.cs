/*
 * Wraps a single Hash string.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Codigo
    {
        public string Hash { get; set; }
    }
}
