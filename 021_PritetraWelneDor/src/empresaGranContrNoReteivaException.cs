/*
 * An ApplicationException subclass with no fields, carrying only the message given at
 * construction.
 */
using System;

namespace Pritetra.WelneDor
{
    public class empresaGranContrNoReteivaException : System.ApplicationException
    {
        public empresaGranContrNoReteivaException(string mensaje)
            : base(mensaje)
        {

        }
    }
}
