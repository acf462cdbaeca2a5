/*
 * Helpers for formula text. They extract the distinct identifier-like words of an expression and
 * keep those that are known variables. They also rename a variable where it appears as a whole
 * word, and list the public static functions a formula may call, each with a display text taken
 * from DescriptionAttribute. Word matching relies on RegexHelper.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;


using System.Text.RegularExpressions;


namespace Pritetra.WelneDor
{
    public class FormulaUtil
    {
        public static IEnumerable<string> GetPalabrasValidas(string str)
        {
            // Null or empty input yields an empty sequence instead of an exception.
            if (string.IsNullOrEmpty(str)) { str = string.Empty; }
            return RegexHelper.PalabraAisladaRex.Matches(str)
                            .Cast<Match>()
                            .Select(m => m.Value).Distinct();
        }

        public static List<string> GetNombresVariables(string expresion, IEnumerable<string> todasLasVariables)
        {
            // The result follows first appearance in the expression, and names not in
            // todasLasVariables are dropped; Intersect compares case-sensitively.
            return GetPalabrasValidas(expresion).Intersect(todasLasVariables).ToList();
        }

        public static List<Tuple<string, string>> GetFuncionesExtendidasGenerales()
        {
            return GetFuncionesExtendidas(typeof(FuncionesGeneralesParaFormulas));
        }

        public static List<Tuple<string, string>> GetFuncionesExtendidas(Type tipo)
        {
            // A null type falls back to FuncionesGeneralesParaFormulas; only public static methods
            // declared on the type itself are listed.
            var methods = (tipo ?? typeof(FuncionesGeneralesParaFormulas)).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);

            List<Tuple<string, string>> retlst = new List<Tuple<string, string>>();
            if (methods.Length > 0)
            {

                foreach (MethodInfo info in methods)
                {
                    string desc = null;
                    object[] attr = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attr != null && attr.Length > 0)
                    {
                        desc = ((DescriptionAttribute)attr.First()).Description;
                    }
                    // Without a non-empty description, the method name is used as the display
                    // text.
                    if (string.IsNullOrEmpty(desc))
                    {
                        desc = info.Name;
                    }
                    retlst.Add(new Tuple<string, string>(info.Name, desc));
                }
            }
            return retlst;
        }

        public static string ReemplazarVariable(string from, string variable, string reemplazo)
        {
            // The variable name becomes regex pattern text between word boundaries, so only whole
            // words are replaced: "a" in "a+ab" with "x" gives "x+ab".
            return Convert.ToString(RegexHelper.ReemplazarPalabra(from, variable, reemplazo));
        }
    }

    /// <summary>
    /// Functions offered to formulas; each Description is the call template, with ";" separating
    /// arguments.
    /// </summary>
    public sealed class FuncionesGeneralesParaFormulas
    {
        [Description("Multiplicar( ; )")]
        public static decimal Multiplicar(decimal a, decimal b)
        {
            return a*b;
        }
        
        [Description("Sumar( ; )")]
        public static decimal Sumar(decimal a, decimal b)
        {
            return a + b;
        }
        [Description("Si( ; ; )")]
        public static object Si(bool a, Object b, Object c)
        {
            // Returns b when a is true and c otherwise.
            return a == false ? c : b;
        }
        [Description("In( ; )")]
        public static bool In(string a, string b)
        {
            // True when either string contains the other, e.g. In("ab","abc") is true.
            return (a.Contains(b) || b.Contains(a));
        }
    }
}
