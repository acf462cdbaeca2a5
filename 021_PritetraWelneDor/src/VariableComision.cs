/*
 * Names a commission formula variable and records whether it is a free formula or a system
 * function, which decides how the evaluator computes it.
 */
using System.Collections.Generic;
using Ciloci.Flee;
using ERP.Entities;
using ERP.Entities.Clases;

namespace Pritetra.WelneDor
{
    public class VariableComision : VariableFormulaBase<VariableComision>
    {
        private TipoVarComision _tipo;

        public VariableComision(string nom, string f, SortedList<string, VariableComision> varcoleccion, TipoVarComision tip): base(nom, f, varcoleccion)
        {
            _tipo = tip;
        }

        public TipoVarComision Tipo { get { return _tipo; } }
    }
}
