/*
 * Spells amounts out in upper-case Spanish words for pesos or dollars. ConvertirNumeroCOP and
 * ConvertirNumeroUSD split a numeric string at the current culture's decimal separator. They spell
 * the whole part, and any non-zero two-digit cents part, through the private recursive NumToText,
 * then append the currency words. NumToText works by ranges: it uses fixed words for small and
 * round values, and for larger numbers it spells the leading group and the remainder by calling
 * itself.
 */
using System;
using Fennetix.Common.Core;

namespace ERP.EB.OblelorIntegration
{
    public class NumTex
    {


        /// <summary>
        /// Example with "." as the culture's separator: "1234.5" splits into "1234" and "5", the
        /// fraction is padded to "50", and the result is MIL DOSCIENTOS TREINTA Y CUATRO PESOS CON
        /// CINCUENTA CENTAVOS. A null valor throws on Contains, and text that double.Parse rejects
        /// throws FormatException.
        /// </summary>
        public static string ConvertirNumeroCOP(string valor)
        {
            string sNumero01 = null;
            // The separator comes from CurrentCulture, so valor must be written with the running
            // thread's decimal separator to be split.
            string sDecimalSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; string sNumDecimales; string sNumEntero = null;
            

            if (valor.Contains(sDecimalSep))
            {
                int iPuntoDecimal = valor.IndexOf(sDecimalSep);
                sNumEntero = valor.Substring(0, iPuntoDecimal);
                sNumDecimales = valor.Substring(iPuntoDecimal + 1);
                // Right-padding makes a single fraction digit mean tenths, so "5" becomes "50" and
                // .5 reads as fifty cents, not five.
                sNumDecimales = StringHelper.Left(sNumDecimales.PadRight(2, '0'), 2);
                if(sNumDecimales != "00")
                {
                    string sNumAuxEntero = NumToText(Math.Round(double.Parse(sNumEntero), 0));
                    string sNumAuxDecimal = NumToText(Math.Round(double.Parse(sNumDecimales), 0));

                    sNumero01 = sNumAuxEntero + " PESOS CON " + sNumAuxDecimal + " CENTAVOS";
                }
                else
                {
                    // A zero fraction such as "10.00" recurses on the whole part alone, which has
                    // no separator and ends as DIEZ PESOS.
                    sNumero01 = ConvertirNumeroCOP(sNumEntero);
                }
            }
            else
            {
                // Without a separator the whole string is spelled directly, so "250" gives
                // DOSCIENTOS CINCUENTA PESOS.
                sNumero01 = NumToText(double.Parse(valor)) + " PESOS";
            }

            return sNumero01;
        }
        /// <summary>
        /// Same steps as ConvertirNumeroCOP with DOLARES in place of PESOS; "7.25" gives SIETE
        /// DOLARES CON VEINTICINCO CENTAVOS.
        /// </summary>
        public static string ConvertirNumeroUSD(string valor)
        {
            string sNumero01 = null;
            string sDecimalSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; string sNumDecimales; string sNumEntero = null;
            

            if (valor.Contains(sDecimalSep))
            {
                int iPuntoDecimal = valor.IndexOf(sDecimalSep);
                sNumEntero = valor.Substring(0, iPuntoDecimal);
                sNumDecimales = valor.Substring(iPuntoDecimal + 1);
                sNumDecimales = StringHelper.Left(sNumDecimales.PadRight(2, '0'), 2);
                if (sNumDecimales != "00")
                {
                    string sNumAuxEntero = NumToText(Math.Round(double.Parse(sNumEntero), 0));
                    string sNumAuxDecimal = NumToText(Math.Round(double.Parse(sNumDecimales), 0));

                    sNumero01 = sNumAuxEntero + " DOLARES CON " + sNumAuxDecimal + " CENTAVOS";
                }
                else
                {
                    sNumero01 = ConvertirNumeroUSD(sNumEntero);
                }
            }
            else
            {
                sNumero01 = NumToText(double.Parse(valor)) + " DOLARES";
            }

            return sNumero01;
        }

