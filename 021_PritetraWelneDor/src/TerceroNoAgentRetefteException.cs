/*
 * An ApplicationException subclass holding only the message given at construction.
 */
using System;

namespace Pritetra.WelneDor
{
   public class TerceroNoAgentRetefteException:System.ApplicationException
    {
        public TerceroNoAgentRetefteException(string mensaje):base(mensaje)
        {
           
        }

    }
}
