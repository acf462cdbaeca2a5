/*
 * An ApplicationException that also carries a list of ItemStockNegativo entries, set by the
 * constructor and replaceable through the public setter.
 */
using System;
using System.Collections.Generic;
using ERP.Entities;

namespace Pritetra.WelneDor
{
   public class ExistenciaAgotadaException : System.ApplicationException
    {
        public List<ItemStockNegativo> infoagotados { get; set; }

        public ExistenciaAgotadaException(string mensaje, List<ItemStockNegativo> info)
            : base(mensaje)
        {
            infoagotados = info;
        }
    }
}
