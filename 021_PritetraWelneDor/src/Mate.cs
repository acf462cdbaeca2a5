/*
 * Rounds a nullable decimal according to a formula code. It works on the absolute value and
 * restores the sign at the end, so every mode is symmetric around zero. In the Redondear modes,
 * factor is a count of decimal places. In the Redondmult modes, it is the multiple to round to.
 * Null is treated as zero, and an unrecognised code returns the value unrounded.
 */
using System;
using ERP.Constants;

namespace Pritetra.WelneDor
{
    public class Mate
    {
        [Obsolete("Ya se pasó esta función a la libreria ERP.Core")]
        public static decimal GetRedondeo(decimal? valor, int factor, string formula = "redondmult_mas")
        {
            var decimales = decimal.Zero;

            var valor2 = valor ?? 0;

            var negativo = false;

            if (valor2 < 0)
            {
                valor2 = decimal.Negate(valor2);

                negativo = true;
            }

            if (formula == FormulasRedondeo.Redondear.Codigo)
            {
                // The default midpoint mode rounds to even: 2.5 with factor 0 gives 2.
                valor2 = decimal.Round(valor2, factor);

            }
            else if (formula == FormulasRedondeo.Redondear_mas.Codigo)
            {
                // 2.345 with factor 2 gives 2.35, and -2.345 gives -2.35.
                valor2 = decimal.Round(valor2, factor, MidpointRounding.AwayFromZero);
            }
            else if (formula == FormulasRedondeo.Redondear_menos.Codigo)
            {
                // Truncates: 1.239 with factor 2 gives 1.23.
                valor2 = decimal.Round(valor2, factor, MidpointRounding.ToZero);
            }
            else if (formula == FormulasRedondeo.Redondmult.Codigo)
            {
                // A zero multiple would divide or take a modulus by zero, so the value is returned
                // as is.
                if ((decimal)factor == decimal.Zero)
                    return negativo ? decimal.Negate(valor2) : valor2;

                // Nearest multiple, with ties to even: 7 with factor 5 is 1.4, which rounds to 1
                // and gives 5.
                valor2 = decimal.Round(valor2 / factor, 0) * factor;
            }
            else if (formula == FormulasRedondeo.Redondmult_mas.Codigo)
            {
                if ((decimal)factor == decimal.Zero)
                    return negativo ? decimal.Negate(valor2) : valor2;

                // Bumps to the next multiple up: 12 % 5 = 2, so 12 - 2 + 5 = 15, and -12 becomes
                // -15.
                decimales = valor2 % factor;

                if (decimales != decimal.Zero)
                    valor2 = valor2 - decimales + factor;

            }
            else if (formula == FormulasRedondeo.Redondmult_menos.Codigo)
            {
                if ((decimal)factor == decimal.Zero)
                    return negativo ? decimal.Negate(valor2) : valor2;

                // Drops the remainder: 12 with factor 5 gives 10, and -12 gives -10.
                decimales = valor2 % factor;

                if (decimales != decimal.Zero)
                    valor2 = valor2 - decimales;

            }

            if (negativo)
            {
                valor2 = decimal.Negate(valor2);
            }

            return valor2;

        }
    }
}
