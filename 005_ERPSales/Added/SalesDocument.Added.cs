using ERP.Entities;

namespace ERP.Sales
{
    public partial class SalesDocument
    {
        /// <summary>
        /// Creates (does not add) a line for the article given by its id, as AddItart(string) and the promotion
        /// gift lines (keyed by itart.articuloID) call it: the synchronous form of CreateItartX_EXPERIMENTAL_TEMPORAL,
        /// which looks the article up by its code, so the code is tried when no article has that id.
        /// </summary>
        public itart CreateItart(string artID, decimal cant = 1, int? ordenpadre = null)
        {
            articulo art = articuloRep.Get(a => a.id == artID) ?? articuloRep.Get(a => a.codigo == artID);
            if (art == null)
                throw new ArgumentException($"No existe el artículo {artID}", nameof(artID));
            return CreateItart(art, cant, ordenpadre);
        }
    }
}
