/*
 * Describes one sales order item awaiting pre-invoicing, as a spreadsheet row for reporting. Every
 * field carries the read-only note and no value-type field is nullable. Each row shows the order
 * and external numbers, document id, article, state, values, payment split, quantity and price
 * list.
 */
using ClosedXML.Attributes;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ItartPedidoPrefacturaExcel
    {
        [Description("Pedido")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string pedido;

        [Description("Número Externo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string numeroexterno;

        [Description("Documento Id")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int documentId;

        [Description("Orden")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int orden;

        [Description("Id Artículo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string idarticulo;

        [Description("Artículo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string articulo;

        /// <summary>
        /// estado is a numeric state code and diasestado a day count, both plain ints, where the
        /// dispatch and invoice rows show a state name instead.
        /// </summary>
        [Description("Estado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int estado;

        [Description("Valor Venta Total")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal vrventatotal;

        [Description("Valor Costo Total")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal vrcostototal;

        [Description("Valor Unitario")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal vrunitario;

        [Description("Días Estado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int diasestado;

        /// <summary>
        /// The payment split between points and money, followed by the money sale amount and the
        /// points income amount.
        /// </summary>
        [Description("% Pago En Puntos")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal porpagoenpuntos;

        [Description("% Pago En Dinero")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal porpagoendinero;

        [Description("Venta En Dinero")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal ventaendinero;

        [Description("Valor Ingreso Puntos")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal vringresopuntos;

        [Description("Cantidad")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal cantidad;

        /// <summary>
        /// The price list appears twice, once as its id and once as its name.
        /// </summary>
        [Description("Id Lista Precio")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string idlistprecio;

        [Description("Lista De Precio")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string listadeprecio;
    }
}
