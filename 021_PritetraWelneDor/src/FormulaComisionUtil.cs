/*
 * Loads the commission formulas stored as varformula rows, joins them with the system functions of
 * FuncionComi.Coleccion into one name-keyed collection of VariableComision objects, and evaluates
 * a rule's formula against it with Flee. CalcularFComision adds the rule as a temporary variable.
 * CalcularFComisionRecur then resolves its references depth-first, feeding each value into the
 * ExpressionContext and caching it in info.VariablesCalculadas before evaluating the dependent
 * expression. The loaders leave a passed-in unit of work open for the caller and dispose one they
 * create through the delegate.
 */
using ERP.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using Ciloci.Flee;
using ERP.Entities.Clases;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Constants;
using ERP.Entities.Results.Article;
using System.Collections;
using ERP.Sales.BI;

namespace Pritetra.WelneDor
{
    public class FormulaComisionUtil
    {
        /// <summary>
        /// Passed to the main form's Invoke in CalcularFComision, so when a main form exists the
        /// ExpressionContext is created through that call.
        /// </summary>
        static Func<ExpressionContext> crearec = () => NuevoEC();
       
        public static List<string> ObtenerNomFormulasComisiones(Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // With UoWex supplied the caller owns it and nothing is disposed here; otherwise a
            // unit of work is created and disposed below.
            UnitOfWorkEF UoW = (UoWex == null ? delegateCreateUoW() : UoWex);
            var DC = UoW.DC;
            // ToList runs the query now, while the context is still open.
            List<string> result = DC.varformula.Where(vf => vf.tipo==TipoFormula.Comisiones.Codigo).Select(vf=>vf.codigo).ToList();

            if (UoWex == null)
            {
                DC.Dispose();
                UoW.Dispose();
            }

            return result;
        }