        /// <summary>
        /// Tests ranges in ascending order. The order matters because exact values such as 20, 30
        /// or 100 must match before a general range rule would build them from parts.
        /// </summary>
        private static string NumToText(double value)
        {
            string sNumero01 = null;
            if (value == 0)
            {
                sNumero01 = "CERO";
            }
            else if (value == 1)
            {
                // 1 yields UN, the form used before PESOS or DOLARES and inside compounds such as
                // VEINTIUN MIL.
                sNumero01 = "UN";
            }
            else if (value == 2)
            {
                sNumero01 = "DOS";
            }

            else if (value == 3)
            {
                sNumero01 = "TRES";
            }
            else if (value == 4)
            {
                sNumero01 = "CUATRO";
            }
            else if (value == 5)
            {
                sNumero01 = "CINCO";
            }

            else if (value == 6)
            {
                sNumero01 = "SEIS";
            }
            else if (value == 7)
            {
                sNumero01 = "SIETE";
            }
            else if (value == 8)
            {
                sNumero01 = "OCHO";
            }

            else if (value == 9)
            {
                sNumero01 = "NUEVE";
            }
            else if (value == 10)
            {
                sNumero01 = "DIEZ";
            }
            else if (value == 11)
            {
                sNumero01 = "ONCE";
            }

            else if (value == 12)
            {
                sNumero01 = "DOCE";
            }
            else if (value == 13)
            {
                sNumero01 = "TRECE";
            }
            else if (value == 14)
            {
                sNumero01 = "CATORCE";
            }

            else if (value == 15)
            {
                sNumero01 = "QUINCE";
            }
            else if (value < 20)
            {
                sNumero01 = "DIECI" + NumToText(value - 10);
            }
            else if (value == 20)
            {
                sNumero01 = "VEINTE";
            }

            else if (value < 30)
            {
                // 21 to 29 join without a space, so 21 becomes VEINTIUN and 26 becomes VEINTISEIS.
                sNumero01 = "VEINTI" + NumToText(value - 20);
            }
            else if (value == 30)
            {
                sNumero01 = "TREINTA";
            }
            else if (value == 40)
            {
                sNumero01 = "CUARENTA";
            }

            else if (value == 50)
            {
                sNumero01 = "CINCUENTA";
            }
            else if (value == 60)
            {
                sNumero01 = "SESENTA";
            }
            else if (value == 70)
            {
                sNumero01 = "SETENTA";
            }

            else if (value == 80)
            {
                sNumero01 = "OCHENTA";
            }
            else if (value == 90)
            {
                sNumero01 = "NOVENTA";
            }
            else if (value < 100)
            {
                // Other values below 100 split into tens and units joined by Y: 47 gives CUARENTA
                // + " Y " + SIETE. The integer division by 10 drops the units digit.
                sNumero01 = NumToText(Convert.ToInt32(Math.Floor((double)(Convert.ToInt32(value) / 10))) * 10) + " Y " + NumToText(value % 10);
            }

            else if (value == 100)
            {
                sNumero01 = "CIEN";
            }
            else if (value < 200)
            {
                sNumero01 = "CIENTO " + NumToText(value - 100);
            }
            else if ((value == 200) || (value == 300) || (value == 400) || (value == 600) || (value == 800))
            {
                // These hundreds join the digit word and CIENTOS without a space, so 300 gives
                // TRESCIENTOS; 500, 700 and 900 are irregular and handled below.
                sNumero01 = NumToText(Convert.ToInt32(Math.Floor((double)(Convert.ToInt32(value) / 100)))) + "CIENTOS";
            }

            else if (value == 500)
            {
                sNumero01 = "QUINIENTOS";
            }
            else if (value == 700)
            {
                sNumero01 = "SETECIENTOS";
            }
            else if (value == 900)
            {
                sNumero01 = "NOVECIENTOS";
            }
            else if (value < 1000)
            {
                // Other values below 1000 spell the hundreds and the remainder, so 999 gives
                // NOVECIENTOS NOVENTA Y NUEVE.
                sNumero01 = NumToText(Convert.ToInt32(Math.Floor((double)(Convert.ToInt32(value) / 100))) * 100) + " " + NumToText(value % 100);
            }

            else if (value == 1000)
            {
                sNumero01 = "MIL";
            }
            else if (value < 2000)
            {
                sNumero01 = "MIL " + NumToText(value % 1000);
            }
            else if (value < 1000000)
            {
                // From 2000 the thousands count is spelled first: 25000 gives VEINTICINCO MIL, and
                // 2001 adds the remainder to give DOS MIL UN. Convert.ToInt32 stays in range
                // because value is below one million.
                sNumero01 = NumToText(Convert.ToInt32(Math.Floor((double)(Convert.ToInt32(value) / 1000)))) + " MIL";
                if ((value % 1000) != 0)
                {
                    sNumero01 = sNumero01 + " " + NumToText(value % 1000);
                }
            }
            else if (value == 1000000)
            {
                sNumero01 = "UN MILLON";
            }
            else if (value < 2000000)
            {
                sNumero01 = "UN MILLON " + NumToText(value % 1000000);
            }
            else if (value < 1000000000000)
            {
                // Millions switch to Math.Floor on doubles because values here can exceed Int32's
                // range; the remainder is spelled only when it is not zero.
                sNumero01 = NumToText(Math.Floor(value / 1000000)) + " MILLONES ";
                if (value - Math.Floor(value / 1000000) * 1000000 != 0)
                {
                    sNumero01 = sNumero01 + " " + NumToText(value - Math.Floor(value / 1000000) * 1000000);
                }
            }
            else if (value == 1000000000000)
            {
                // UN BILLON stands for 10^12, matching this branch's thresholds; at 2·10^12 and
                // above, the count of BILLONES and the remainder are each spelled recursively.
                sNumero01 = "UN BILLON";
            }
            else if (value < 2000000000000)
            {
                sNumero01 = "UN BILLON " + NumToText(value - Math.Floor(value / 1000000000000) * 1000000000000);
            }
            else
            {
                sNumero01 = NumToText(Math.Floor(value / 1000000000000)) + " BILLONES";
                if (value - Math.Floor(value / 1000000000000) * 1000000000000 != 0)
                {
                    sNumero01 = sNumero01 + " " + NumToText(value - Math.Floor(value / 1000000000000) * 1000000000000);
                }
            }
            return sNumero01;
        }
    }
}
