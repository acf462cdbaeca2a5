/*
 * Describes one sales order item in a dispatch sheet. The id links the row back to its stored item
 * and is flagged not to be changed. The order, affiliate, program, purchase order and state
 * columns are read-only. The guide number, dispatch and delivery dates, direct dispatch invoice
 * and remittance numbers, carrier and receiver fields carry no read-only note, and they hold the
 * dispatch data that is entered.
 */
using ClosedXML.Attributes;
using System;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ItartPedidoVentaPlanillaDespachoExcel
    {
        [Description("Id")]
        [ExcelFileIntegrationComment("Identificador único del item del pedido. No modificar este campo")]
        public int id;

        [Description("Tipo de pedido")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string tipo;

        [Description("Número de pedido")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string numero;

        [Description("Afiliado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string afiliado;

        [Description("Orden")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int orden;

        [Description("Id.articulo")]
        [ExcelFileIntegrationNotNull]
        public string articuloID;

        [Description("Artículo")]
        public string nomarticulo;

        /// <summary>
        /// The guide number and articuloID are the only two columns flagged as required, so a
        /// dispatch row needs both.
        /// </summary>
        [Description("Número de guía")]
        [ExcelFileIntegrationNotNull]
        [ExcelFileIntegrationComment("Inserte aqui el número de guía con la que se despacha este producto")]
        public string numguia;

        [Description("Fecha despacho")]
        public DateTime? fechadespacho;

        [Description("Fecha entrega")]
        public DateTime? fechaentrega;

        /// <summary>
        /// As their captions state, these two numbers apply to direct dispatch items, those with
        /// despachodirecto set.
        /// </summary>
        [Description("Número factura despacho directo")]
        public string numeroexternoremisionfactura;

        [Description("Número remisión despacho directo")]
        public string numeroexternoremision;

        [Description("Despacho directo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public bool despachodirecto;

        [Description("Fecha factura")]
        public DateTime? fechafactura;

        [Description("Transportador")]
        public string nombretransportador;

        [Description("Documento persona recibe")]
        public string documentopersonarecibe;

        [Description("Nombre persona recibe")]
        public string nombrepersonarecibe;

        [Description("Programa")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string programa;

        [Description("Nro Orden Compra")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string nroordencompra;

        [Description("Fecha Orden Compra")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public DateTime? fechaordencompra;

        [Description("Nombre Estado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string nombreestado;

        /// <summary>
        /// ordenpadre is nullable, so an item with no parent order leaves it empty.
        /// </summary>
        [Description("Orden padre")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int? ordenpadre;
    }
}