        public static List<varformula> ObtenerFormulasComisiones(Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = (UoWex == null ? delegateCreateUoW() : UoWex);
            var DC = UoW.DC;
            List<varformula> result = DC.varformula.Where(vf => vf.tipo == TipoFormula.Comisiones.Codigo).ToList();

            if (UoWex == null)
            {
                DC.Dispose();
                UoW.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Devuelve el listado de todas las variables globales definidas en fomulas de comisiones (variables y funciones de sistema)
        /// </summary>
        public static List<string> NomVariablesGlobalesComisiones(Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = (UoWex == null ? delegateCreateUoW() : UoWex);
            var DC = UoW.DC;

            //para evitar quedarte varformula con el mismo codigo que devuelve a varias
            foreach (var entity in DC.ChangeTracker.Entries<varformula>().ToList())
                entity.State = Microsoft.EntityFrameworkCore.EntityState.Detached;

            // Passing UoW as the external unit of work keeps the inner call from disposing the
            // context this method is still using.
            var nombresFormulas = ObtenerNomFormulasComisiones(delegateCreateUoW, UoW);
            var funcionesConNombre = from f in FuncionComi.Coleccion
                       select f.Nombre;
            // Union drops duplicates, so a formula code equal to a system function name appears
            // once.
            List<string> result = nombresFormulas.Union(funcionesConNombre).ToList();

            if (UoWex == null)
                DC.Dispose();

            return result;
        }

        public static SortedList<string, VariableComision> ConstruirColeccionVariablesGlobales(Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null, bool GeneraExcepSiNulls = true, List<varformula> varformulas = null)
        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            var DC = UoW.DC;

            SortedList<string, VariableComision> resvars = new SortedList<string, VariableComision>();

            // A supplied varformulas list skips the database query. Formulas become FormuLibre
            // variables with their expression, system functions become FuncionSistema variables
            // with a null expression, and every variable gets a reference to resvars, the
            // collection being filled.
            foreach (var vc in (from f in (varformulas ?? ObtenerFormulasComisiones(delegateCreateUoW, UoW))
                               select new {f.codigo, f.expresion}).ToList().Select(f => new VariableComision(f.codigo, f.expresion, resvars, TipoVarComision.FormuLibre))
                               .Union(FuncionComi.Coleccion.Select(fun => new VariableComision(fun.Nombre, null, resvars, TipoVarComision.FuncionSistema))).ToList())
            {
                // SortedList.Add throws ArgumentException on a repeated key, so a formula code
                // matching a system function name or another code stops the build.
                resvars.Add(vc.Nombre, vc);
            }


            // Compilation runs only after every name has been added, so the shared collection is
            // complete when each variable compiles.
            foreach (var vc in resvars.Values)
            {
                vc.CompileVars();
            }

            if (UoWex == null) 
            {
                DC.Dispose();
                UoW.Dispose();
            }

            return resvars;
        }

        public static ExpressionContext NuevoEC()
        {
            ExpressionContext ec = new ExpressionContext();
            // Real literals such as 0.05 parse as decimal, matching the decimal results
            // CompileGeneric<decimal> asks for.
            ec.Options.RealLiteralDataType = RealLiteralDataType.Decimal;
            // Flee 2.0 has no IntegersAsDecimals: integer literals stay Int32 and are widened to decimal where they meet a decimal.
            
            ec.Imports.AddType(typeof(FuncionesGeneralesParaFormulas));
            return ec;
        }

        /// <summary>
        /// Values already in info.VariablesCalculadas are reused, so calling again with the same
        /// info does not re-evaluate them, while each call starts a fresh ExpressionContext with no
        /// variables. Example: rule R = A * 2 with global A = 10; A evaluates to 10, is added to
        /// the context as A, and R evaluates to 20.
        /// </summary>
        public static decimal CalcularFComision(DatosParaFormulComision info, SortedList<string, VariableComision> vars)
        {
            Stack<string> pilallamadas = new Stack<string>();

            //creamos una variable con el nombre de la regla y su fórmula
            VariableComision vc = new VariableComision(info.Regla.nombre, info.Regla.formula, vars, TipoVarComision.FormuLibre);
            // Add throws if a global variable already has the rule's name; the entry is removed
            // after evaluation, even a failed one, so the shared collection can be reused for the
            // next rule.
            vars.Add(vc.Nombre, vc);
            vc.CompileVars();

            ExpressionContext ec = null;
            if (ERPApplication.Current.FormularioPrincipal != null)
                ec = ERPApplication.Current.FormularioPrincipal.Invoke(crearec, null) as ExpressionContext;
            else
                ec = NuevoEC();

            object result;
            try
            {
                result = CalcularFComisionRecur(vc, vars, pilallamadas, info, ec);
            }
            finally
            {
                // Also when evaluation throws, so the rule can be worked out again with the same
                // collection.
                vars.Remove(vc.Nombre);
            }
            // The recursion returns object, so the value is converted to the rule's decimal result
            // here.
            return Convert.ToDecimal(result);
        }

        /// <summary>
        /// Order matters: cycle check, then cache lookup, then either a direct value for a variable
        /// without references or recursive resolution of each referenced name before its own
        /// expression.
        /// </summary>
        private static object CalcularFComisionRecur(VariableComision var, SortedList<string, VariableComision> colvars, Stack<string> pilallamadas, DatosParaFormulComision info, ExpressionContext EC)
        {
            if (pilallamadas.Contains(var.Nombre))
            {
                // Pushing the repeated name again closes the loop in the message; Stack.ToArray
                // lists top first, so a cycle A to B to A reads A -> B -> A.
                pilallamadas.Push(var.Nombre);
                var cadenaerror = "Hay referencias circulares en las fórmulas,  utilice la herramienta Verificar fórmulas para analizar mejor el problema. Ciclo: " + string.Join(" -> ", pilallamadas.ToArray());
                throw new ApplicationException(cadenaerror);
            }

            // Each variable is computed at most once per info object, even when several formulas
            // reference it.
            if (info.VariablesCalculadas.ContainsKey(var.Nombre))
            {
                return info.VariablesCalculadas[var.Nombre];
            }

            if (!var.Variables.Any()) //es que no su expresion no tiene ninguna variable
            {
                object valor = null;
                // System functions take their value from FuncionComi.GetValor using the info data;
                // free formulas without references are compiled and evaluated as decimal.
                if (var.Tipo == TipoVarComision.FuncionSistema)
                    valor = FuncionComi.GetValor(var.Nombre, info);
                else
                    valor = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();

                info.VariablesCalculadas.Add(var.Nombre, valor);
                return valor;
            }
            else
            {
                // The name stays on the stack only while its references are being resolved, which
                // is what lets the check above detect a cycle.
                pilallamadas.Push(var.Nombre);

                foreach (string nomvar in var.Variables)
                {
                    // The indexer throws KeyNotFoundException when a formula names something not
                    // in the collection.
                    VariableComision varrec = colvars[nomvar]; //busco en la coleccion la variable que uso la var actual
                    // A name already placed in the context by an earlier reference is neither
                    // recomputed nor added again.
                    if (!EC.Variables.ContainsKey(nomvar))
                    {
                        object valor = CalcularFComisionRecur(varrec, colvars, pilallamadas, info, EC);
                        EC.Variables.Add(varrec.Nombre, valor);
                    }
                }

                pilallamadas.Pop();
                
                // Every referenced name is now a context variable, so the expression can compile.
                var result = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();

                info.VariablesCalculadas.Add(var.Nombre, result);

                return result;
            }
        }

        /// <summary>
        /// Same resolution as CalcularFComisionRecur, for VariableInfo entries of a VarsCollection
        /// with data from DatosFNomi; values are decimal throughout and system functions come from
        /// FuncionNomi.GetValor with its last three arguments null.
        /// </summary>
        private static decimal CalcularFnomiRecur(VariableInfo var, VarsCollection colvars, Stack<string> pilallamadas, DatosFNomi infoNomina, ExpressionContext EC)
        {
            if (pilallamadas.Contains(var.Nombre))
            {
                pilallamadas.Push(var.Nombre);
                var cadenaerror = "Hay referencias circulares en las fórmulas, utilice la herramienta Verificar fórmulas para analizar mejor el problema. Ciclo: " + string.Join(" -> ", pilallamadas.ToArray());
                throw new ApplicationException(cadenaerror);
            }

            if (infoNomina.VariablesCalculadas.ContainsKey(var.Nombre))
            {
                return infoNomina.VariablesCalculadas[var.Nombre];
            }

            if (!var.Variables.Any()) //es que no su expresion no tiene ninguna variable
            {
                decimal valor = 0;
                if (var.Tipo == TipoVarNomi.FuncionSistema)
                    valor = FuncionNomi.GetValor(var.Nombre, infoNomina, null, null, null);
                else
                    valor = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();

                infoNomina.VariablesCalculadas.Add(var.Nombre, valor);
                return valor;
            }
            else
            {
                pilallamadas.Push(var.Nombre);
                
                foreach (string nomvar in var.Variables)
                {
                    VariableInfo varrec = colvars[nomvar]; //busco en la coleccion la variable que uso la var actual
                    if (!EC.Variables.ContainsKey(nomvar))
                    {
                        decimal valor = CalcularFnomiRecur(varrec, colvars, pilallamadas, infoNomina, EC);
                        EC.Variables.Add(varrec.Nombre, valor);
                    }
                }

                // Popped once references are resolved; because the cycle check runs before the
                // cache lookup, a later non-circular reference from another branch would otherwise
                // raise the cycle error.
                pilallamadas.Pop();
                                
                var result = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();

                infoNomina.VariablesCalculadas.Add(var.Nombre, result);

                return result;
            }
        }
    }
}
