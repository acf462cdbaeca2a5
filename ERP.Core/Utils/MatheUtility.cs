using ERP.Constants;

namespace ERP.Core
{
    /// <summary>Rounding of amounts by the rounding formulas of the ERP (FormulasRedondeo).</summary>
    public static class MatheUtility
    {
        /// <summary>
        /// Rounds the value with the formula: redondear (to <paramref name="factor"/> decimals),
        /// redondear_mas (half away from zero), redondear_menos (down), redondmult (to the nearest multiple of
        /// factor), redondmult_mas (up to the multiple), redondmult_menos (down to the multiple). The
        /// sign is taken off first and put back after. An unknown or empty formula leaves the value;
        /// a zero factor leaves it for the multiple formulas.
        /// </summary>
        public static decimal RoundCustom(decimal? valor, int factor, string formula)
        {
            decimal vr = valor.GetValueOrDefault();
            bool negativo = vr < 0;
            if (negativo) vr = -vr;
            if (string.IsNullOrEmpty(formula)) return negativo ? -vr : vr;

            if (formula == FormulasRedondeo.Redondear.Codigo)
            {
                vr = Math.Round(vr, Math.Clamp(factor, 0, 28));
            }
            else if (formula == FormulasRedondeo.Redondear_menos.Codigo)
            {
                vr = Math.Round(vr, Math.Clamp(factor, 0, 28), MidpointRounding.ToZero);
            }
            else if (formula == FormulasRedondeo.Redondear_mas.Codigo)
            {
                vr = Math.Round(vr, Math.Clamp(factor, 0, 28), MidpointRounding.AwayFromZero);
            }
            else if (factor != 0)
            {
                if (formula == FormulasRedondeo.Redondmult.Codigo)
                {
                    vr = Math.Round(vr / factor) * factor;
                }
                else if (formula == FormulasRedondeo.Redondmult_mas.Codigo)
                {
                    var residuo = vr % factor;
                    if (residuo != 0) vr = vr - residuo + factor;
                }
                else if (formula == FormulasRedondeo.Redondmult_menos.Codigo)
                {
                    vr -= vr % factor;
                }
            }
            return negativo ? -vr : vr;
        }

        public static decimal RoundCustom(decimal? valor, decimal factor, string formula) => RoundCustom(valor, Convert.ToInt32(factor), formula);
    }
}
