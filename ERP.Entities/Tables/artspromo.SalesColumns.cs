namespace ERP.Entities
{
    // Columns of an article entry of a promotion that the sales document (005 SalesDocument) reads on the
    // entries of the promotions in force (PromocionRepositoryEF.GetPromocionesVigentes gives them as ArtsPromoResult).
    public partial class artspromo
    {
        /// <summary>The entry excludes the articles it names from the promotion instead of including them.</summary>
        public bool excluir { get; set; }

        /// <summary>Quantity (or value) of the article that makes one repetition of the promotion's condition.</summary>
        public decimal cantidad { get; set; }
    }
}
