/*
 * Plain row classes, one for each reporting procedure named in its summary, with one settable
 * property per column and no logic. Most amounts and the period fields are nullable, so they can
 * hold null. The few non-nullable ones hold the type's default instead and cannot represent a
 * missing value.
 */
namespace ERP.DAL.Core
{
    /// <summary>Row of the procedure GetResumenVentasWP.</summary>
    public class ResumenVentasWP_Result
    {
        /// <summary>
        /// año, like every period field in these rows, is int? and keeps the ñ character in its
        /// name.
        /// </summary>
        public int? año { get; set; }
        public string clasedoc { get; set; }
        /// <summary>
        /// fecha and logfecreo are the only non-nullable members of this row.
        /// </summary>
        public DateTime fecha { get; set; }
        public DateTime logfecreo { get; set; }
        public int? mes { get; set; }
        public string nombremes { get; set; }
        public string nomter { get; set; }
        public string numero { get; set; }
        public string observac { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public decimal? vrdevol { get; set; }
        public decimal? vrdto { get; set; }
        public decimal? vrretenciones { get; set; }
        public decimal? vrtotal { get; set; }
    }

    /// <summary>Row of the procedure GetResumenVentasWPIvas.</summary>
    public class ResumenVentasWPIvas_Result
    {
        public int? año { get; set; }
        public string clasedoc { get; set; }
        public int? mes { get; set; }
        public string nombremes { get; set; }
        public string nomclasedoc { get; set; }
        public string nomtar { get; set; }
        public string nomtipodoc { get; set; }
        public string numero { get; set; }
        public decimal? pdto { get; set; }
        /// <summary>
        /// piva, vrdto and vrtotal are non-nullable decimals here, while pdto and vriva may be
        /// null.
        /// </summary>
        public decimal piva { get; set; }
        public string tipo { get; set; }
        public decimal vrdto { get; set; }
        public decimal? vriva { get; set; }
        public decimal vrtotal { get; set; }
    }

    /// <summary>Row of the procedure GetResumenVentasWPDto.</summary>
    public class ResumenVentasWPDto_Result
    {
        public int? año { get; set; }
        public string articulo { get; set; }
        public string articuloID { get; set; }
        public decimal? cantidad { get; set; }
        public int? mes { get; set; }
        public string nombremes { get; set; }
        public string nomter { get; set; }
        public string nomtipodoc { get; set; }
        public string numero { get; set; }
        public decimal? pdto { get; set; }
        /// <summary>
        /// piva is the only non-nullable amount in this row, and every other amount is decimal?.
        /// </summary>
        public decimal piva { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public decimal? vrdto { get; set; }
        public decimal? vriva { get; set; }
        public decimal? vrtotal { get; set; }
    }

    /// <summary>Row of the procedure GetResumenVentasWPContab.</summary>
    public class ResumenVentasWPContab_Result
    {
        public int? año { get; set; }
        /// <summary>
        /// credito and debito are both nullable decimals, so a row may carry null rather than zero
        /// on either side.
        /// </summary>
        public decimal? credito { get; set; }
        public string cuentaID { get; set; }
        public decimal? debito { get; set; }
        public int? mes { get; set; }
        public string nombremes { get; set; }
        public string nomcuenta { get; set; }
        public string nomtipodoc { get; set; }
        public string numero { get; set; }
        public string tipo { get; set; }
    }

    /// <summary>Row of the procedure GetResumenVentasWPCaja.</summary>
    public class ResumenVentasWPCaja_Result
    {
        public int? año { get; set; }
        public decimal? anticipo { get; set; }
        public string docrela { get; set; }
        public decimal? dto { get; set; }
        public int? mes { get; set; }
        public string nombremes { get; set; }
        public string nomter { get; set; }
        public string nomtipodoc { get; set; }
        public string numero { get; set; }
        public decimal? rete { get; set; }
        public string tipo { get; set; }
    }

    /// <summary>Row of the procedure GetConteoCaja.</summary>
    public class ConteoCaja_Result
    {
        /// <summary>
        /// Every column of this row is text except orden, an int?, and valor holds its value as a
        /// string, not a number.
        /// </summary>
        public string item { get; set; }
        public int? orden { get; set; }
        public string valor { get; set; }
    }

    /// <summary>Row of the procedure GetRecaudoxEdades.</summary>
    public class RecaudoxEdades_Result
    {
        public string categoedad { get; set; }
        public string id { get; set; }
        public string nomciu { get; set; }
        public string nomter { get; set; }
        public string nomzona { get; set; }
        /// <summary>
        /// vrtotal is the only non-nullable member and the only amount in this row.
        /// </summary>
        public decimal vrtotal { get; set; }
    }
}
