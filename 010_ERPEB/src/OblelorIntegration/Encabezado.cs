/*
 * Defines the header record of the same pipe-separated layout as a FileHelpers record, with public
 * fields mapped in declaration order to consecutive columns. Field order must therefore change
 * only together with the column layout. Most fields are strings copied as written. Amounts marked
 * with the Decimal converter use "." as the separator, dates use yyyy-MM-dd, and nullable types
 * turn an empty column into null. FacturaOblelor creates one instance by default and pairs it with
 * the item, tax, note, discount and payment records.
 */
using FileHelpers;
using System;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class Encabezado
    {
        /// <summary>
        /// FieldNullValue makes a blank Folio column read as an empty string, so Folio is non-null
        /// after reading.
        /// </summary>
        [FieldNullValue(typeof(string), "")]
        public string Folio;
        /// <summary>
        /// Fields from here to Tel_Sucursal are strings, including postal codes and phone numbers,
        /// so leading zeros and formatting are kept as written.
        /// </summary>
        public string Nombre_Emisor;
        public string NIT_Emisor;
        public string Dom_Emisor_Direccion;
        public string Dom_Emisor_noExterior;
        public string Dom_Emisor_noInterior;
        public string Dom_Emisor_colonia;
        public string Dom_Emisor_Cuidad;
        public string Dom_Emisor_Cod_Dpto;
        public string Dom_Emisor_Cod_Municipio;
        public string Dom_Emisor_Departamento;
        public string Dom_Emisor_pais;
        public string Dom_Emisor_codigoPostal;
        public string Tel_Emisor;
        public string Dom_Sucursal_calle;
        public string Dom_Sucursal_noExterior;
        public string Dom_Sucursal_noInterior;
        public string Dom_Sucursal_colonia;
        public string Dom_Sucursal_localidad;
        public string Dom_Sucursal_referencia;
        public string Dom_Sucursal_municipio;
        public string Dom_Sucursal_estado;
        public string Dom_Sucursal_pais;
        public string Dom_Sucursal_codigoPostal;
        public string Tel_Sucursal;
        public string Version;
        public string Serie_Comprobante;
        public string Numero_Aprobacion;
        public string FormaPago;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime Fecha;
        public string Hora;
        public string Dom_LugarExpide_Direccion;
        public string Dom_LugarExpide_noExterior;
        public string Dom_LugarExpide_noInterior;
        public string Dom_LugarExpide_colonia;
        public string Dom_LugarExpide_Ciudad;
        public string Dom_LugarExpide_Cod_Depto;
        public string Dom_LugarExpide_municipio;
        public string Dom_LugarExpide_Departamento;
        public string Dom_LugarExpide_pais;
        public string Dom_LugarExpide_codigoPostal;
        public string Nombre_Receptor;
        public string NIT_Receptor;
        public string Dom_Receptor_Direccion;
        public string Dom_Receptor_noExterior;
        public string Dom_Receptor_noInterior;
        public string Dom_Receptor_colonia;
        public string Dom_Rececptor_Cuidad;
        public string Dom_Receptor_Cod_Dpto;
        public string Dom_Receptor_Cod_Municipio;
        public string Dom_Receptor_Departamento;
        public string Dom_Receptor_pais;
        public string Dom_Receptor_codigoPostal;
        /// <summary>
        /// Monto_SubTotal and Monto_Base_Impuestos are non-nullable and default to 0, whereas
        /// Monto_Total is nullable and stays null until it is set or read from a non-empty column.
        /// </summary>
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Monto_SubTotal;
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Monto_Base_Impuestos;
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Monto_Total;
        public string TipoCFD;
        public string Notas;
        public string Notas02;
        public string Notas03;
        public string TradingPartner_Prov;
        public string Calif_TradingPartner_Prov;
        public string EAN_Proveedor;
        public string Numero_Factura;
        public string Numero_OrdenCompra;
        /// <summary>
        /// The nullable date fields in this record use the same yyyy-MM-dd converter as Fecha but
        /// accept a blank column as null.
        /// </summary>
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Fecha_OrdenCompra;
        public string Numero_Proveedor;
        public string EAN_Tienda;
        public string Numero_Tienda;
        public string Nombre_Tienda;
        public string Dom_Tienda_calle;
        public string Dom_Tienda_noExterior;
        public string Dom_Tienda_noInterior;
        public string Dom_Tienda_colonia;
        public string Dom_Tienda_localidad;
        public string Dom_Tienda_referencia;
        public string Dom_Tienda_municipio;
        public string Dom_Tienda_estado;
        public string Dom_Tienda_pais;
        public string Dom_Tienda_codigoPostal;
        public string NIT_Tienda;
        public string Cod_Moneda;
        public int? Dias_Pago;
        public int? Porc_Desc_ProntoPago;
        /// <summary>
        /// Monto_Desc_ProntoPago is a non-nullable decimal without a converter attribute, so it
        /// defaults to 0 and uses FileHelpers' default decimal parsing, while the percentage and
        /// count fields around it are int?.
        /// </summary>
        public decimal Monto_Desc_ProntoPago;
        public string Cod_Descuento;
        public int? Porc_Descuento;
        public int? Monto_Descuento;
        public int? Cantidad_LineasFactura;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Fecha_Vencimiento;
        public string Id_Sucursal;
        public string Numero_Receptor;
        public string Cod_Vendedor;
        public string Nombre_Vendedor;
        public string Via_Embarque;
        public string Condiciones_Pago;
        public string Numero_Pedido;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Fecha_Pedido;
        public string Letras_Monto_Total;
        /// <summary>
        /// Cantidad_unidades is a non-nullable decimal without a converter, whereas
        /// Cantidad_empaques is int?.
        /// </summary>
        public decimal Cantidad_unidades;
        public int? Cantidad_empaques;
        public string EAN_Receptor;
        public string EAN_LugarExpide;
        public string Tel_Receptor;
        public string NombreCom_Emisor;
        public string Numero_Emisor;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Monto_OtrosImp;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Monto_Base_ApIVA;
        public string Transportista;
        public string Numero_Solicitud;
        public string Desc_Moneda;
        /// <summary>
        /// Misc01 to Misc41 are positional string columns except Misc11, a non-nullable decimal.
        /// Regimen_Receptor and Regimen_Transportador occupy the two slots whose Misc numbers, 26
        /// and 27, are skipped.
        /// </summary>
        public string Misc01;
        public string Misc02;
        public string Misc03;
        public string Misc04;
        public string Misc05;
        public string Misc06;
        public string Misc07;
        public string Misc08;
        public string Misc09;
        public string Misc10;
        public decimal Misc11;
        public string Misc12;
        public string Misc13;
        public string Misc14;
        public string Misc15;
        public string Misc16;
        public string Misc17;
        public string Misc18;
        public string Misc19;
        public string Misc20;
        public string Misc21;
        public string Misc22;
        public string Misc23;
        public string Misc24;
        public string Misc25;
        public string Regimen_Receptor;
        public string Regimen_Transportador;
        public string Misc28;
        public string Misc29;
        public string Misc30;
        public string Misc31;
        public string Misc32;
        public string Misc33;
        public string Misc34;
        public string Misc35;
        public string Misc36;
        public string Misc37;
        public string Misc38;
        public string Misc39;
        public string Misc40;
        public string Misc41;
        public string Tipo_Receptor;
        public string Fax_Emisor;
        public string Email_Emisor;
        /// <summary>
        /// These four totals, like Monto_Total_Recargos, Monto_TotalGravado and Monto_TotalExento
        /// below, are strings, so their text passes through without decimal parsing;
        /// FechaResolucion is likewise a string, not a converted date.
        /// </summary>
        public string Monto_TotalSerGrav;
        public string Monto_TotalSerExen;
        public string Monto_TotalMerGrav;
        public string Monto_TotalMerExen;
        public string FechaResolucion;
        public string Razon_Referencia;
        /// <summary>
        /// Porc_IVA is a non-nullable decimal with the "." converter and defaults to 0;
        /// Monto_ImpConsumo beside it is int?.
        /// </summary>
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Porc_IVA;
        public int? Monto_ImpConsumo;
        public string Rango_Numeracion;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Delivery_Date;
        public string TipoDocRef;
        public string Regimen_Emisor;
        public string Num_contrarecibo;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Fecha_Num_contrarecibo;
        public string Contacto_Compras;
        public string Customs_gln;
        public string Alternate_identification_gln;
        public string Nombre_Aduana;
        public string Nombre_Aduana_Ciudad;
        public string Consecutivo;
        public int? Tasa_Divisa;
        public string TipoDocId_Emisor;
        public string TipoDocId_Receptor;
        public string TipoPersona_Emisor;
        public string TipoPersona_Receptor;
        public string Incoterms;
        public int? Numero_Terminal;
        public int? Porcentaje_no_aplicado;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaDocRef;
        public string Monto_Total_Recargos;
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Monto_TotalVentaNeta;
        public string CITec;
        public string Motivo_Descuento;
        public string Metodo_Pago;
        public string Efecto_Comprobante;
        public string Monto_TotalGravado;
        public string Monto_TotalExento;

        /// <summary>
        /// Estado is a public field like the others, so it is the record's last column. The
        /// initializer gives objects built in code the value 1, and a parsed record takes the value
        /// from that column instead.
        /// </summary>
        public int Estado = 1;
        

    }
}
