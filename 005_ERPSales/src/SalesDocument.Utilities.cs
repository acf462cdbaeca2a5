using ERP.Core.Exceptions;
using System;

namespace ERP.Sales
{
    public partial class SalesDocument
    {
        private bool EsNull(string str) { return String.IsNullOrEmpty(str); }

        /// <summary>
        /// Obtiene la hora de creación del documento o, si no existe, la hora actual.
        /// </summary>
        public TimeSpan GetHoraValida()
        {
            // A missing creation timestamp falls back to the local clock, so the result can differ
            // between calls.
            if (Documento.logfecreo != null) return Documento.logfecreo.Value.TimeOfDay;
            else return DateTime.Now.TimeOfDay;
        }
    }
}
