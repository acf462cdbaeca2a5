/*
 * Normalises a raw cell value by the target type's Type.Name before the caller converts it to that
 * type. Each case may replace the value with 0, 1, null, a converted number or a string, and names
 * matched by no case return the value unchanged. The import passes values from CellValueToObject,
 * which turns blanks into "", so val is never null there. The tipoforzado and TieneValor
 * parameters are read only in the nullable branch.
 */
using ERP.Entities;
using System;
using System.Data.OleDb;
using System.Transactions;
using Fennetix.Common.Core;

namespace Pritetra.WelneDor
{
    public class ValidarFormatos
    {
        public object ValidarFormato(object val, string propinfoname, string tipoforzado = null, bool TieneValor = true)
        {
            switch (propinfoname)
            {
                case "Boolean":
                    // A bool is read as its text "True" or "False": the first letter "t" gives 1
                    // and "f" gives 0. The checks run in sequence on the updated val, and once val
                    // is 1 its text "1" matches nothing later.
                    if (val.GetType() == typeof(bool))
                    {
                        if ((Convert.ToString(val)).ToLower() == "x")
                        {
                            val = 1;
                        }
                        if ("v,s,t".Contains(StringHelper.Left(Convert.ToString(val), 1).ToLower()))
                        {
                            val = 1;
                        }
                        if (String.IsNullOrEmpty((Convert.ToString(val)).Trim(' ')))
                        {
                            val = 0;
                        }
                        if ("f,n".Contains(StringHelper.Left(Convert.ToString(val), 1).ToLower()))
                        {
                            val = 0;
                        }
                    }
                    else
                    {
                        // Only exact 0 and 1 are rewritten, as integers; another number such as
                        // 2.5 stays a double for the caller to convert.
                        if (val.GetType() == typeof(double))
                        {
                            if (Convert.ToDouble(val) == 0)
                            {
                                val = 0;
                            }
                            if (Convert.ToDouble(val) == 1)
                            {
                                val = 1;
                            }
                        }
                        else if (val.GetType() == typeof(string)) 
                        {
                            // Checks run one after another on the current val. "" and "0" give 0
                            // and "1" gives 1. Then the first letter after lowering and trimming
                            // decides: v, s, t or x give 1, and f or n give 0. For example, "Sí"
                            // gives 1 and "No" gives 0, while "abc" is left as it is.
                            if (Convert.ToString(val) == "")
                            {
                                val = 0;
                            }
                            if (Convert.ToString(val) == "1")
                            {
                                val = 1;
                            }
                            if (Convert.ToString(val) == "0")
                            {
                                val = 0;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "v")
                            {
                                val = 1;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "f")
                            {
                                val = 0;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "s")
                            {
                                val = 1;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "n")
                            {
                                val = 0;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "t")
                            {
                                val = 1;
                            }
                            if (StringHelper.Left(Convert.ToString(val).ToLower().Trim(' '), 1) == "x")
                            {
                                val = 1;
                            }
                        }
                    }
                    break;
                case "Date":
                    // Applies only to the type name "Date": an empty string, any double, int or
                    // bool becomes null. Non-empty strings and other types pass through.
                    if (val.GetType() == typeof(string)) 
                    {
                        if (Convert.ToString(val) == "")
                        {
                            val = null;
                        }
                    }
                    else if (val.GetType() == typeof(double)) 
                    {
                        val = null;
                    }
                    else if (val.GetType() == typeof(int))
                    {
                        val = null;
                    }
                    else if (val.GetType() == typeof(bool)) 
                    {
                        val = null;
                    }
                    break;
                case "Int32":
                    if (val.GetType() == typeof(double))
                    {
                        // Convert.ToInt32 rounds to the nearest whole number, with halves going to
                        // the even one: 2.5 gives 2 and 3.5 gives 4.
                        val = Convert.ToInt32(val);
                    }
                    else if (val.GetType() == typeof(string)) 
                    {
                        val = Convert.ToInt32((val) != "" ? val : 0);
                    }
                    break;
                case "Decimal":
                    if (val.GetType() == typeof(double))
                    {
                        // Converts the spreadsheet double exactly as Convert.ToDecimal does, e.g.
                        // 12.5 to 12.5m.
                        val = Convert.ToDecimal(val);
                    }
                    else if (val.GetType() == typeof(string)) 
                    {
                        val = Convert.ToDecimal((val) != "" ? val : 0);
                    }
                    break;
                case "Nullable`1":
                    // Without tipoforzado, which the import never passes, only strings survive. An
                    // empty string becomes null, and every non-string value, such as a double,
                    // bool or DateTime, is replaced by null.
                    if (tipoforzado == null)
                    {
                        if (val.GetType() == typeof(string)) 
                        {
                            if (Convert.ToString(val) == "")
                            {
                                val = null;
                            }
                            else 
                            {
                                val = val;
                            }
                        }
                        else
                        {
                            val = null;
                        }
                    }
                    else
                    {
                        // With tipoforzado, TieneValor false supplies a typed zero: 0 for
                        // "Entero", decimal.Zero for "Decimal" and "" for "String". An unknown
                        // tipoforzado leaves val unchanged.
                        switch (tipoforzado)
                        {
                            case "Entero":
                                if (TieneValor)
                                {
                                    val = val;
                                }
                                else
                                {
                                    val = 0;
                                }
                                break;
                            case "Decimal":
                                if (TieneValor)
                                {
                                    val = val;
                                }
                                else
                                {
                                    val = decimal.Zero;
                                }
                                break;
                            case "String":
                                if (TieneValor)
                                {
                                    val = val;
                                }
                                else
                                {
                                    val = "";
                                }
                                break;
                        }
                    }
                    break;
                case "String":
                    if (val.GetType() == typeof(double)) 
                    {
                        if (val != null)
                        {
                            // Number-to-text uses the current culture, so 1234.5 becomes "1234,5"
                            // where the comma is the decimal separator.
                            val = Convert.ToString(val);
                        }
                        else
                        {
                            val = null;
                        }
                    }
                    break;
            }
            return val;
        }
    }
}
