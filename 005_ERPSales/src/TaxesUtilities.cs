/*
 * Computes a rate-based amount on a base value from one of three tariff types passed as object.
 * For two of those types the amount applies only when a minimum base is reached, unless a flag or
 * parameter overrides the check.
 */
using System;
using System.Collections.Generic;
using Fennetix.Common.Core.Extensions;
using ERP.Entities;

namespace ERP.Sales
{
    public class TaxesUtilities
    {
        /// <summary>
        /// Calcula el valor de la Tarifa de retencion
        /// </summary>
        /// <param name="Tarete"></param>
        /// <param name="vrBase"></param>
        /// <param name="terceretetodo"></param>
        /// <param name="vrBaseDocrela">Base Minima General</param>
        /// <param name="NoValidarbase"></param>
        /// <returns></returns>
        public static decimal GetVrTarete(object Tarete, decimal vrBase, bool terceretetodo, decimal? vrBaseDocrela = null, bool NoValidarbase = false)
        {
            // A null tariff yields 0. Any other unrecognised type also ends at 0, because its rate
            // stays 0.
            if (Tarete == null) return 0;
            decimal vrTarete = 0;
            bool trt = terceretetodo;
            decimal percentTarifa = 0;
            decimal vrBaseMinimaTarifa = 0;

            if (Tarete is tarete)
            {
                var taretarea = (tarete)Tarete;
                percentTarifa = taretarea.porcentaje.ToPercent();
                vrBaseMinimaTarifa = taretarea.baseminima;
            }
            else if (Tarete is tarica)
            {
                var tarica = (tarica)Tarete;
                percentTarifa = tarica.pica.ToMilaje();
                vrBaseMinimaTarifa = tarica.monto;
            }
            else if (Tarete is tarbomb)
            {
                var tarbomb = (tarbomb)Tarete;
                percentTarifa = tarbomb.porcentaje.ToPercent();
                // This type skips the minimum-base check and is rounded to whole units, midpoints
                // to even: base 1000 at a converted rate of 0.19 gives 190.
                return Math.Round(vrBase * percentTarifa, 0);
            }

            // The amount applies when terceretetodo is true, the tariff has no minimum, the
            // comparison base reaches the minimum, or NoValidarbase is set. The comparison uses
            // vrBaseDocrela when given, else vrBase. With minimum 500, vrBase 100 and
            // vrBaseDocrela 600, the amount is still charged on 100.
            if (trt || vrBaseMinimaTarifa == 0 || vrBaseDocrela.GetValueOrDefault(vrBase) >= vrBaseMinimaTarifa || NoValidarbase)
            {
                // Unlike the third type, this result is not rounded.
                vrTarete = vrBase * percentTarifa;
            }

            return vrTarete;
        }
    }
}
