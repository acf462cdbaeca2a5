/*
 * Maps one row of the promocion table with its artspromo and condicionpromo collections and a
 * virtual grupopromo reference. Seven bool day flags and nullable hdesde and hhasta times sit
 * beside a required fhasta and an optional fdesde.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table promocion of the ERP database.</summary>
    public partial class promocion
    {
        public promocion()
        {
            // Both collections start empty, so a new promotion can take items and conditions
            // without null checks.
            artspromos = new HashSet<artspromo>();
            condicionpromos = new HashSet<condicionpromo>();
        }

        public int id { get; set; }
        public bool activa { get; set; }
        public bool acumulable { get; set; }
        public bool dom { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime? fdesde { get; set; }
        public DateTime fhasta { get; set; }
        public DateTime fupdate { get; set; }
        /// <summary>
        /// These are TimeSpan? values, so either bound can be left unset.
        /// </summary>
        public TimeSpan? hdesde { get; set; }
        public TimeSpan? hhasta { get; set; }
        public bool jue { get; set; }
        public bool lun { get; set; }
        public bool mar { get; set; }
        public bool mie { get; set; }
        public string nombre { get; set; }
        public bool sab { get; set; }
        public string tipobeneficio { get; set; }
        public bool vie { get; set; }
        public decimal VrVeneficioDefinitivo { get; set; }
        public int? grupopromoID { get; set; }
        public virtual ICollection<artspromo> artspromos { get; set; }
        public virtual ICollection<condicionpromo> condicionpromos { get; set; }
        public virtual grupopromo grupopromo { get; set; }
    }
}
