/*
 * Payment-term arithmetic: the financial discount on a payment amount, a due date from a term in
 * days, and the term in days between two dates.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Data.Common;
using System.Linq;

namespace Pritetra.WelneDor
{
    public class fpagoUtil
    {
        public static decimal CalcDtoFinanciero(decimal vrfpago, decimal pdtofin)
        {
            // The rate goes through ToPercent, and the product is rounded to 2 decimals.
            return Math.Round(vrfpago * pdtofin.ToPercent(), 2);
        }

        public static DateTime? CalcularFechaVen(int diasplazo, DateTime? fechainicio)
        {
            int[] meses = new[] { 30, 60, 90, 120, 150 };
            DateTime? fechaven = null;
            if (fechainicio.HasValue)
            {
                
                // Terms of 30 to 150 in steps of 30 count as whole months, so 60 adds 2 months;
                // any other term, e.g. 45, adds that many days.
                if(meses.Contains(diasplazo))
                {
                    fechaven = fechainicio.Value.AddMonths(Convert.ToInt32(diasplazo / 30.0));
                }
                else
                { 
                    fechaven = fechainicio.Value.AddDays(diasplazo);
                }
            }
            else
            {
                fechaven = null;
            }

            return fechaven;
        }

        public static int CalcularPlazo(DateTime fechaven,DateTime fechainicio)
        {
            // Only fechaven is truncated to its date; Days drops any fractional day, so a time
            // part in fechainicio can lower the result by one.
            TimeSpan total = fechaven.Date.Subtract(fechainicio);
            return total.Days;
        }
    }
}
