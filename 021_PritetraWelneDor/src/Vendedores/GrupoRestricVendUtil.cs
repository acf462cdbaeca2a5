/*
 * Declares GrupoRestricVendView, a plain property bag with no logic, and GrupoRestricVendUtil,
 * which only stores the ERPContext passed to its constructor in a private property.
 */
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Enum;

namespace Pritetra.WelneDor.Vendedores
{
    public class GrupoRestricVendView
    {
        public bool restringido { get; set; }
        public int? id { get; set; }
        public string vendedorID { get; set; }
        public string marcaID { get; set; }
        public string nommarca { get; set; }
        public string grupoID { get; set; }
        public string nomgrupo { get; set; }
        /// <summary>
        /// almacenado and modificado are plain flags; nothing here sets or reads them.
        /// </summary>
        public bool almacenado { get; set; }
        public bool modificado { get; set; }
        public string fpagoID { get; set; }
        public string nomfpago { get; set; }
        public string fpagocuentaID { get; set; }

        public string ReteID { get; set; }
        public decimal RetePorcent { get; set; }
        public string ReteCuenta { get; set; }
        public string ReteDescrip { get; set; }
        public int? ReteClase { get; set; }
        public string ReteNombreClase { get; set; }
        public string ReteIcaID { get; set; }
    }

    public class GrupoRestricVendUtil
    {
        /// <summary>
        /// DC is stored as given, with no null check.
        /// </summary>
        public GrupoRestricVendUtil(ERPContext DC)
        {
            this.DC = DC;
        }

        private ERPContext DC { get; set; }
    }
}
