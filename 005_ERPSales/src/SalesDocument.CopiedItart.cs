using ERP.Entities;

namespace ERP.Sales
{
    public partial class SalesDocument
    {
        /// <summary>
        /// Adds a line copied from another document, as 021 (CEDI ControlPlanilla) builds a sales return from the
        /// cloned lines of a delivered invoice. doResetItemID: the copy loses its key and order so it is inserted as a
        /// new line of this document; copyPrecio: the line keeps its own prices and discounts, otherwise it is priced
        /// again from the document's price list; copyBodega false: it takes the warehouse a new line of this document
        /// takes. The copied line is added as it is (neither a repeated article is refused nor kit components added:
        /// the copied document's components come as lines of their own).
        /// </summary>
        public void AddItart(itart it, bool copyPrecio, bool copyBodega, bool doResetItemID)
        {
            if (doResetItemID)
            {
                it.id = 0;
                it.documentID = Documento.id;
                it.orden = 0;
            }

            if (!copyBodega)
                it.bodegaID = BodegaPredetNuevoItartID ?? Documento.bodegaID;

            if (!copyPrecio)
            {
                it.listprecioID = Documento.listprecioID;
                RecalculePrecioBase(it);
            }

            AddItart(it, validarRepetidos: false, procesarArticulo: false, procesarComponentesKit: false);
        }
    }
}
