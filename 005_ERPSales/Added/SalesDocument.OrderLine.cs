using System.Text.Json;
using ERP.Constants;
using ERP.Core;
using ERP.Entities;

namespace ERP.Sales
{
    public partial class SalesDocument
    {
        /// <summary>
        /// Adds a line of the article, as 013's SalesOrderService builds an order taken elsewhere (it switches the
        /// document's price list before each line and sets the real quantity afterwards). recalcPrices: once added, the
        /// line is priced again from its price list; recalcPorcBonific: the discount-type promotions in force are
        /// applied again to this line; promocionID: the line is a gift of that promotion (special line whose applied
        /// promotions name it, as the promotions' own gift lines are marked).
        /// </summary>
        public itart AddItart(articulo itart, decimal cantidad, bool recalcPrices, bool recalcPorcBonific, int? promocionID)
        {
            itart it = CreateItart(itart, cantidad);

            if (promocionID.HasValue)
            {
                SetEspecial(it);
                it.promosaplicadas = JsonSerializer.Serialize(new List<PromoAplicada>
                {
                    new PromoAplicada { PromoId = promocionID.Value, VrDtoArticulo = it.vrdto, PDtoArticulo = it.pdtoe, VrBaseArticulo = it.VrNetoTotal }
                });
            }

            AddItart(it);

            if (recalcPrices)
            {
                RecalculePrecioBase(it);
                CalculoVerticalItart();
            }

            if (recalcPorcBonific)
                AplicarPromosyPuntos(it, TipoPromocion.Descuentos.Codigo);

            return it;
        }
    }
}
