/*
 * Holds a named expression together with its type, rounding settings and a list of variable names.
 * Every value is fixed by the constructor and exposed only through getters, so callers cannot
 * reassign any of them.
 */
using ERP.Constants;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results.Payroll;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public class VariableInfo
    {
        private TipoVarNomi _tipo;
        private string _nombre;
        private string _expresion;

        private List<string> _variables;

        private int? _redondeo;
        private bool _redondespe;
        /// <summary>
        /// Stores each argument as given, with no null checks. The list reference is kept without
        /// copying, so later changes to the caller's list show up here.
        /// </summary>
        public VariableInfo(string nombre, string expresion, TipoVarNomi tipo, int? redondeo, bool redondespe, List<string> variables)
        {
            _tipo = tipo;
            _nombre = nombre;
            _expresion = expresion;
            _redondeo = redondeo;
            _redondespe = redondespe;
            _variables = variables;
        }

        public TipoVarNomi Tipo
        {
            get
            {
                return _tipo;
            }
        }
        public string Nombre
        {
            get
            {
                return _nombre;
            }
        }
        public string Expresion
        {
            get
            {
                return _expresion;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so callers can still add or remove names even
        /// though the property cannot be reassigned.
        /// </summary>
        public List<string> Variables
        {
            get
            {
                return _variables;
            }
        }

        public int? Redondeo
        {
            get
            {
                return _redondeo;
            }
        }
        public bool Redondespe
        {
            get
            {
                return _redondespe;
            }
        }
    }

}
