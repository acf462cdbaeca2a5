/*
 * An ApplicationException subclass that carries only the message passed to its constructor.
 */
using System;

namespace Pritetra.WelneDor {
    public class CajaPosNoExisteException:System.ApplicationException {

        
        public CajaPosNoExisteException(string mensaje):base(mensaje)
        {
            
        }

    }
}
