/*
 * Holds a named formula expression together with a sorted collection of variables. CompileVars
 * keeps the expression's words that are keys in that collection. Until it is called, Variables
 * returns null.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Entities;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public class VariableFormulaBase<T>
    {
        /// <summary>
        /// Held by reference, so keys the caller adds later count at the next CompileVars call.
        /// </summary>
        private SortedList<string, T> col;

        private string _nombre;
        private string _expresion; 
        private List<string> _variables;

        public VariableFormulaBase(string nom, string f, SortedList<string, T> varcoleccion)
        {
            _nombre = nom;
            _expresion = f;
            col = varcoleccion;
        }

        public void CompileVars()
        {
            _variables = FormulaUtil.GetNombresVariables(Expresion, col.Keys);
        }

        public string Nombre
        { get { return _nombre; }
        }

        public string Expresion
        { get { return _expresion;}
        }

        public List<string> Variables
        { get { return _variables; }
        }

        private T Variable(string nombre)
        { return col[nombre];
        }
            
    }
}
