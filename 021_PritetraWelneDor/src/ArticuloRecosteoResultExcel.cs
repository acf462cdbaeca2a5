/*
 * One result row of an article recost: the article id and a non-nullable start date, so every row
 * carries a date.
 */
using ClosedXML.Attributes;
using System;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ArticuloRecosteoResultExcel
    {
        [Description("ArticuloID")]
        [ExcelFileIntegrationComment("Identificador único del artículo")]
        public string articuloID;

        [Description("FechaDesdeRecosteo")]
        [ExcelFileIntegrationComment("Fecha desde la que se inicia el recosteo")]
        public DateTime fechadesdeRecosteo;
    }
}
