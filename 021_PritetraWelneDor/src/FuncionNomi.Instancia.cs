using Microsoft.VisualBasic;
using System;
namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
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

        /// <summary>
        /// Sets the shared year dates from the period's start year on every call, then delegates,
        /// so the named formula always evaluates against the year of the period being computed.
        /// </summary>
        public decimal GetValor(DatosFNomi info, DateTime? FechaLiqDesde = null, DateTime? FechaLiqHasta = null)
        {
            Año = info.periodonomiDTO.fechainicio.Year;

            Perini = new DateTime(Convert.ToInt32(Año.ToString()), Convert.ToInt32("01"), Convert.ToInt32("01"));
            Perfin = new DateTime(Convert.ToInt32(Año.ToString()), Convert.ToInt32("12"), Convert.ToInt32("31"));
            fechaprima = new DateTime(Convert.ToInt32(Año.ToString()), Convert.ToInt32("07"), Convert.ToInt32("01"));
            FechaConsol = new DateTime(Convert.ToInt32(Año.ToString()), Convert.ToInt32("12"), Convert.ToInt32("30"));
            // With MesesPromediar 3 and year 2024, the window starts 2024-09-30; AddMonths clamps
            // to month end.
            fechaprom = Perfin.AddMonths(-info.MesesPromediar);

            return GetValor(Nombre, info, FechaLiqDesde, FechaLiqHasta, null);
        }
    }
}
