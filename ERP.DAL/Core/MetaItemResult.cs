using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>
    /// One item of a sales goal (metaitem) with the names of its seller, brand and group and its target
    /// and achieved values, as the goal sheet shows it. MetaItem is the stored row; it is null for an
    /// item not saved yet. The sheet carries no Id: an imported row is a new item (GoalManager.SaveGoals).
    /// </summary>
    public class MetaItemResult
    {
        [Fennetix.Common.DataIO.Excel.Attributes.ExcelFileIntegrationIgnore]
        public int Id { get; set; }
        public int? MetaID { get; set; }
        public string VendedorID { get; set; }
        public string VendedorNombre { get; set; }
        public string ArticuloID { get; set; }
        public string GrupoID { get; set; }
        public string GrupoNombre { get; set; }
        public string MarcaID { get; set; }
        public string MarcaNombre { get; set; }
        public DateTime? Fdesde { get; set; }
        public DateTime? Fhasta { get; set; }
        public decimal ValorMeta { get; set; }
        public decimal ValorCumplido { get; set; }
        [Fennetix.Common.DataIO.Excel.Attributes.ExcelFileIntegrationIgnore]
        public metaitem MetaItem { get; set; }
    }

    /// <summary>What a sales goal measures: per seller, or per seller and article, group or brand.</summary>
    public enum DimensionMeta
    {
        Vendedor = 1,
        VendedorArticulo = 2,
        VendedorGrupo = 3,
        VendedorMarca = 4
    }
}
