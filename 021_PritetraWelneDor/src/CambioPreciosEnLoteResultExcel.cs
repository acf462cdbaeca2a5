/*
 * Result row for a batch price change, whose only column is an integer id.
 */
using ClosedXML.Attributes;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class CambioPreciosEnLoteResultExcel
    {
        [Description("Id")]
        [ExcelFileIntegrationComment("Identificador único del item del pedido. No modificar este campo")]
        public int id;
    }
}
