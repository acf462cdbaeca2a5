using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table promocion of the ERP database.</summary>
    public partial class promocion
    {
        public promocion()
        {
            artspromos = new HashSet<artspromo>();
            condicionpromos = new HashSet<condicionpromo>();
        }

        public int id { get; set; }
        public bool activa { get; set; }
        public bool acumulable { get; set; }
        public string articulo { get; set; }
        public string articulobase { get; set; }
        public string bodega { get; set; }
        public string ciudad { get; set; }
        public string cliente { get; set; }
        public bool dom { get; set; }
        public string dpto { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime? fdesde { get; set; }
        public string fhasta { get; set; }
        public string fpago { get; set; }
        public DateTime fupdate { get; set; }
        public string grupo { get; set; }
        public string grupoter { get; set; }
        public string hdesde { get; set; }
        public string hhasta { get; set; }
        public bool jue { get; set; }
        public string linea { get; set; }
        public string listprecio { get; set; }
        public string lun { get; set; }
        public bool mar { get; set; }
        public string marca { get; set; }
        public bool mie { get; set; }
        public string nombre { get; set; }
        public bool sab { get; set; }
        public string tercero { get; set; }
        public string tipobeneficio { get; set; }
        public string tipodoc { get; set; }
        public string tipodocgrupo { get; set; }
        public string vendedor { get; set; }
        public bool vie { get; set; }
        public decimal VrVeneficioDefinitivo { get; set; }
        public virtual ICollection<artspromo> artspromos { get; set; }
        public virtual ICollection<condicionpromo> condicionpromos { get; set; }
        public virtual grupopromo grupopromo { get; set; }
    }
}
