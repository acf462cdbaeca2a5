/*
 * Describes one spreadsheet row for bulk article data. Each public field is a column whose caption
 * is held in its Description attribute, and ExcelFileIntegrationComment attaches note text to some
 * columns. The fields form three groups: the article itself, an optional supplier cost block
 * prefixed provart, and an optional sale price block prefixed precio.
 */
using ClosedXML.Attributes;
using System;
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ArticuloExcel
    {
        [Description("Codigo")]
        [ExcelFileIntegrationComment("Identificador único del artículo")]
        public string codigo;
        [Description("Nombre")]
        [ExcelFileIntegrationComment("Nombre del artículo")]
        public string detalle;
        [Description("Presentacion")]
        public string presentacion;
        [Description("Ref.Proveedor principal")]
        public string refProveedor;
        [Description("Modelo contabilización")]
        public string grupoCtasID;
        [Description("Linea")]
        public string lineaID;
        [Description("Marca")]
        public string marcaID;
        [Description("Grupo")]
        public string grupoID;
        [Description("Tarifa Iva")]
        public string tarivaID;
        [Description("Último costo de compra")]
        public decimal ultimoCosto;
        [Description("Peso(Kg)")]
        public decimal peso;
        [Description("Profundidad-largo(cm)")]
        public decimal profundidad;
        [Description("Alto(cm)")]
        public decimal alto;
        [Description("Ancho(cm)")]
        public decimal ancho;
        [Description("Documento Valores(Falso/Verdadero)")]
        public bool esBonoValor;
        [Description("Alto costo(Falso/Verdadero)")]
        public bool altoCosto;


        /// <summary>
        /// From here to provartCiudadID the fields describe one supplier cost entry. The bool?,
        /// decimal? and DateTime? types let this block be null on rows with no supplier data.
        /// </summary>
        [Description("Proveedor")]
        public string provartProveedorID;
        [Description("Proveedor despacha directo(Falso/Verdadero)")]
        public bool? provartDespachoDirecto;
        [Description("Costo unitario")]
        public decimal? provartCostoUnitario;
        [Description("Fecha inicio vigencia")]
        [ExcelFileIntegrationComment("Fecha inicio vigencia del costo. Fecha ilimitada inicio: 1/1/1900")]
        public DateTime? provartFechaInicioVigencia;
        [Description("Fecha final vigencia")]
        [ExcelFileIntegrationComment("Fecha final vigencia del costo. Fecha ilimitada final: 31/12/2999")]
        public DateTime? provartFechaFinalVigencia;
        [Description("Ref.Proveedor")]
        public string provartRefProveedor;
        [Description("Ciudad")]
        [ExcelFileIntegrationComment("Para todo el pais(dejar en blanco), para una ciudad en particular, asignar el codigo de ciudad.")]
        public string provartCiudadID;


        /// <summary>
        /// The last two fields form the sale price block, also nullable so that a row can carry no
        /// price.
        /// </summary>
        [Description("ListaPrecio")]
        [ExcelFileIntegrationComment("Lista de precios para los precios de venta")]
        public string precioListprecioID;
        [Description("Precio venta antes de iva")]
        public decimal? precioValor;
    }
}
