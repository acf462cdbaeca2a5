/*
 * An ApplicationException subclass holding only its constructor's message.
 */
using System;

namespace Pritetra.WelneDor {
    public class JornafisFechaInvalidaException:System.ApplicationException {
        public JornafisFechaInvalidaException(string mensaje):base(mensaje)
        {

        }
    }
}
