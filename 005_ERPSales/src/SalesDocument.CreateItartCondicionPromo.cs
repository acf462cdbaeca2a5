using ERP.Entities;
using ERP.Entities.Results.Sales.Promotions;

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
            /// <summary>
        /// True when the document meets the promotion condition (EsValidaPromocionParaDoc asks it for each discount
        /// condition, then each benefit condition, in benefit order). An inactive condition is never met. When every
        /// promoted article is required (ExigirTodosLosArstProms), each non-excluded article entry must reach its own
        /// amount (value of its lines, or quantity when the condition counts units); otherwise a condition with an
        /// amount or quantity is met when the document's qualifying lines (or the single line itunico) reach it, and a
        /// condition with neither is met. The totals are worked out by GetVrTotalItsDoc/GetCantTotalItsDoc, which keep
        /// them in the promotion's TotalesCondi/TotalesArtp (the dictionary passed in), so each is summed once.
        /// </summary>
        public bool EsValidaCondicionPromoParaDoc(CondicionPromoResult condiprom, Dictionary<CondicionPromoResult, decimal> totalesCondi, itart itunico = null)
        {
            if (condiprom == null || condiprom.inactivo)
                return false;

            if (condiprom.ExigirTodosLosArstProms())
            {
                var artsRequeridos = condiprom.PromocionResult.ArtsPromoResults.Where(a => !a.excluir).ToList();
                if (!artsRequeridos.Any())
                    return false;
                foreach (ArtsPromoResult artp in artsRequeridos)
                {
                    decimal totalArt = condiprom.EsMontoValor()
                        ? GetVrTotalItsDoc(condiprom, artp)
                        : GetCantTotalItsDoc(condiprom, artp, itunico);
                    if (totalArt <= 0 || totalArt < artp.cantidad)
                        return false;
                }
                return true;
            }

            if (condiprom.HayMontoOCant())
            {
                if (condiprom.EsMontoValor())
                    return (totalesCondi != null && totalesCondi.TryGetValue(condiprom, out decimal vr) ? vr : GetVrTotalItsDoc(condiprom)) >= condiprom.montovalor;
                return (totalesCondi != null && totalesCondi.TryGetValue(condiprom, out decimal cant) ? cant : GetCantTotalItsDoc(condiprom, null, itunico)) >= condiprom.montocant;
            }

            return true;
        }
    }
}
