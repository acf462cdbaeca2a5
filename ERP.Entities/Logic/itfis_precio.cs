using ERP.DAL.Core;

namespace ERP.Entities
{
    public partial class itfis_precio
    {
        /// <summary>
        /// The price row of the article in the warehouse for the price list; when there is none, a
        /// new unsaved row for that warehouse, article and list (its ivaprecio unset).
        /// </summary>
        public static itfis_precio first_or_new(string bodegaID, string articuloID, string listprecioID, ERPContext OC)
        {
            var found = OC.itfis_precio.FirstOrDefault(x => x.fisico.bodegaID == bodegaID && x.fisico.articuloID == articuloID && x.listprecioID == listprecioID);
            if (found != null)
            {
                return found;
            }

            var fisico = OC.fisico.FirstOrDefault(f => f.bodegaID == bodegaID && f.articuloID == articuloID)
                         ?? new fisico { bodegaID = bodegaID, articuloID = articuloID };
            return new itfis_precio { fisico = fisico, listprecioID = listprecioID };
        }
    }
}
