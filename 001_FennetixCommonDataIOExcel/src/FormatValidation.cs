/*
 * Normalizes a raw cell value according to the target property's type name before Read converts it
 * to that type, and returns the value, replaced or unchanged. Each case handles the value kinds
 * ClosedXML yields for cells, such as double, string and bool, and leaves any other value as it
 * is.
 */
namespace Fennetix.Common.DataIO.Excel
{
    public class FormatValidation
    {
        /// <summary>
        /// Within this document the only caller passes two arguments, so tipoforzado stays null and
        /// TieneValor is not consulted on that path.
        /// </summary>
        public object ValidateFormat(object val, string propinfoname, string tipoforzado = null, bool TieneValor = true)
        {
            switch (propinfoname)
            {
                /// boolean
                case "Boolean":
                    // Numeric cells of exactly 0 or 1 become the integers 0 and 1; other numbers
                    // are left unchanged.
                    if (val.GetType() == typeof(double))
                    {
                        if (System.Convert.ToDouble(val) == 0)
                        {
                            val = 0;
                        }

                        if (System.Convert.ToDouble(val) == 1)
                        {
                            val = 1;
                        }
                    }

                    // The checks run one after another on the current value, so a later match
                    // wins. Empty text becomes 0, and after trimming spaces and lowercasing, a
                    // first letter of "v", "s", "t" or "x" gives 1 and "f" or "n" gives 0. For
                    // example, " Sí " starts with "s" and gives 1.
                    if (val.GetType() == typeof(string))
                    {
                        if (System.Convert.ToString(val) == "")
                        {
                            val = 0;
                        }

                        if (System.Convert.ToString(val) == "1")
                        {
                            val = 1;
                        }

                        if (System.Convert.ToString(val) == "0")
                        {
                            val = 0;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "v")
                        {
                            val = 1;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "f")
                        {
                            val = 0;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "s")
                        {
                            val = 1;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "n")
                        {
                            val = 0;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "t")
                        {
                            val = 1;
                        }

                        if (Fennetix.Common.Core.StringHelper.Left(System.Convert.ToString(val).ToLower().Trim(' '), 1) == "x")
                        {
                            val = 1;
                        }
                    }

                    // A bool is turned into text first: true gives "True", whose lowercase first
                    // letter "t" yields 1, and false gives "False", whose "f" yields 0. After the
                    // first match the value is an integer, whose text matches none of the later
                    // checks.
                    if (val.GetType() == typeof(System.Boolean))
                    {
                        if ((val == null ? null : System.Convert.ToString(val)).ToLower() == "x")
                        {
                            val = 1;
                        }

                        if ("v,s,t".Contains(Fennetix.Common.Core.StringHelper.Left(val == null ? null : System.Convert.ToString(val), 1).ToLower()))
                        {
                            val = 1;
                        }

                        if (string.IsNullOrEmpty((val == null ? null : System.Convert.ToString(val)).Trim(' ')))
                        {
                            val = 0;
                        }

                        if ("f,n".Contains(Fennetix.Common.Core.StringHelper.Left(val == null ? null : System.Convert.ToString(val), 1).ToLower()))
                        {
                            val = 0;
                        }
                    }
                    break;
                case "Date":
                    // Numbers and booleans are replaced by null, as is empty text; other values,
                    // such as DateTime, are kept.
                    if (val.GetType() == typeof(double))
                    {
                        val = null;
                    }
                    else if (val.GetType() == typeof(int))
                    {
                        val = null;
                    }
                    else if (val.GetType() == typeof(System.Boolean))
                    {
                        val = null;
                    }
                    else if ((val.GetType() == typeof(string)))
                    {
                        if ((System.Convert.ToString(val) == ""))
                        {
                            val = null;
                        }
                    }

                    break;
                case "Int32":
                    if (val.GetType() == typeof(double))
                    {
                        // Convert.ToInt32 rounds to the nearest integer with halves going to the
                        // even one, so 2.5 gives 2 and 3.5 gives 4.
                        val = System.Convert.ToInt32(val);
                    }

                    if (val.GetType() == typeof(string))
                    {
                        // Empty text becomes 0 rather than failing the later conversion.
                        if (string.IsNullOrEmpty(System.Convert.ToString(val)))
                        {
                            val = 0;
                        }
                    }

                    break;
                // Every nullable type has this simple name, so this case covers int?, decimal?,
                // DateTime? and the others alike.
                case "Nullable`1":
                    if (tipoforzado == null)
                    {
                        if (val.GetType() == typeof(string))
                        {
                            // Empty text becomes null so the property keeps its default instead of
                            // a failed conversion.
                            if (System.Convert.ToString(val) == "")
                            {
                                val = null;
                            }
                        }
                    }
                    else
                    {
                        // With a forced type and no value, a zero or empty default of that kind is
                        // returned; with a value, it passes through unchanged.
                        switch (tipoforzado)
                        {
                            case "Entero": val = (TieneValor ? val : 0); break;
                            case "Decimal": val = (TieneValor ? val : decimal.Zero); break;
                            case "String": val = (TieneValor ? val : ""); break;
                        }
                    }

                    break;
                case "String":
                    // Numbers bound for a string property are turned into their text form using
                    // the current culture.
                    if (val.GetType() == typeof(double))
                    {
                        if (!object.Equals(val, null))
                        {
                            val = System.Convert.ToString(val);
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
