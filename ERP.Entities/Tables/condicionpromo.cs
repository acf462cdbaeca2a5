/*
 * Holds one condicionpromo row listing the conditions a promocion can check: articulo or
 * articulobase, place, cliente, fpago, grupoter, listprecio, tipodoc or tipodocgrupo, vendedor,
 * amounts and flags. Each optional key is a nullable reference or a string beside a virtual
 * navigation. promocionID is a plain int with no navigation.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table condicionpromo of the ERP database.</summary>
    public partial class condicionpromo
    {
        public int id { get; set; }
        public int antiguedadcli { get; set; }
        public string articuloID { get; set; }
        public string ciudadID { get; set; }
        public string clienteID { get; set; }
        public bool cumpleanoscli { get; set; }
        public string dptoID { get; set; }
        public bool dtocomovalor { get; set; }
        public bool empleados { get; set; }
        /// <summary>
        /// exigirtodos is a bool that defaults to false.
        /// </summary>
        public bool exigirtodos { get; set; }
        public DateTime fcreo { get; set; }
        public string fpagoID { get; set; }
        public DateTime fupdate { get; set; }
        public string grupoterID { get; set; }
        public bool inactivo { get; set; }
        /// <summary>
        /// montocant, montovalor and vrveneficio are decimals that read 0 when unset.
        /// </summary>
        public decimal montocant { get; set; }
        public decimal montovalor { get; set; }
        public bool soloartspromo { get; set; }
        public bool tarjetahabientes { get; set; }
        public string tipodocgrupoID { get; set; }
        public string tipodocID { get; set; }
        public string vendedorID { get; set; }
        public decimal vrveneficio { get; set; }
        public string listprecioID { get; set; }
        /// <summary>
        /// Nullable long, matching the long used for articulobasevarianteID in
        /// artvariantecombinacion.
        /// </summary>
        public long? articulobaseID { get; set; }
        public virtual articulo articulo { get; set; }
        public virtual articulobase articulobase { get; set; }
        public virtual ciudad ciudad { get; set; }
        public virtual cliente cliente { get; set; }
        public virtual dpto dpto { get; set; }
        public virtual fpago fpago { get; set; }
        public virtual grupoter grupoter { get; set; }
        public virtual listprecio listprecio { get; set; }
        public virtual tipodoc tipodoc { get; set; }
        public virtual tipodocgrupo tipodocgrupo { get; set; }
        /// <summary>
        /// Named vendedor but typed tercero, and paired by name with vendedorID.
        /// </summary>
        public virtual tercero vendedor { get; set; }
        /// <summary>
        /// Non-nullable, so a condition always carries a promocion id, which reads 0 if never set.
        /// </summary>
        public int promocionID { get; set; }
    }
}
