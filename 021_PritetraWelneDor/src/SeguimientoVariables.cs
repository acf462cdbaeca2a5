/*
 * Holds tracing data for evaluated variables. A SeguimientoVariable maps string keys to entries
 * that each keep an expression, its type, rounding options, the numeric result and a map of input
 * values.
 */
using ERP.Entities.DTO.Payroll;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public class SeguimientoVariable
    {

        public string NombreVariable { get; set; }
        /// <summary>
        /// It is initialised here, so callers can add entries straight away, although the public
        /// setter still allows it to be replaced with null.
        /// </summary>
        public Dictionary<string, VariableInfoSeguimiento> Variables { get; set; } = new Dictionary<string, VariableInfoSeguimiento>();

    }

   public class VariableInfoSeguimiento
    {

        public Dictionary<string, decimal> Variables { get; set; } = new Dictionary<string, decimal>();

        public TipoVarNomi Tipo { get; set; }
        public string Nombre { get; set; }
        public string Expresion { get; set; }
        public int? Redondeo { get; set; }
        public decimal Resultado { get; set; }
        public bool Redondespe { get; set; }

        /// <summary>
        /// Unlike the dictionaries, this list is not initialised and stays null until assigned.
        /// </summary>
        public List<ValorParaPromedio> ValoresParaPromedio { get; set; }

    }
}
