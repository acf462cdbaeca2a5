/*
 * Holds a named, described function and computes its value by setting year-based reference dates
 * from the period's start year, then passing its own name to the broader GetValor overload.
 */
using Microsoft.VisualBasic;
using System;
namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Private, so instances are created only from within this class.
        /// </summary>
        private FuncionNomi(string nom, string desc)
        {
            _nombre = nom;
            _descripcion = desc;    
        }

        public string Nombre
        {
            get { return _nombre; }
        }
        public string Descripcion
        {
            get { return _descripcion; }
        }

        public decimal GetValor(DatosFNomi info, DateTime? FechaLiqDesde = null, DateTime? FechaLiqHasta = null)
        {
            // These fields are set before the delegated call, so each call overwrites them for
            // that period's year.
            Año = info.periodonomiDTO.fechainicio.Year;

            Perini = new DateTime(Año.Value, 1, 1);
            Perfin = new DateTime(Año.Value, 12, 31);
            fechaprima = new DateTime(Año.Value, 7, 1);
            FechaConsol = new DateTime(Año.Value, 12, 30);
            // With MesesPromediar 3, Dec 31 minus three months lands on Sep 30, since AddMonths
            // clamps to the month's last day.
            fechaprom = Perfin.AddMonths(-info.MesesPromediar);

            return GetValor(Nombre, info, FechaLiqDesde, FechaLiqHasta, null);
        }
    }
}
