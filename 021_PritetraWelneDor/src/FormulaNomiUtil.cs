using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using Ciloci.Flee;
using ERP.Core;
using System.Globalization;

namespace Pritetra.WelneDor;

public class FormulaNomiUtil
{
    public static ExpressionContext NuevoEC()
    {
        ExpressionContext eexp = new ExpressionContext
        {
            Options =
            {
                RealLiteralDataType = RealLiteralDataType.Decimal,
                // Flee 2.0 has no IntegersAsDecimals: integer literals stay Int32 and are widened to decimal where they meet a decimal.
                ParseCulture = CultureInfo.InvariantCulture
            },
        };
        eexp.ParserOptions.FunctionArgumentSeparator = ';';
        eexp.ParserOptions.RecreateParser();  //Requerido para que entren en ejecucion las 2 opciones anteriores
        eexp.Imports.AddType(typeof(FuncionesGeneralesParaFormulas));
        return eexp;
    }


    //Se obtienen todos los nombres de variables globales existentes las cuales pueden utilizarse en las fórmulas de nómina.
    public static List<string> NomVariablesGlobalesNomi(Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
    {
        UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
        ERPContext db = UoW.DC;
        var nombresFormulas = db.formula.Select(c => c.codigo).ToList();
        var funcionesConNombre = FuncionNomi.Coleccion.Select(fun => fun.Nombre).ToList();
        if (UoWex == null)
        {
            db.Dispose();
            UoW.Dispose();
        }
        return nombresFormulas.Union(funcionesConNombre).ToList();
    }
    public static ILookup<TipoVarNomi, string> NomVariablesGlobalesNomiAgrupadas(Func<UnitOfWorkEF> delegateCreateUoW = null, UnitOfWorkEF UoWex = null)
    {
        UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
        ERPContext db = UoW.DC;

        var vf = db.formula.Select(c => new { f = c, tieneConcepto = c.conceptonominas.Any() })
            .Select(c => new
            {
                nombre = c.f.codigo,
                tipo = c.tieneConcepto ? TipoVarNomi.FormulaConcepto : TipoVarNomi.FormulaLibre
            }).ToList();


        var vfunciones = FuncionNomi.Coleccion.Select(fun => new
        {
            nombre = fun.Nombre,
            tipo = TipoVarNomi.FuncionSistema
        }).ToList();


        var lookupVariables = vf.Concat(vfunciones).ToLookup(r => r.tipo, r => r.nombre);

        if (UoWex == null)
        {
            db.Dispose();
            UoW.Dispose();
        }
        return lookupVariables;
    }

    #region COSAS DE CICLOS
    public static ResultCiclos ContieneCiclo(VariableInfo VarIni, VarsCollection colvars)
    {
        //Saber si en realidad hay ciclos (referencias circulares)en las fórmulas para evitar problemas. 
        var pilallamadas = new Stack<string>();
        // The stack is reversed so the path reads from the starting variable to the repeated one;
        // with no cycle it ends empty because every push is matched by a pop.
        return new ResultCiclos(RecorrerVariablesRecursivamente(VarIni, colvars, null, null, pilallamadas, false), pilallamadas.Reverse());
    }

    //La funcion retorna false cuando se exploro la variable completa y no se encontro ningun ciclo =>
    //                  true cuando se encontro un ciclo en la variable actual y se para de de recorrer => y esta pila la recibe el metodo ContieneCiclo para ser impresa luego
    private static bool RecorrerVariablesRecursivamente(VariableInfo variableActual, VarsCollection colvars, Func<VariableInfo, bool> preAccion = null, Action<VariableInfo> postAccion = null, Stack<string> pilaNiveles = null, bool generarExcepcionSiHayCiclos = true)
    {
        if (pilaNiveles == null)
        {
            pilaNiveles = new Stack<string>();
        }

        //detectar ciclos
        if (pilaNiveles.Contains(variableActual.Nombre))
        {
            pilaNiveles.Push(variableActual.Nombre);
            if (generarExcepcionSiHayCiclos)
            {
                throw new ApplicationException("Hay ciclos en las variables, utilice una herramienta de verificación de fórmulas. Variable: " + pilaNiveles.First());
            }
            else
            {
                return true;
            }
        }
        //Preaccion


        if (preAccion != null && !preAccion(variableActual)) { return false; }

        //variables internas
        pilaNiveles.Push(variableActual.Nombre);

        foreach (var varhijo in variableActual.Variables) //variableActual.Variables son los nombres de las variables internas de la variable actual
        {
            // The first cycle found stops the whole walk and leaves the stack as it was at that
            // point, so the caller can read the circular path.
            if (RecorrerVariablesRecursivamente(colvars[varhijo], colvars, preAccion, postAccion, pilaNiveles, generarExcepcionSiHayCiclos))
            {
                return true;
            }
        }

        // Popping only after all children are done keeps the stack equal to the current path, so a
        // variable reached twice by different branches is not taken for a cycle.
        pilaNiveles.Pop();

        //postaccion
        if (postAccion != null)
        {
            postAccion(variableActual);
        }

        return false;
    }

    public static List<string> ObtenerVariablesTodosNiveles(VariableInfo variable, VarsCollection colvars)
    {
        var listaVars = new List<string>();

        // Returning false for a name already listed keeps shared sub-variables from being walked
        // again; the list holds each name once, in first-visit order.
        var preAccion = new Func<VariableInfo, bool>(v =>
        {
            if (listaVars.Contains(v.Nombre))
            {
                return false;
            }
            listaVars.Add(v.Nombre);
            return true;
        });

        RecorrerVariablesRecursivamente(variable, colvars, preAccion, null);

        return listaVars;
    }
    #endregion

    #region Seguimiento
    public static SeguimientoVariable ObtenerSeguimientoDeVariable(VariableInfo variable, VarsCollection colvars, Dictionary<string, decimal> variablesCalculadas, List<ValorParaPromedio> ValoresParaPromedio)
    {
        var seguimiento = new SeguimientoVariable { NombreVariable = variable.Nombre };

        var preAccion = new Func<VariableInfo, bool>(varVisitada =>
        {
            //Debe evitar recorrer variables de nomina varias veces, ya que esto incluye varios llamados repetitivos de funciones de query que pueden generar situaciones
            //de lentitud extrema en algunos procesos. Por ejemplo Acumulado de concepto varias veces
            if (seguimiento.Variables.ContainsKey(varVisitada.Nombre))
            {
                return false;
            }

            // With no calculated values, variables are visited but nothing is recorded, so the
            // result holds only the variable name.
            if (variablesCalculadas.Count() != 0)
            {
                if (!variablesCalculadas.ContainsKey(varVisitada.Nombre))
                {
                    throw new ApplicationException("Advertencia, no se pudo obtener el seguimiento de variable. No se encontró el valor calculado de: " + varVisitada.Nombre);
                }

                var varSeg = new VariableInfoSeguimiento
                {
                    Tipo = varVisitada.Tipo,
                    Nombre = varVisitada.Nombre,
                    Expresion = varVisitada.Expresion,
                    Redondeo = varVisitada.Redondeo,
                    Resultado = variablesCalculadas.Count() != 0 ? variablesCalculadas[varVisitada.Nombre] : 0m,
                    ValoresParaPromedio = new List<ValorParaPromedio>()
                };
                seguimiento.Variables.Add(varSeg.Nombre, varSeg);
                foreach (var varHija in varVisitada.Variables)
                {
                    if (!variablesCalculadas.ContainsKey(varHija))
                    {
                        throw new ApplicationException("Problema obteniendo seguimiento de variable.No se encontró el valor calculado de:" + varHija);
                    }
                    varSeg.Variables.Add(varHija, variablesCalculadas[varHija]);
                }

                if (ValoresParaPromedio != null)
                {
                    foreach (var itvalor in ValoresParaPromedio)
                    {
                        varSeg.ValoresParaPromedio.Add(itvalor);
                    }
                }
            }
            return true;
        });

        RecorrerVariablesRecursivamente(variable, colvars, preAccion, null);

        return seguimiento;
    }
    #endregion

    #region CALCULO FÓRMULAS
    public static decimal CalcularFNomina(VariableInfo var, VarsCollection colvars, DatosFNomi info)
    {
        var pilallamadas = new Stack<string>();
        // One context is shared by the whole recursion, so a child variable added to it is reused
        // by every later formula that names it.
        ExpressionContext EC = NuevoEC();
        return CalcularFnomiRecur(var, colvars, pilallamadas, info, EC);
    }

    //Se cambio el llamado a la función EC.Evaluate por llamado a la función genérica EC.Evaluate(Of decimal)
    //Lo cual es mucho mas rápido como se indica acá https://flee.codeplex.com/wikipage?title=Generic%20expression%20evaluation&referringTitle=Tutorial
    //dice: In addition, it evaluates about 36 faster than the standard method, so it has significant performance implications for scenarios involving heavy reuse of expressions. 
    public static decimal CalcularFnomiRecur(VariableInfo var, VarsCollection colvars, Stack<string> pilallamadas, DatosFNomi info, ExpressionContext EC, decimal? HorasNovedad = 0)
    {
        //Validar ciclos
        if (pilallamadas.Contains(var.Nombre))
        {
            pilallamadas.Push(var.Nombre);
            // The stack is printed top first, so the message starts with the repeated name, e.g.
            // "A -> C -> B -> A" for the path A, B, C, A.
            throw new ApplicationException("Hay referencias circulares en las fórmulas, utilice la herramienta Verificar fórmulas para analizar mejor el problema. Ciclo: " + string.Join(" -> ", pilallamadas.ToArray()));
        }

        // Values are cached per info, so a variable shared by several formulas is computed once
        // and later calls return the stored value.
        if (info.VariablesCalculadas.ContainsKey(var.Nombre))
        {
            return info.VariablesCalculadas[var.Nombre];
        }
        // A variable without inner variables is a leaf: a system function, a concept formula whose
        // expression is exactly "0", or a plain expression.
        if (!var.Variables.Any())
        {
            decimal retValor;
            if (var.Tipo == TipoVarNomi.FuncionSistema)
            {
                retValor = FuncionNomi.GetValor(var.Nombre, info);
            }
            else if (var.Tipo == TipoVarNomi.FormulaConcepto && var.Expresion == "0")
            {
                retValor = FuncionNomi.GetValor(var.Nombre, info, conceptoNombre: var.Nombre);
            }
            else if (!string.IsNullOrEmpty(var.Expresion) && !string.IsNullOrWhiteSpace(var.Expresion))
            {
                retValor = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();
            }
            else
            {
                throw new ApplicationException("La fórmula " + var.Nombre + ", no tiene expresión válida o está vacía.");
            }

            // Leaf values are stored without the concept rounding applied below.
            info.VariablesCalculadas.Add(var.Nombre, retValor);
            return retValor;
        }

        pilallamadas.Push(var.Nombre);

        foreach (var sv in var.Variables)//Variables hijas de esta var
        {
            VariableInfo VarHija = colvars[sv];
            // A child already in the context is not recomputed, and adding the same name twice
            // would throw.
            if (!EC.Variables.ContainsKey(sv))
            {
                //Se le añade a la variable que llama el mismo periodo de tiempo que se uso para calcular la fórmula actual
                var resulttemp = CalcularFnomiRecur(VarHija, colvars, pilallamadas, info, EC, HorasNovedad);
                EC.Variables.Add(VarHija.Nombre, resulttemp);
            }
        }

        // Popping before evaluating the expression lets a sibling branch reach this variable again
        // without being taken for a cycle.
        pilallamadas.Pop();

        decimal result = EC.CompileGeneric<decimal>(var.Expresion).Evaluate();

        //Conceptos de salario básico == => Pasos para ajustes de redondeo:
        //1. Si conceptonomina.aplicaValoresParticulares= => No aplica factor general, todo el calculo del factor y del mínimo de años continuos lo pueden hacer las fórmulas del redondeo particular
        //2. Si conceptonomina.aplicaValoresParticulares= false => se aplica los dos, aplicar FactorGeneralRedondeoSalarioBasico (del concepto) y el default de los años continuos FNomina_Redondeo_Salario_Bais_Dft 
        if (info.ConceptonominaDTO != null && var.Nombre == info.ConceptonominaDTO.varbase)
        {
            if (info.ConceptonominaDTO.conceptonomina != null && info.ConceptonominaDTO.conceptonomina.aplicarredondeoparticular)
            {
                result = MatheUtility.RoundCustom(result, info.ConceptonominaDTO.factorparticularredondeo, info.ConceptonominaDTO.formulaparticularredondeo); //el valor varbase del concepto corresponde a la variable del redondeo par
            }
            else if (info.PayRollSettings.AplicarRedondeoGeneralEnConceptosDeNomina.Value)
            {
                // These settings are read with .Value, so when the general rounding is on they
                // must all hold values or this throws.
                result = MatheUtility.RoundCustom(result, info.PayRollSettings.FactorGeneralRedondeoConceptosNomina.Value, info.PayRollSettings.FormulaGeneralRedondeoConceptosNomina.Value);
            }
        }

        // Add throws if the name was stored during the recursion, which the cycle check above
        // keeps from happening.
        info.VariablesCalculadas.Add(var.Nombre, result);

        return result;
    }
    #endregion

}

public class ResultCiclos
{
    private bool _tieneCiclo;
    private IEnumerable<string> _pilallamadas;
    public ResultCiclos(bool tc, IEnumerable<string> pila)
    {
        _tieneCiclo = tc;
        _pilallamadas = pila;
    }
    public bool TieneCiclo
    {
        get { return _tieneCiclo; }
    }
    public IEnumerable<string> PilaDeLlamadas
    {
        get { return _pilallamadas; }
    }
}

/// <summary>
/// Keys are variable names, so lookups by name throw for a name not in the collection.
/// </summary>
public class VarsCollection : SortedList<string, VariableInfo>
{
    private VarsCollection() : base() { }


