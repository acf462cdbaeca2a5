/*
 * Describes one line of a sales invoice paid partly in points, as a spreadsheet row. The id ties
 * the row back to its stored item and is flagged not to be changed. The document, relation, order
 * and state fields are marked read-only. The article, points, tax, cost and date fields carry no
 * such note, and articuloID is flagged as required.
 */
using ClosedXML.Attributes;
using System;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ItartFacturaVentaRedePuntosExcel
    {
        [Description("Id")]
        [ExcelFileIntegrationComment("Identificador único del item del pedido. No modificar este campo")]
        public int id;

        [Description("Clase de documento")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string clasedoc;

        [Description("Tipo de factura")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string tipo;

        [Description("Número de factura")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string numero;

        /// <summary>
        /// Two related documents, each split into a descriptive column and a number column.
        /// </summary>
        [Description("Doc. relacionado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string docrelatiponumero;

        [Description("Num. Doc. relacionado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string docrelanumero;

        [Description("Doc. relacionado 2")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string docrela2tiponumero;

        [Description("Num. Doc. relacionado 2")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string docrela2numero;

        [Description("Afiliado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string afiliado;

        [Description("Orden")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int orden;

        /// <summary>
        /// itempellarel and ordenpadre are nullable ints, so a line with no such link leaves them
        /// empty, unlike orden, which is a plain int.
        /// </summary>
        [Description("Item Pellarel")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int? itempellarel;

        [Description("Id.articulo")]
        [ExcelFileIntegrationNotNull]
        public string articuloID;

        [Description("Artículo")]
        public string nomarticulo;

        /// <summary>
        /// The points block covers the payment split between points and money, the income from
        /// points, the share and identity of the third party holding the points liability, and the
        /// points redeemed. All of these amounts are non-nullable decimals.
        /// </summary>
        [Description("% Pago puntos")]
        public decimal porcpagopuntos;

        [Description("% Pago dinero")]
        public decimal porcpagodinero;

        [Description("Vr.Ingreso puntos")]
        public decimal vringresopuntos;

        [Description("Porce.Tercero")]
        public decimal porcedistribfact;

        [Description("Nit.Tercero")]
        public string nitterceropasivopuntos;

        [Description("Nombre Tercero pasivo puntos")]
        public string nombreterceropasivopuntos;

        [Description("PuntosRedimidos")]
        public decimal puntosredimidos;

        [Description("Vr.Costo Total")]
        public decimal vrcostototal;

        /// <summary>
        /// The tax block holds the taxable base, the VAT rate and amount, and the income split into
        /// taxed and untaxed parts.
        /// </summary>
        [Description("Factura base gravable")]
        public decimal facturabasegravable;

        [Description("P.Iva")]
        public decimal piva;

        [Description("Vr.Iva")]
        public decimal vriva;

        [Description("VrIngreso Gravado")]
        public decimal vringresogravado;

        [Description("VrIngreso No Gravado")]
        public decimal vringresonogravado;

        /// <summary>
        /// The three dates are nullable, so any of them may be left blank.
        /// </summary>
        [Description("Fecha factura")]
        public DateTime? fechafactura;

        [Description("Fecha despacho")]
        public DateTime? fechadespacho;

        [Description("Fecha entrega")]
        public DateTime? fechaentrega;

        [Description("Despacho directo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public bool despachodirecto;

        [Description("Programa")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string programa;

        [Description("Nombre Estado")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string nombreestado;

        [Description("Orden padre")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int? ordenpadre;

        [Description("Facturable")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public bool facturable;
    }
}
