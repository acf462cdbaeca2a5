/*
 * Plain data holders for sales summary results, with no logic: each class is a flat set of
 * auto-properties filled and read by other code. Most carry a numeric año and mes next to a text
 * nombremes, plus document tipo and numero. ExtractoBodegaView holds per-article stock quantities
 * and weights instead, and ResumenVentasWPConteoView holds ordered item and valor text pairs.
 * Amounts are always decimal, and fecha is the only DateTime, so any parsing or formatting of the
 * other fields happens in the code that fills them.
 */
using System;
using ERP.Entities;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results;
using ERP.Entities.QueryResults;

namespace Pritetra.WelneDor.FuerzaVentas
{
    /// <summary>
    /// Only this view has a DateTime fecha next to año and mes; nothing here keeps them consistent,
    /// so the code filling it must set all three.
    /// </summary>
    public class ResumenVentasWPView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public decimal vrtotal { get; set; }

        public decimal vrdevol { get; set; }

        public decimal vrdto { get; set; }

        public string nombremes { get; set; }

        public string nomter { get; set; }

        public string terceroID { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string obervac { get; set; }

        public DateTime fecha { get; set; }

        public string clasedoc { get; set; }

        /// <summary>
        /// logfecreo is a string, unlike fecha, so no date conversion is done on it here.
        /// </summary>
        public string logfecreo { get; set; }

        public decimal vrretenciones { get; set; }
    }

    /// <summary>
    /// Splits a document's value across separate decimal columns, vrcaja through vrdto, with
    /// docrela kept as text.
    /// </summary>
    public class ResumenVentasWPCajaView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public string nombremes { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string nomtipodoc { get; set; }

        public string nomter { get; set; }

        public decimal vrcaja { get; set; }

        public decimal vrbanco { get; set; }

        public decimal vrcxc { get; set; }

        public decimal vranticipo { get; set; }

        public decimal vrrete { get; set; }

        public decimal vrdto { get; set; }

        public string docrela { get; set; }
    }

    /// <summary>
    /// Holds no period fields; saldoant, saldoact and their peso counterparts are set
    /// independently, so nothing checks that they agree with the cant values.
    /// </summary>
    public class ExtractoBodegaView
    {
        public string articuloID { get; set; }

        public string nomart { get; set; }

        public decimal saldoant { get; set; }

        public decimal saldoact { get; set; }

        public decimal cantventa { get; set; }

        public decimal cantentra { get; set; }

        public decimal cantsale { get; set; }

        public decimal cantboni { get; set; }

        public string nombode { get; set; }

        public decimal pesosaldoant { get; set; }

        public decimal pesosaldoact { get; set; }
    }

    /// <summary>
    /// valor is text, so numbers must be formatted before they are stored, and orden is the only
    /// field that sorts numerically.
    /// </summary>
    public class ResumenVentasWPConteoView
    {
        public int orden { get; set; }

        public string item { get; set; }

        public string valor { get; set; }
    }

    /// <summary>
    /// Keeps debito and credito as separate decimals rather than one signed amount, so a net figure
    /// needs both.
    /// </summary>
    public class ResumenVentasWPContabView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public decimal debito { get; set; }

        public decimal credito { get; set; }

        public string nombremes { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string nomtipodoc { get; set; }

        public string cuentaID { get; set; }

        public string nomcuenta { get; set; }
    }

    /// <summary>
    /// Has exactly the fields of ResumenVentasWPBoniView, in the same order, so a row of one can be
    /// copied field by field into the other.
    /// </summary>
    public class ResumenVentasWPDtoView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public string nombremes { get; set; }

        public string nomter { get; set; }

        public string terceroID { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string articuloID { get; set; }

        public string nomart { get; set; }

        public decimal cantidad { get; set; }

        public decimal piva { get; set; }

        public decimal vriva { get; set; }

        public decimal pdto { get; set; }

        public decimal vrdto { get; set; }

        public decimal vrtotal { get; set; }

        public string nomtipodoc { get; set; }
    }

    /// <summary>
    /// Names the tercero column terceroID1 rather than terceroID as the other views do, so mapping
    /// code must use that name.
    /// </summary>
    public class ResumenVentasWPIvasView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public decimal vriva { get; set; }

        public decimal vrtotal { get; set; }

        public decimal pdto { get; set; }

        public decimal vrdto { get; set; }

        public string nomart { get; set; }

        public string nomter { get; set; }

        public string terceroID1 { get; set; }

        public string articuloID { get; set; }

        public decimal piva { get; set; }

        public decimal cantidad { get; set; }

        public string nombremes { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string clasedoc { get; set; }

        public string nomtipodoc { get; set; }

        public string nomclasedoc { get; set; }

        public string nomtar { get; set; }
    }

    public class ResumenVentasWPBoniView
    {
        public Int32 año { get; set; }

        public Int32 mes { get; set; }

        public string nombremes { get; set; }

        public string nomter { get; set; }

        public string terceroID { get; set; }

        public string tipo { get; set; }

        public string numero { get; set; }

        public string articuloID { get; set; }

        public string nomart { get; set; }

        public decimal cantidad { get; set; }

        public decimal piva { get; set; }

        public decimal vriva { get; set; }

        public decimal pdto { get; set; }

        public decimal vrdto { get; set; }

        public decimal vrtotal { get; set; }

        public string nomtipodoc { get; set; }
    }
}
