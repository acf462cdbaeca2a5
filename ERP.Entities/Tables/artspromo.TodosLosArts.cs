namespace ERP.Entities
{
    public partial class artspromo
    {
        /// <summary>
        /// A promotion rule that names no article, brand, line, price list or group covers every
        /// article (021 Promos keeps such promotions without matching the document).
        /// </summary>
        public bool TodosLosArts() => articuloID == null && marcaID == null && lineaID == null && listprecioID == null && grupoID == null;
    }
}
