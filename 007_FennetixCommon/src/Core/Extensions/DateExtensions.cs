/*
 * Date helpers: fixed format strings with ToString wrappers, a year-month period string, and
 * calculations that move a date by months or snap it to the first or last day of its month or
 * year. Results built with new DateTime are at midnight and drop the time of day, while the
 * AddMonths-based ones keep it. The interval methods combine FechaUltimoDia with AddMonths to find
 * the first day of an N-month span ending in the given month, and one variant clamps that day to
 * January 1 of the same year.
 */
using System;

namespace Fennetix.Common.Core.Extensions
{
    public static class DateExtensions
    {
        public const string DateFormatSortable = "s";
        public const string DateFormatShort = "yyyy-MM-dd";
        public const string DateFormatShort2 = "yyyy/MM/dd";
        public const string DateFormatShort3 = "MMM dd yyyy";
        public const string DateTimeFormatDH = "ddd dd/MM, hh:mm"; // acortada con dias de la semana

        public static String ToStringFS(this DateTime d)
        {
            return d.ToString(DateFormatSortable);
        }

        public static String ToStringFC(this DateTime d)
        {
            return d.ToString(DateFormatShort);
        }

        public static String ToStringFC2(this DateTime d)
        {
            return d.ToString(DateFormatShort2);
        }

        /// <summary>
        /// Unlike its neighbours, this takes the date as a plain parameter, so it is called as
        /// DateExtensions.ToStringFC3(d); MMM prints the current culture's abbreviated month name.
        /// </summary>
        public static String ToStringFC3(DateTime d)
        {
            return d.ToString(DateFormatShort3);
        }

        /// <summary>
        /// Retorna un valor de fecha en formato AñoMes (cuya representación en string siempre tendrá 6 caracteres)
        /// </summary>
        public static String Periodo(this DateTime D)
        {
            // The month is left-padded to two digits, so month 3 gives the year followed by "03";
            // the year is written as is.
            return D.Year.ToString() + D.Month.ToString().PadLeft(2, '0');
        }

        public static DateTime AnteriorPeriodo(this DateTime Fecha)
        {
            // AddMonths clamps to the target month's last day, so the 31st stepped back into a
            // 30-day month becomes the 30th; the time of day is kept.
            return Fecha.AddMonths(-1);
        }

        public static DateTime SiguientePeriodo(this DateTime Fecha)
        {
            return Fecha.AddMonths(1);
        }

        public static DateTime FechaConPrimerDia(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, Fecha.Month, 1);
        }

        public static DateTime FechaConMesEneroPrimerDia(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, 1, 1);
        }

        public static DateTime FechaConMesJunioUltimoDia(this DateTime Fecha)
        {
            // DaysInMonth for June is 30 in every year, so this is the 30th at midnight.
            return new DateTime(Fecha.Year, 6, DateTime.DaysInMonth(Fecha.Year, 6));
        }

        public static DateTime FechaConMesJulioPrimerDia(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, 7, 1);
        }

        public static DateTime FechaConMesDiciembre(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, 12, 31);
        }

        public static DateTime FechaConDiaHoy(this DateTime Fecha)
        {
            // The day comes from the current clock; when that day does not exist in Fecha's month
            // (e.g. the 31st for a June date), the month's last day is taken.
            return new DateTime(Fecha.Year, Fecha.Month, Math.Min(DateTime.Now.Day, DateTime.DaysInMonth(Fecha.Year, Fecha.Month)));
        }

        /// <summary>
        /// Retorna la fecha obtenida por la fecha actual, pasando al último día del mes
        /// </summary>
        public static DateTime FechaUltimoDia(this DateTime Fecha)
        {
            // Keeps Fecha's year and month rather than today's; a February date in a leap year
            // gives the 29th.
            return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
        }

        public static DateTime FechaPrimerDiaDelAño(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, 1, 1);
        }

        public static DateTime FechaUltimoDiaDelAño(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year, 12, 31);
        }

        public static DateTime FechaPrimerDiaDelAñoAnterior(this DateTime Fecha)
        {
            // Throws ArgumentOutOfRangeException for year 1, because year 0 is not a valid
            // DateTime.
            return new DateTime(Fecha.Year - 1, 1, 1);
        }

        public static DateTime FechaMesesAtras(this DateTime Fecha, int meses)
        {
            return Fecha.AddMonths(-meses);            
        }

        public static DateTime FechaMesesAdelante(this DateTime Fecha, int meses)
        {
            return Fecha.AddMonths(meses);
        }

        public static DateTime FechaMesesAtrasSinCambioDeAño(this DateTime Fecha, int meses)
        {
            int añoInicial = Fecha.Year;
            var nuevaFecha = Fecha.AddMonths(-meses);
            var añoFinal = nuevaFecha.Year;
            // Any change of year, including a forward one when meses is negative, replaces the
            // result with January 1 of the original year; e.g. month 3 minus 5 months lands in
            // month 10 of the previous year and becomes January 1.
            if (añoInicial != añoFinal)
            {
                nuevaFecha = new DateTime(Fecha.Year, 1, 1);
            }

            return nuevaFecha;
        }

        public static DateTime FechaUltimoDiaDelAñoAnterior(this DateTime Fecha)
        {
            return new DateTime(Fecha.Year - 1, 12, 31);
        }

        /// <summary>
        /// Retorna el primer dia del intervalo
        /// </summary>
        public static DateTime FechaConPrimerDiaDeIntervalo(this DateTime fecha, int mesesHaciaAtras)
        {
            // Both ends are snapped to month ends, so neither fecha's day nor AddMonths clamping
            // affects the result: month 5 with 3 months back goes to the last day of month 5, then
            // to the last day of month 2, and one more day gives the 1st of month 3.
            var fechaFinal = FechaUltimoDia(fecha);
            return FechaUltimoDia(fechaFinal.AddMonths(-mesesHaciaAtras)).AddDays(1);
        }

        /// <summary>
        /// Retorna el ultimo dia del mes anterior
        /// </summary>
        public static DateTime FechaAnteriorConUltimoDia(this DateTime fecha)
        {
            return FechaUltimoDia(fecha.AddMonths(-1));
        }
        /// <summary>
        /// Retorna el primer dia del intervalo
        /// </summary>
        public static DateTime FechaConPrimerDiaDeIntervaloSinCambioAño(this DateTime fecha, int mesesHaciaAtras)
        {
            var fechaFinal = FechaUltimoDia(fecha);
            var fechaInicial = FechaUltimoDia(fechaFinal.AddMonths(-mesesHaciaAtras)).AddDays(1);

            // E.g. month 2 with 3 months back would start in month 12 of the previous year, so
            // January 1 of fecha's year is returned instead.
            if (fechaInicial.Year != fecha.Year)
            {
                fechaInicial = FechaPrimerDiaDelAño(fecha);
            }

            return fechaInicial;
        }


    }
}
