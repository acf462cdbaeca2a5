/*
 * An ApplicationException subclass carrying only the message passed to its constructor; it adds no
 * data of its own.
 */
using ERP.Entities;
using System;

namespace Pritetra.WelneDor
{
   public class DocumentoNoEncontradoException: System.ApplicationException
    {
        

        public DocumentoNoEncontradoException(string mensaje) : base(mensaje)
        {                      
        }
    }
}
