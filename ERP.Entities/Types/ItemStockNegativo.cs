namespace ERP.Entities
{
    /// <summary>
    /// A document line that would leave an article's stock negative in a warehouse: what the
    /// stock checks of sales and inventory notes report (ExistenciaAgotadaException.infoagotados).
    /// Quantities in units unless the name says presentation (cantidadpres).
    /// </summary>
    public class ItemStockNegativo
    {
        public string articuloID { get; set; }
        public string nomarticulo { get; set; }
        public string bodegaID { get; set; }
        public string nombodega { get; set; }
        public decimal SaldoPorBodega { get; set; }
        public decimal SaldoGeneral { get; set; }
        public decimal cantidad { get; set; }
        public decimal cantidadpres { get; set; }
        public decimal cantidadreal { get; set; }
        public decimal cantidadoriginal { get; set; }
    }
}
