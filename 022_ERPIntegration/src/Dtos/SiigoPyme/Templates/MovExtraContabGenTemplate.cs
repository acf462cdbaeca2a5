/*
 * Describes one row of an accounting-movement spreadsheet template, with one property per column.
 * Each property carries a Description holding the column heading text. The first three properties
 * also carry ExcelFileIntegrationNotNull, and many carry MaxLength values. The class holds no
 * logic, so these limits take effect only where the code that reads the attributes applies them.
 */
using System.ComponentModel.DataAnnotations;
using System;
using System.ComponentModel;
using Fennetix.Common.DataIO.Excel.Attributes;

namespace ERP.Integration.Dtos.SiigoPyme.Templates
{
    /// <summary>
    /// Value-type properties default to 0 or '\0' when a row leaves them unset, while string
    /// properties default to null.
    /// </summary>
    public class MovExtraContabGenTemplate
    {
        /// <summary>
        /// A single Char, so exactly one character per row.
        /// </summary>
        [Description("TIPO DE COMPROBANTE (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        public Char TipoComprobante { get; set; }

        [Description("CÓDIGO COMPROBANTE  (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(3)]
        public int CodigoComprobante { get; set; }

        /// <summary>
        /// This is a long rather than an int because MaxLength(11) allows eleven digits, beyond the
        /// ten-digit int maximum of 2,147,483,647.
        /// </summary>
        [Description("NÚMERO DE DOCUMENTO (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(11)]
        public long Numerocomprobante { get; set; }

        /// <summary>
        /// The document date is split into three ints with no range checks in this class, so a day
        /// of 31 in a short month is not rejected here.
        /// </summary>
        [Description("AÑO DEL DOCUMENTO")]
        [MaxLength(4)]
        public int AnoDoc { get; set; }

        [Description("MES DEL DOCUMENTO")]
        [MaxLength(2)]
        public int MesDoc { get; set; }

        [Description("Dia del documento")]
        [MaxLength(2)]
        public int DiaDoc { get; set; }

        /// <summary>
        /// The agreed delivery date uses the same three-int split with no checks.
        /// </summary>
        [Description("AÑO PACTADO DE ENTREGA")]
        [MaxLength(4)]
        public int AnoPactadoEntrega { get; set; }

        [Description("MES PACTADO DE ENTREGA")]
        [MaxLength(2)]
        public int MesPactadoEntrega { get; set; }

        [Description("DÍA PACTADO DE ENTREGA")]
        [MaxLength(2)]
        public int DiaPactadoEntrega { get; set; }

        [Description("CÓDIGO DEL VENDEDOR")]
        [MaxLength(4)]
        public int VendedorID { get; set; }

        [Description("CÓDIGO DE LA CIUDAD")]
        [MaxLength(4)]
        public int CiudadID { get; set; }

        [Description("CÓDIGO DE LA ZONA")]
        [MaxLength(3)]
        public int ZonaID { get; set; }

        [Description("SECUENCIA")]
        [MaxLength(3)]
        public int Secuencia { get; set; }

        [Description("CENTRO DE COSTO")]
        [MaxLength(4)]
        public int CCostoID { get; set; }

        [Description("SUBCENTRO DE COSTO")]
        [MaxLength(3)]
        public int SubCCostoID { get; set; }

        /// <summary>
        /// NIT is a long for the same reason as Numerocomprobante: thirteen digits exceed the int
        /// range.
        /// </summary>
        [Description("NIT")]
        [MaxLength(13)]
        public long NIT { get; set; }

        [Description("SUCURSAL")]
        [MaxLength(3)]
        public int Sucursal { get; set; }

        /// <summary>
        /// Limited to 50 characters, while FPago below is limited to 20.
        /// </summary>
        [Description("DESCRIPCIÓN DE LA SECUENCIA")]
        [MaxLength(50)]
        public string Descripcion { get; set; }

        [Description("FORMA DE PAGO")]
        [MaxLength(20)]
        public string FPago { get; set; }

        /// <summary>
        /// The percentage and value columns for taxes, discounts and charges are decimals with no
        /// MaxLength, so this class puts no limit on their width.
        /// </summary>
        [Description("PORCENTAJE DEL IMPOCONSUMO")]
        public decimal PorcentImpoConsumo { get; set; }

        [Description("VALOR DEL IMPOCONSUMO")]
        public decimal ValorImpoConsumo { get; set; }

        [Description("PORCENTAJE DEL IMPODEPORTE")]
        public decimal PorcentImpoDeprote { get; set; }

        [Description("VALOR DEL IMPODEPORTE")]
        public decimal ValorImpoDeporte { get; set; }

        [Description("PORCENTAJE DESCUENTO 1")]
        public decimal PorcentDescuento1 { get; set; }

        [Description("VALOR DESCUENTO 1")]
        public decimal ValorDescuento1 { get; set; }

        [Description("PORCENTAJE DESCUENTO 2")]
        public decimal PorcentDescuento2 { get; set; }

        [Description("VALOR DESCUENTO 2")]
        public decimal ValorDescuento2 { get; set; }

        [Description("PORCENTAJE DESCUENTO 3")]
        public decimal PorcentDescuento3 { get; set; }

        [Description("VALOR DESCUENTO 3")]
        public decimal ValorDescuento3 { get; set; }

        [Description("PORCENTAJE CARGO 1")]
        public decimal PorcentCargo1 { get; set; }

        [Description("VALOR CARGO 1")]
        public decimal ValorCargo1 { get; set; }

        [Description("PORCENTAJE CARGO 2")]
        public decimal PorcentCargo2 { get; set; }

        [Description("VALOR CARGO 2")]
        public decimal ValorCargo2 { get; set; }

        [Description("PORCENTAJE CARGO 3")]
        public decimal PorcentCargo3 { get; set; }

        [Description("VALOR CARGO 3")]
        public decimal ValorCargo3 { get; set; }

        /// <summary>
        /// The product is given as three separate codes, line, group and article, each a bounded
        /// int rather than one combined string.
        /// </summary>
        [Description("LÍNEA PRODUCTO")]
        [MaxLength(3)]
        public int LineaID { get; set; }

        [Description("GRUPO PRODUCTO")]
        [MaxLength(4)]
        public int GrupoID { get; set; }

        [Description("CÓDIGO PRODUCTO")]
        [MaxLength(6)]
        public int ArticuloID { get; set; }

        [Description("CANTIDAD")]
        public decimal Cantidad { get; set; }

        [Description("VALOR DE LA SECUENCIA")]
        public decimal ValorSecuencia { get; set; }

        [Description("CÓDIGO DE LA BODEGA")]
        [MaxLength(4)]
        public int BodegaID { get; set; }

        [Description("CÓDIGO DE LA UBICACIÓN")]
        [MaxLength(3)]
        public int UbicacionID { get; set; }

        [Description("CANTIDAD DE FACTOR DE CONVERSIÓN")]
        public decimal CantidadFactorConversion { get; set; }

        /// <summary>
        /// The conversion factor is described by a quantity, a one-digit operator code and a value.
        /// This class does not define what each operator digit means.
        /// </summary>
        [Description("OPERADOR DE FACTOR DE CONVERSIÓN")]
        [MaxLength(1)]
        public int OperadorFactorConversion { get; set; }

        [Description("VALOR DEL FACTOR DE CONVERSIÓN")]
        public decimal ValorFactorConversio { get; set; }

        [Description("SEGUNDA CANTIDAD")]
        public decimal SegundaCantidad { get; set; }

        [Description("CANTIDAD ENTREGADA")]
        public decimal CantidadEntregada { get; set; }

        [Description("VALOR DE CANTIDAD ENTREGADA")]
        public decimal ValorCantidadEntregada { get; set; }

        /// <summary>
        /// The currency code is an int with no MaxLength, unlike the other code columns.
        /// </summary>
        [Description("CÓDIGO DE LA MONEDA")]
        public int CodigoModena { get; set; }

        [Description("VALOR DE LA SECUENCIA EN EXTRANJERA")]
        public decimal ValorSecuenciaExtranjera { get; set; }

        /// <summary>
        /// Both comment fields are strings without MaxLength, unlike Descripcion and FPago.
        /// </summary>
        [Description("DESCRIPCIÓN DE COMENTARIOS")]
        public string Comentario { get; set; }

        [Description("DESCRIPCIÓN LARGA")]
        public string ComentarioLargo { get; set; }
    }
}