    public static VarsCollection ConstruirColeccion(DateTime fechaDocumento, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null, List<ItFormulaDTO> itformulasDTO = null)
    {
        UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
        ERPContext db = UoW.DC;
        var colvars = new VarsCollection();
        if (itformulasDTO == null)
        {
            itformulasDTO = UoW.ItFormulaRepo.GetItformulasDTO();
        }
        // Each formula code with its concept flag becomes one variable; the expression is the
        // version whose date range holds the document date, the latest start winning when ranges
        // overlap.
        var forms = itformulasDTO.GroupBy(f => new { f.formula, f.formutieneconcepto })
            .Select(a => new { g = a, formula = a.Key.formula })
            .Select(a => new { a, formutieneconcepto = a.g.Key.formutieneconcepto })
            .Select(a => new { formula = a.a.formula, formutieneconcepto = a.formutieneconcepto, g = a.a.g })
            .ToList()
        .Select(f => new
        {
            f.formula.codigo,
            expresion = itformulasDTO.Where(itform => itform.itformula.formulaID == f.formula.id && (itform.itformula.fechainicio <= fechaDocumento && itform.itformula.fechafin >= fechaDocumento)).OrderByDescending(itform => itform.itformula.fechainicio).Select(itform => itform.itformula.expresion).FirstOrDefault(),
            tipo = f.formutieneconcepto ? TipoVarNomi.FormulaConcepto : TipoVarNomi.FormulaLibre,
            redondeo = (int?)f.formula.redondeo,
            redondespecial = f.formula.redondespecial
        });

        var vars = forms.Select(v => new { v.codigo, v.expresion, v.tipo, v.redondeo, v.redondespecial });

        // System functions carry no expression, so they have no inner variables and are computed
        // by name at evaluation time.
        var funciones = FuncionNomi.Coleccion.Select(fun => new { codigo = fun.Nombre, expresion = (string)null, tipo = TipoVarNomi.FuncionSistema, redondeo = (int?)null, redondespecial = false });

        var todoslosvarsycodigos = vars.Concat(funciones);

        var listTodosCodigos = todoslosvarsycodigos.Select(v => v.codigo).ToList();


        // Formula codes and function names share one namespace; a duplicate would make a formula
        // reference ambiguous, so the build fails on the first one found.
        var repedidos = listTodosCodigos.GroupBy(n => n).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
        if (repedidos.Count > 0)
        {
            throw new ApplicationException("Al crear la colección global de variables se detectaron nombres repetidos. " + repedidos.First() + " ");
        }


        foreach (var v in todoslosvarsycodigos)
        {
            // Inner variables are found by matching the expression against all known codes, so
            // only names in this collection can become dependencies.
            var nombresVars = FormulaUtil.GetNombresVariables(v.expresion, listTodosCodigos);
            var variable = new VariableInfo(v.codigo, v.expresion, v.tipo, v.redondeo, v.redondespecial, nombresVars);
            colvars.Add(v.codigo, variable);
        }

        // Only a unit of work created here is disposed; one passed in stays open for the caller.
        if (UoWex == null)
        {
            db.Dispose();
        };

        return colvars;
    }
}
