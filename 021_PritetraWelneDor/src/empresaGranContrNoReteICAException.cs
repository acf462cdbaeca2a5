/*
 * An ApplicationException subclass with no fields, carrying only the message given at
 * construction.
 */
using System;

namespace Pritetra.WelneDor
{
    public  class empresaGranContrNoReteICAException : System.ApplicationException
    {
        public empresaGranContrNoReteICAException(string mensaje)
            : base(mensaje)
        {

        }
    }
}
