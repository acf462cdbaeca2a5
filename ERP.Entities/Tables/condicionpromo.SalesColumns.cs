namespace ERP.Entities
{
    // Columns of a promotion condition that the sales document (005 SalesDocument) reads on the conditions of
    // the promotions in force (PromocionRepositoryEF.GetPromocionesVigentes gives them as CondicionPromoResult).
    public partial class condicionpromo
    {
        /// <summary>A discount-type condition (CondicionesOrdenadasXveneficio(EsConDescuento: true)): when the document meets it the promotion does not apply.</summary>
        public bool esdescuento { get; set; }

        /// <summary>The condition counts as met once, whatever the amount (ObtenerVecesCondicionPromo).</summary>
        public bool montomayoi { get; set; }

        /// <summary>The quantities are counted in packages (SalesDocument.GetCantTotalItsDoc).</summary>
        public bool paraembalaje { get; set; }

        /// <summary>Most repetitions of the condition counted (0: no limit).</summary>
        public int limitecada { get; set; }

        /// <summary>Fewest repetitions of the condition for it to count.</summary>
        public int limitecadainf { get; set; }

        /// <summary>Variant of the gift article (articuloID) of an in-kind promotion.</summary>
        public int articulobasevarianteID { get; set; }

        /// <summary>The gift is the articles bought themselves, not articuloID.</summary>
        public bool bonificararticulousado { get; set; }

        /// <summary>The discount ceiling limits the discount in either direction (keeps its sign).</summary>
        public bool descuentoabsoluto { get; set; }
    }
}
