using System;

namespace Fennetix.Common.Core.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Transforma un número en el porcentaje del número
        /// (por ejemplo para numero 5, do lo contrario al porcentaje)
        /// </summary>
        public static decimal ToPercent(this decimal n)
        {
            // For example, 15 gives 0.15.
            return n / 100;
        }

        /// <summary>
        /// Transforma un número en el porcentaje del número
        /// (por ejemplo para numero 5, do lo contrario al porcentaje)
        /// </summary>
        public static decimal ToPercent(this decimal? n)
        {
            // Null counts as zero, so the result is 0.
            return (n ?? 0) / 100;
        }

        /// <summary>
        /// Transforma un número en el milaje del número
        /// (por ejemplo para numero 5000, me da la division del milaje)
        /// </summary>
        public static decimal ToMilaje(this decimal n)
        {
            // For example, 5000 gives 5.
            return n / 1000;
        }

        /// <summary>
        /// Transforma un número en el milaje del número
        /// (por ejemplo para numero 5000, me da la division del milaje)
        /// </summary>
        public static decimal ToMilaje(this decimal? n)
        {
            return (n ?? 0) / 1000;
        }

               
        /// <summary>
        /// Redondea hasta la parte entera de la division d/n 
        /// Ej: 5.RedondeoE(2) -> 4, 3.4m.RedondeoE(5) -> 0
        /// </summary>
        public static decimal RedondeoE(this decimal d, int n)
        {
            // Math.Round on decimal rounds halves to even. So 5 with 2 gives 2.5, which rounds to
            // 2, giving 4, while 7 with 2 gives 8. An n of zero throws DivideByZeroException.
            return Math.Round(d / n, 0) * n;
        }
        /// <summary>
        /// Redondea por exceso hasta la parte entera de la division d/n 
        /// Ej: 5.RedondeoEArriba(2) -> 6, 3.4m.RedondeoEArriba(5) -> 5
        /// </summary>
        public static decimal RedondeoEArriba(this decimal d, int n)
        {
            // For example, 3.4 with 5 gives 0.68, which rounds up to 1, giving 5.
            return Math.Ceiling(d / n) * n;
        }
        /// <summary>
        /// Redondea por defecto hasta la parte entera de la division d/n 
        /// Ej: 5.RedondeoEAbajo(2) -> 4, 3.4m.RedondeoEAbajo(5) -> 0
        /// </summary>
        public static decimal RedondeoEAbajo(this decimal d, int n)
        {
            return Math.Floor(d / n) * n;

        }

        /// <summary>
        /// Redondea según el valor máximo del residuo, q d/numredond
        /// Ej: 234560m.RedondeoEArriba2(1000), residuomayorA:Default=500),=> 235000
        /// </summary>
        public static decimal RedondeoEArriba2(this decimal d, decimal numredond, decimal residuomayorA = 500)
        {
            // Rounds up only when the remainder is above the threshold. For example, 234560 with
            // 1000 gives 235000, while 234400 is returned unchanged. With negative d the remainder
            // is negative, so d comes back unchanged.
            decimal residuo = d % numredond;
            if (residuo <= residuomayorA)
                return d;
            else
                return d - residuo + numredond;
        }

        /// <summary>
        /// Redondea según el valor máximo del residuo, q d/numredond
        /// Ej: 234560m.RedondeoEArriba2(1000), residuomayorA:Default=500),=> 235000
        /// </summary>
        public static decimal RedondeoEArribaAbajo(this decimal d, decimal numredond, decimal residuomayorA = 500)
        {
            // A remainder at or below the threshold is dropped. For example, 234400 gives 234000
            // and 234560 gives 235000.
            decimal residuo = d % numredond;
            if (residuo <= residuomayorA)
                return d - residuo;
            else
                return d - residuo + numredond;
        }
    }
}
