/*
 * Rounds an optional decimal by a formula code. Three codes round to factor decimal places and
 * three round to a multiple of factor. The sign is removed first and put back at the end, so each
 * mode works on the magnitude and negatives mirror positives.
 */
using System;
using ERP.Constants;

namespace ERP.Sales;

public class MathUtilities
{
    /// <summary>
    /// Metodo que recibe un valor y lo redondea segun los parametros
    /// </summary>
    /// <param name="valor"></param>
    /// <param name="factor"></param>
    /// <param name="formula"></param>
    /// <returns></returns>
    public static decimal GetRound(decimal? valor, int factor, string formula = "redondmult_mas")
    {
        decimal residuo;
        bool value = false;
        // A null input is treated as 0.
        decimal vr = valor.GetValueOrDefault();

        residuo = 0;

        //SE PREGUNTA SI EL VALOR SE DEVO CONVERTIR
        if (vr < 0)
        {
            // Working on the absolute value makes "up" mean away from zero: -12 with factor 5 in
            // the multiple-up mode becomes 15, then -15.
            vr = decimal.Negate(vr);
            value = true;
        }

        if (formula == FormulasRedondeo.Redondear.Codigo)
        {
            // Default Math.Round sends midpoints to even, and factor must be 0 to 28 or it throws:
            // 2.345 with factor 2 gives 2.34.
            vr = Math.Round(vr, factor);
        }
        else if (formula == FormulasRedondeo.Redondear_mas.Codigo)
        {
            vr = Math.Round(vr, factor, MidpointRounding.AwayFromZero);

        }
        else if (formula == FormulasRedondeo.Redondear_menos.Codigo)
        {
            // MidpointRounding.ToZero is directed rounding, so this truncates: 2.349 with factor 2
            // gives 2.34.
            vr = Math.Round(vr, factor, MidpointRounding.ToZero);
        }
        else if (formula == FormulasRedondeo.Redondmult.Codigo) //OK
        {
            // A zero factor would divide by zero, so the value is returned unchanged with its
            // sign.
            if (factor == 0)
            {
                return value ? decimal.Negate(vr) : vr;
            }
            // Rounds to the nearest multiple with midpoints to even: 17/5 = 3.4 gives 15, and
            // 12.5/5 = 2.5 gives 2 and then 10.
            vr = Math.Round(vr / factor) * factor;

        }
        else if (formula == FormulasRedondeo.Redondmult_mas.Codigo) //OK
        {
            if (factor == 0)
            {
                return value ? decimal.Negate(vr) : vr;
            }

            residuo = vr % factor;
            // A nonzero remainder lifts the value to the next multiple: 17 % 5 = 2, so 17 - 2 + 5
            // = 20. Exact multiples stay.
            if (residuo != 0) vr = vr - residuo + factor;

        }
        else if (formula == FormulasRedondeo.Redondmult_menos.Codigo)  //OK
        {
            if (factor == 0)
            {
                return value ? decimal.Negate(vr) : vr;
            }

            residuo = vr % factor;
            if (residuo != 0) vr -= residuo;
        }


        // A formula code matching no branch also reaches here, returning the input unchanged.
        if (value) vr = decimal.Negate(vr);

        return vr;
    }
}
