/*
 * An ApplicationException subclass holding only its constructor's message.
 */
using System;

namespace Pritetra.WelneDor
{
    public class JornafisCerradaException:System.ApplicationException
    {
        public JornafisCerradaException(string mensaje):base(mensaje)
        {

        }

    }
}
