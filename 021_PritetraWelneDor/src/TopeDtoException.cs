/*
 * An ApplicationException that pairs its message with a string-and-two-decimals tuple, stored by
 * the constructor in infTopeSuperado.
 */
using System;

namespace Pritetra.WelneDor
{
   public class TopeDtoException : System.ApplicationException
    {
        public Tuple<string,decimal,decimal> infTopeSuperado { get; set; }
        
        public TopeDtoException(string mensaje, Tuple<string, decimal, decimal> info)
            : base(mensaje)
        {
            infTopeSuperado = info;
        }
    }
}
