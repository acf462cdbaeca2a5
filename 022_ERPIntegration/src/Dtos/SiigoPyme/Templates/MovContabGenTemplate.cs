/*
 * Holds one line of a general accounting movement as a flat set of settable auto-properties, with
 * no constructor, methods or shared state. Each property carries a Spanish label through
 * DescriptionAttribute, many carry a declared width through MaxLength, and many are tagged
 * ExcelFileIntegrationNotNull, so any behaviour comes from code that reads these attributes by
 * reflection. Codes use int or long, single-letter flags use char, and amounts use decimal. Dates
 * are split into separate year, month and day integers instead of DateTime.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Fennetix.Common.Core.Utils.Attributes;
using Fennetix.Common.Data.Core.Dynamics.Attributes;
using Fennetix.Common.Dynamics.Linq.Main.Attributes;
using Fennetix.Common.Synchronization.Core.ExtractAdapters.Attributes;
using Fennetix.Common.Synchronization.Core.LoadAdapters.Attributes;
using ERP.Entities.Bases;
using ERP.Entities.Security;
using ERP.Entities.Input;
using ERP.Entities.Integration;
using ERP.Entities.Master;
using ERP.Entities.Security.Core;
using ERP.Entities.Inventory;
using Fennetix.Common.DataIO.Excel.Attributes;
using System.ComponentModel.DataAnnotations.Schema;
using Fennetix.Common.Data.Core.Exceptions;
using ValidationException = Fennetix.Common.Core.Models.ValidationException;
using Fennetix.Common.Core.Utils;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;

namespace ERP.Integration.Dtos.SiigoPyme.Templates
{ 
    /// <summary>
    /// There is no base type, interface or validation logic, so an instance accepts any value in
    /// any property. Because int, long, char and decimal are non-nullable value types, a property
    /// never assigned still reads as 0, 0m or '\0' rather than null.
    /// </summary>
    public class MovContabGenTemplate
    {
        /// <summary>
        /// Being a char, this holds exactly one character. When left unset it reads as '\0', which
        /// is still a value even though the label calls the field mandatory.
        /// </summary>
        [Description("TIPO DE COMPROBANTE (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        public char TipoComprobante { get; set; }


        /// <summary>
        /// MaxLength(3) declares up to three digits, so the range is 0 to 999, well within int.
        /// </summary>
        [Description("CÓDIGO COMPROBANTE  (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(3)]
        public int CodigoComprobante { get; set; }


        /// <summary>
        /// This is long because eleven digits reach 99,999,999,999, far past int.MaxValue of
        /// 2,147,483,647.
        /// </summary>
        [Description("NÚMERO DE DOCUMENTO")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(11)]
        public long Numerocomprobante { get; set; }


        /// <summary>
        /// Ten digits allow values such as 9,999,999,999, which exceeds int.MaxValue, so long is
        /// needed here as well.
        /// </summary>
        [Description("CUENTA CONTABLE   (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(10)]
        public long CuentaContable { get; set; }


        /// <summary>
        /// A single-character flag. Nothing in this class restricts which characters are accepted.
        /// </summary>
        [Description("DÉBITO O CRÉDITO (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        public char DebitoCredito { get; set; }


        /// <summary>
        /// decimal keeps base-10 amounts exact, so a value like 0.10 does not drift the way it
        /// would in a double.
        /// </summary>
        [Description("VALOR DE LA SECUENCIA   (OBLIGATORIO)")]
        [ExcelFileIntegrationNotNull]
        public decimal VrSecuencia { get; set; }


        /// <summary>
        /// The document date is stored as three integers with widths 4, 2 and 2. Nothing here
        /// checks that they form a real calendar date, so a month of 13 or a day of 31 in a short
        /// month is stored as given.
        /// </summary>
        [Description("AÑO DEL DOCUMENTO")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(4)]
        public int AnoDoc { get; set; }


        [Description("MES DEL DOCUMENTO")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(2)]
        public int MesDoc { get; set; }


        /// <summary>
        /// Unlike AnoDoc and MesDoc, this part has no ExcelFileIntegrationNotNull.
        /// ExcludeFromCodeCoverage only affects coverage tools and has no effect at run time.
        /// </summary>
        [Description("DÍA DEL DOCUMENTO")]
        [ExcludeFromCodeCoverage]
        [MaxLength(2)]
        public int DiaDoc { get; set; }


        /// <summary>
        /// This seller code is a string while most other codes are ints. It can therefore be null,
        /// and its MaxLength counts characters instead of digits.
        /// </summary>
        [Description("CÓDIGO DEL VENDEDOR")]
        [MaxLength(4)]
        public string VendedorID { get; set; }


        [Description("CÓDIGO DE LA CIUDAD")]
        [MaxLength(4)]
        public int CiudaID { get; set; }

        [Description("CÓDIGO DE LA ZONA")]
        [MaxLength(3)]
        public int ZonaID { get; set; }


        /// <summary>
        /// The line number within the voucher, declared up to five digits (0 to 99,999).
        /// </summary>
        [Description("SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(5)]
        public int Secuencia { get; set; }

        [Description("CENTRO DE COSTO")]
        [MaxLength(4)]
        public int CCostoID { get; set; }


        [Description("SUBCENTRO DE COSTO")]
        [MaxLength(3)]
        public int SubCCostoID { get; set; }


        /// <summary>
        /// Kept as a string, which preserves leading zeros and non-digit characters that a numeric
        /// type would drop. It allows up to 13 characters.
        /// </summary>
        [Description("NIT")]
        [MaxLength(13)]
        public string NIT { get; set; }


        [Description("SUCURSAL")]
        [MaxLength(3)]
        public int SucursalID { get; set; }


        /// <summary>
        /// A free-text line description limited to 50 characters by its declared MaxLength.
        /// </summary>
        [Description("DESCRIPCIÓN DE LA SECUENCIA")]
        [MaxLength(50)]
        public string DescripcionSecuencia { get; set; }


        [Description("NÚMERO DE CHEQUE")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(11)]
        public int NumCheque { get; set; }


        /// <summary>
        /// This cancellation flag is a char marked ExcelFileIntegrationNotNull, so the same '\0'
        /// default applies as for the other char flags.
        /// </summary>
        [Description("COMPROBANTE ANULADO")]
        [ExcelFileIntegrationNotNull]
        public char Anulado { get; set; }


        [Description("CÓDIGO DEL MOTIVO DE DEVOLUCIÓN")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(4)]
        public int MotivoDevolucionID { get; set; }


        [Description("FORMA DE PAGO")]
        [ExcelFileIntegrationNotNull]
        [MaxLength(4)]
        public int FPagoID { get; set; }


        /// <summary>
        /// The charge and discount amounts that follow (two charges and three discounts) are all
        /// decimal and all marked ExcelFileIntegrationNotNull. Unset ones read as 0m.
        /// </summary>
        [Description("VALOR DEL CARGO 1 DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrCargo1Secuencia { get; set; }


        [Description("VALOR DEL CARGO 2 DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrCargo2Secuencia { get; set; }


        [Description("VALOR DEL DESCUENTO 1 DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrDescuento1Secuencia { get; set; }


        [Description("VALOR DEL DESCUENTO 2 DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrDescuento2Secuencia { get; set; }


        [Description("VALOR DEL DESCUENTO 3 DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrDescuento3Secuencia { get; set; }


        /// <summary>
        /// This string is limited to 5 characters, and the number it pairs with is stored
        /// separately in the next property.
        /// </summary>
        [Description("FACTURA ELECTRÓNICA A DEBITAR/ACREDITAR")]
        [MaxLength(5)]
        public string FacElectronicaDebitoCredito { get; set; }


        [Description("NÚMERO DE FACTURA ELECTRÓNICA A DEBITAR/ACREDITAR")]
        [MaxLength(11)]
        public int NumFacturaElectDebitarAcreditar { get; set; }


        /// <summary>
        /// No MaxLength is declared on this property or on the next one, so any string length
        /// passes as far as this class is concerned.
        /// </summary>
        [Description("PREFIJO DE ORDER REFERENCE")]
        public string PrefijoOrderReference { get; set; }


        [Description("CONSECUTIVO DE ORDER REFERENCE")]
        public string ConsecutivoOrderReference { get; set; }


        /// <summary>
        /// The delivery-order block (prefix, number, year, month, day) is repeated five times:
        /// unsuffixed here, then with suffixes 2 to 5. Only this first number carries
        /// MaxLength(40); the numbered copies declare no width on their strings.
        /// </summary>
        [Description("PREFIJO ORDEN DE ENTREGA")]
        public string PrefijoOrdenEntrega { get; set; }


        [Description("NÚMERO ORDEN DE ENTREGA")]
        [MaxLength(40)]
        public string NumeroOrdenEntrega { get; set; }


        [Description("AÑO FECHA DE ORDEN DE ENTREGA")]
        [MaxLength(4)]
        public int AnoFechaOrdenEntrega { get; set; }


        [Description("MES FECHA DE ORDEN DE ENTREGA")]
        [MaxLength(2)]
        public int MesFechaOrdenEntrega { get; set; }


        [Description("DÍA FECHA DE ORDEN DE ENTREGA")]
        [MaxLength(2)]
        public int DiaFechaOrdenEntrega { get; set; }


        /// <summary>
        /// A single-character flag with no ExcelFileIntegrationNotNull, unlike the document-level
        /// flags above.
        /// </summary>
        [Description("INGRESOS PARA TERCEROS")]
        public char IngresoTercero { get; set; }


        /// <summary>
        /// MaxLength(8) allows values up to 99,999,999, which fits in int.
        /// </summary>
        [Description("FECHA ACTUALIZACIÓN DEL DOCUMENTO")]
        [MaxLength(8)]
        public int FechaModificacionDoc { get; set; }


        /// <summary>
        /// No width is declared for this time value, unlike the date field paired with it.
        /// </summary>
        [Description("HORA DE ACTUALIZACIÓN DEL DOCUMENTO")]
        public int HoraModificacionDoc { get; set; }


        /// <summary>
        /// Second repetition of the delivery-order block; its date parts keep the same 4/2/2 widths
        /// as the first.
        /// </summary>
        [Description("PREFIJO ORDEN DE ENTREGA2")]
        public string PrefijoOrdenEntrega2 { get; set; }


        [Description("NÚMERO ORDEN DE ENTREGA2")]
        public string NumeroOrdenEntrega2 { get; set; }


        [Description("AÑO FECHA DE ORDEN DE ENTREGA2")]
        [MaxLength(4)]
        public int AnoFechaOrdenEntrega2 { get; set; }


        [Description("MES FECHA DE ORDEN DE ENTREGA2")]
        [MaxLength(2)]
        public int MesFechaOrdenEntrega2 { get; set; }


        [Description("DÍA FECHA DE ORDEN DE ENTREGA2")]
        [MaxLength(2)]
        public int DiaFechaOrdenEntrega2 { get; set; }


        /// <summary>
        /// Third repetition of the delivery-order block.
        /// </summary>
        [Description("PREFIJO ORDEN DE ENTREGA3")]
        public string PrefijoOrdenEntrega3 { get; set; }


        [Description("NÚMERO ORDEN DE ENTREGA3")]
        public string NumeroOrdenEntrega3 { get; set; }


        [Description("AÑO FECHA DE ORDEN DE ENTREGA3")]
        [MaxLength(4)]
        public int AnoFechaOrdenEntrega3 { get; set; }


        [Description("MES FECHA DE ORDEN DE ENTREGA3")]
        [MaxLength(2)]
        public int MesFechaOrdenEntrega3 { get; set; }


        [Description("DÍA FECHA DE ORDEN DE ENTREGA3")]
        [MaxLength(2)]
        public int DiaFechaOrdenEntrega3 { get; set; }


        /// <summary>
        /// Fourth repetition of the delivery-order block.
        /// </summary>
        [Description("PREFIJO ORDEN DE ENTREGA4")]
        public string PrefijoOrdenEntrega4 { get; set; }


        [Description("NÚMERO ORDEN DE ENTREGA4")]
        public string NumeroOrdenEntrega4 { get; set; }


        [Description("AÑO FECHA DE ORDEN DE ENTREGA4")]
        [MaxLength(4)]
        public int AnoFechaOrdenEntrega4 { get; set; }


        [Description("MES FECHA DE ORDEN DE ENTREGA4")]
        [MaxLength(2)]
        public int MesFechaOrdenEntrega4 { get; set; }


        [Description("DÍA FECHA DE ORDEN DE ENTREGA4")]
        [MaxLength(2)]
        public int DiaFechaOrdenEntrega4 { get; set; }


        /// <summary>
        /// Fifth and last repetition of the delivery-order block.
        /// </summary>
        [Description("PREFIJO ORDEN DE ENTREGA5")]
        public string PrefijoOrdenEntrega5 { get; set; }


        [Description("NÚMERO ORDEN DE ENTREGA5")]
        public string NumeroOrdenEntrega5 { get; set; }


        [Description("AÑO FECHA DE ORDEN DE ENTREGA5")]
        [MaxLength(4)]
        public int AnoFechaOrdenEntrega5 { get; set; }


        [Description("MES FECHA DE ORDEN DE ENTREGA5")]
        [MaxLength(2)]
        public int MesFechaOrdenEntrega5 { get; set; }


        [Description("DÍA FECHA DE ORDEN DE ENTREGA5")]
        [MaxLength(2)]
        public int DiaFechaOrdenEntrega5 { get; set; }


        /// <summary>
        /// These three decimals have no ExcelFileIntegrationNotNull and no width, and the class
        /// does not compute the value from the percentage.
        /// </summary>
        [Description("PORCENTAJE ALIMENTOS ULTRAPROCESADOS")]
        public decimal PorcentajeAlimentosUltraprocesados { get; set; }


        [Description("VALOR ALIMENTOS ULTRAPROCESADOS")]
        public decimal ValorAlimentoaUltraprocesados { get; set; }


        [Description("VALOR BEBIDAS AZUCARADAS")]
        public decimal ValorBebidasAzucaradas { get; set; }


        /// <summary>
        /// The IVA percentage and the IVA value are independent properties, and nothing here
        /// derives one from the other. For example, a base of 1000 at 19 only becomes 190 if the
        /// caller sets VrIVA to 190.
        /// </summary>
        [Description("PORCENTAJE DEL IVA DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal PorcentIVA { get; set; }


        [Description("VALOR DE IVA DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrIVA { get; set; }


        [Description("BASE DE RETENCIÓN")]
        [ExcelFileIntegrationNotNull]
        public decimal BaseRetencion { get; set; }


        /// <summary>
        /// Like BaseRetencion, this base is marked ExcelFileIntegrationNotNull, so an unset value
        /// reads as 0m.
        /// </summary>
        [Description("BASE PARA CUENTAS MARCADAS COMO RETEIVA")]
        [ExcelFileIntegrationNotNull]
        public decimal BaseParaCuentaMarcadasReteIVA { get; set; }


        /// <summary>
        /// A single-character taxed-or-exempt flag. Nothing here ties it to PorcentIVA.
        /// </summary>
        [Description("SECUENCIA GRAVADA O EXCENTA")]
        [ExcelFileIntegrationNotNull]
        public char SecuenciaGravadaExcenta { get; set; }


        /// <summary>
        /// PorcentAIU is marked ExcelFileIntegrationNotNull while BaseIVAAIU below is not.
        /// </summary>
        [Description("PORCENTAJE AIU")]
        [ExcelFileIntegrationNotNull]
        public decimal PorcentAIU { get; set; }


        [Description("BASE IVA AIU")]
        public decimal BaseIVAAIU { get; set; }


        [Description("VALOR TOTAL IMPOCONSUMO DE LA SECUENCIA")]
        [ExcelFileIntegrationNotNull]
        public decimal VrTotalImpoconsumoSecuencia { get; set; }


        /// <summary>
        /// Product line, group and code are separate ints with declared widths of 3, 4 and 6 digits
        /// respectively.
        /// </summary>
        [Description("LÍNEA PRODUCTO")]
        [MaxLength(3)]
        public int LineaArtID { get; set; }


        [Description("GRUPO PRODUCTO")]
        [MaxLength(4)]
        public int GrupoArtID { get; set; }


        [Description("CÓDIGO PRODUCTO")]
        [MaxLength(6)]
        public int ArticuloID { get; set; }


        /// <summary>
        /// Both quantities are decimal, so fractional amounts such as 2.5 are kept exactly.
        /// </summary>
        [Description("CANTIDAD")]
        public decimal Cantidad { get; set; }


        [Description("CANTIDAD DOS")]
        public decimal Cantidad2 { get; set; }


        /// <summary>
        /// Warehouse and location codes are declared up to 4 and 3 digits.
        /// </summary>
        [Description("CÓDIGO DE LA BODEGA")]
        [MaxLength(4)]
        public int BodegaID { get; set; }


        [Description("CÓDIGO DE LA UBICACIÓN")]
        [MaxLength(3)]
        public int UbicacionID { get; set; }


        [Description("CANTIDAD DE FACTOR DE CONVERSIÓN")]
        public decimal CantFactorConversion { get; set; }


        /// <summary>
        /// MaxLength(1) means a single digit, 0 to 9.
        /// </summary>
        [Description("OPERADOR DE FACTOR DE CONVERSIÓN")]
        [MaxLength(1)]
        public int OperadorFactorConversion { get; set; }


        /// <summary>
        /// This is an int, unlike the decimal CantFactorConversion, so it holds whole numbers only.
        /// </summary>
        [Description("VALOR DEL FACTOR DE CONVERSIÓN")]
        public int VrFactorConversion { get; set; }


        /// <summary>
        /// The fixed-asset fields begin here; the asset group and code are declared up to 4 and 5
        /// digits.
        /// </summary>
        [Description("GRUPO ACTIVOS")]
        [MaxLength(4)]
        public int GrupoActivos { get; set; }


        [Description("CÓDIGO ACTIVO")]
        [MaxLength(5)]
        public int CodigoActivos { get; set; }


        /// <summary>
        /// A single-character flag, read together with the count in the next property.
        /// </summary>
        [Description("ADICIÓN O MEJORA")]
        public char AdicionMejora { get; set; }


        /// <summary>
        /// Both depreciation counts are declared up to three digits, 0 to 999.
        /// </summary>
        [Description("VECES ADICIONALES A DEPRECIAR POR ADICIÓN O MEJORA")]
        [MaxLength(3)]
        public int VecesAdicionalesDepreciarPorAdicionMejora { get; set; }


        [Description("VECES A DEPRECIAR NIIF")]
        [MaxLength(3)]
        public int VecesDepreciarNIIF { get; set; }


        /// <summary>
        /// No width is declared here, while the matching prefix below is limited to 10 characters.
        /// </summary>
        [Description("NÚMERO DEL DOCUMENTO DEL PROVEEDOR")]
        public int NumeroDocProveedor { get; set; }


        [Description("PREFIJO DEL DOCUMENTO DEL PROVEEDOR")]
        [MaxLength(10)]
        public string PrefijoDocProveedor { get; set; }


        /// <summary>
        /// The supplier document date is split into parts the same way as the main document date,
        /// with the same 4/2/2 widths.
        /// </summary>
        [Description("AÑO DOCUMENTO DEL PROVEEDOR")]
        [MaxLength(4)]
        public int AnoDocProveedor { get; set; }


        [Description("MES DOCUMENTO DEL PROVEEDOR")]
        [MaxLength(2)]
        public int MesDocProveedor { get; set; }


        [Description("DÍA DOCUMENTO DEL PROVEEDOR")]
        [MaxLength(2)]
        public int DiaDocProveedor { get; set; }


        /// <summary>
        /// The order reference is split into type (char), voucher code, number and line, each with
        /// its own declared width.
        /// </summary>
        [Description("TIPO DOCUMENTO DE PEDIDO")]
        public char TipoDocPedido { get; set; }


        [Description("CÓDIGO COMPROBANTE DE PEDIDO")]
        [MaxLength(3)]
        public int CodigoComprobantePedido { get; set; }


        [Description("NÚMERO DE COMPROBANTE PEDIDO")]
        [MaxLength(11)]
        public int NumComprobantePedido { get; set; }


        [Description("SECUENCIA DE PEDIDO")]
        [MaxLength(3)]
        public int SecuenciaPedido { get; set; }


        /// <summary>
        /// The currency code is declared up to two digits.
        /// </summary>
        [Description("CÓDIGO DE LA MONEDA")]
        [MaxLength(2)]
        public int CodModena { get; set; }


        [Description("TASA DE CAMBIO")]
        public decimal TasaCambio { get; set; }


        /// <summary>
        /// This foreign-currency amount is stored as given. It is not calculated from VrSecuencia
        /// and TasaCambio; for example, 1000 at a rate of 4 is only 250 if the caller sets it.
        /// </summary>
        [Description("VALOR DE LA SECUENCIA EN EXTRANJERA")]
        public decimal VrSecuenciaExtrangera { get; set; }


        [Description("TIPO DE MONEDA ELABORACIÓN")]
        [MaxLength(2)]
        public int TipoMonedaElaboracion { get; set; }


        /// <summary>
        /// The cross-reference is split into a 5-character type-and-voucher string and an 11-digit
        /// number, which is long for the same reason as Numerocomprobante.
        /// </summary>
        [Description("TIPO Y COMPROBANTE CRUCE")]
        [MaxLength(5)]
        public string TipoYComprobanteCruce { get; set; }


        [Description("NÚMERO DE DOCUMENTO CRUCE")]
        [MaxLength(11)]
        public long NumeroDocCruce { get; set; }


        /// <summary>
        /// The due-date number and its year, month and day parts follow with widths 3, 4, 2 and 2.
        /// </summary>
        [Description("NÚMERO DE VENCIMIENTO")]
        [MaxLength(3)]
        public int NumeroVencimiento { get; set; }


        [Description("AÑO VENCIMIENTO DE DOCUMENTO CRUCE")]
        [MaxLength(4)]
        public int AnoVencimientoDocCruce { get; set; }


        [Description("MES VENCIMIENTO DE DOCUMENTO CRUCE")]
        [MaxLength(2)]
        public int MesVencimientoDocCruce { get; set; }


        [Description("DÍA VENCIMIENTO DE DOCUMENTO CRUCE")]
        [MaxLength(2)]
        public int DiaVencimientoDocCruce { get; set; }


        [Description("NÚMERO DE CAJA ASOCIADA AL COMPROBANTE")]
        [MaxLength(3)]
        public int NumeroCajaAsociadaComprobante { get; set; }


        /// <summary>
        /// The payroll fields start here. The concept code is declared up to three digits.
        /// </summary>
        [Description("CONCEPTO DE NÓMINA")]
        [MaxLength(3)]
        public int ConceptoNomina { get; set; }


        /// <summary>
        /// decimal allows fractional units, for example 7.5 hours.
        /// </summary>
        [Description("CANTIDAD (DÍAS /HORAS. ETC)")]
        public decimal CantidadDias_Horas { get; set; }


        /// <summary>
        /// Declared as a single digit, 0 to 9.
        /// </summary>
        [Description("TIPO DE PAGO")]
        [MaxLength(1)]
        public int TipoPago { get; set; }


        /// <summary>
        /// The short comment is limited to 228 characters, while ComentarioLargo below declares no
        /// limit.
        /// </summary>
        [Description("DESCRIPCIÓN DE COMENTARIOS")]
        [MaxLength(228)]
        public string Comentario { get; set; }


        [Description("DESCRIPCIÓN LARGA")]
        public string ComentarioLargo { get; set; }


        /// <summary>
        /// The export fields follow: an incoterm of up to 10 characters, then description and
        /// transport texts of up to 50 characters each.
        /// </summary>
        [Description("INCONTERM")]
        [MaxLength(10)]
        public string Inconterm { get; set; }


        [Description("DESCRIPCIÓN EXPORTACIÓN")]
        [MaxLength(50)]
        public string DescripcionExportacion { get; set; }


        [Description("MEDIO DE TRANSPORTE")]
        [MaxLength(50)]
        public string MedioTransporte { get; set; }


        /// <summary>
        /// Origin and destination places are numeric codes, each declared with its own digit width.
        /// </summary>
        [Description("PAÍS DE ORIGEN")]
        [MaxLength(3)]
        public int PaisOrigenID { get; set; }


        [Description("CIUDAD DE ORIGEN")]
        [MaxLength(4)]
        public int CiudadOrigenID { get; set; }


        [Description("PAIS DESTINO")]
        [MaxLength(4)]
        public int PaisDestinoID { get; set; }


        [Description("CIUDAD DESTINO")]
        [MaxLength(4)]
        public int CiudadDestino { get; set; }


        /// <summary>
        /// Both weights are decimal, and their units are kept as separate strings of up to 10
        /// characters.
        /// </summary>
        [Description("PESO NETO")]
        public decimal PesoNeto { get; set; }


        [Description("PESO BRUTO")]
        public decimal PesoBruto { get; set; }


        [Description("UNIDAD DE MEDIDA NETO")]
        [MaxLength(10)]
        public string UnidadMedidaNeto { get; set; }


        [Description("UNIDAD DE MEDIDA BRUTO")]
        [MaxLength(10)]
        public string UnidadMedidaBruto { get; set; }


        /// <summary>
        /// The block-billing concept code is declared up to four digits.
        /// </summary>
        [Description("CONCEPTO FACTURACION EN BLOQUE")]
        [MaxLength(4)]
        public int ConceptoFacturacionBloque { get; set; }


        /// <summary>
        /// The label lists L or O as the values, but the char accepts any character, and '\0' when
        /// unset.
        /// </summary>
        [Description("DATOS ESTABLEC. (L=LOCAL O=OFICINA)")]
        public char DatoEstablecimiento { get; set; }


        /// <summary>
        /// Declared up to ten digits, this is the last property of the row.
        /// </summary>
        [Description("NÚMERO ESTABLECIMIENTO")]
        [MaxLength(10)]
        public int NumeroEstablecimiento { get; set; }
    }

}
