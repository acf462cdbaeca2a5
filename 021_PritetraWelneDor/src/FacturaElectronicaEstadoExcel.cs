/*
 * Describes one row of an electronic invoice status listing: the document type and number, third
 * party, total, document state, CUFE and dates. Every field carries the read-only note, so the
 * sheet is for viewing rather than editing.
 */
using ClosedXML.Attributes;
using System;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class FacturaElectronicaEstadoExcel
    {
        [Description("Id")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public int id;

        [Description("Status Message")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string statusmessage;

        /// <summary>
        /// Only the two dates are nullable. The id and the total are value types, so they always
        /// hold a value, zero by default.
        /// </summary>
        [Description("Fecha")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public DateTime? fecha;

        [Description("Tipo")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string tipo;

        [Description("Número")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string numero;

        [Description("Tercero Id")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string terceroid;

        [Description("Tercero Nombre")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string terceronombre;

        [Description("Valor Total ")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public decimal valortotal;

        [Description("Estado Documento")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string estadodocumento;

        [Description("Cufe")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public string cufe;

        [Description("Fecha De Creación")]
        [ExcelFileIntegrationComment("Sólo lectura")]
        public DateTime? fechadecreacion;
    }
}
