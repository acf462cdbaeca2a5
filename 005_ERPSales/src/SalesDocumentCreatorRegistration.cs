using System.Runtime.CompilerServices;
using ERP.Constants.DocumentFields;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;

namespace ERP.Sales
{
    /// <summary>
    /// The sales layer's creator of ERP.Core's SalesDocumentCreatorAndCalc (used by ERP.Core's
    /// RecostAndRecalcPricesProcessor and 021's pre-billing of redemptions), registered when ERP.Sales is loaded:
    /// the document is opened as a SalesDocument (SalesDocumentFactory) on the caller's context and, as asked, its
    /// lines priced again from their price lists, the promotions in force applied, the VAT of the lines and the
    /// withholdings calculated again, and the document totalled. ERP.Core calls Register itself when it needs the
    /// creator before anything has loaded ERP.Sales.
    /// </summary>
    internal static class SalesDocumentCreatorRegistration
    {
        [ModuleInitializer]
        public static void Register()
        {
            SalesDocumentCreatorAndCalc.Creator ??= Create;
        }

        internal static DocumentBuilderItartBase Create(documento doc, ERPContext dc, bool recalcularPrecios, bool aplicarPromociones, bool calcularImpuestos, bool totalizar)
        {
            SalesDocument salesDocument = SalesDocumentFactory.Create(doc, new UnitOfWorkEF(dc), null);

            foreach (itart it in salesDocument.Itarts.ToList())
            {
                if (recalcularPrecios)
                    salesDocument.RecalculePrecioBase(it);
                else if (calcularImpuestos)
                    salesDocument.CalculoHorzItart(it, ItartFields.Undefined);
            }

            if (aplicarPromociones)
            {
                salesDocument.PromocionesAplicadas = false;
                salesDocument.AplicarPromosyPuntos();
            }

            if (calcularImpuestos)
                salesDocument.CalcularRetenciones(false);

            if (totalizar)
                salesDocument.CalculoVerticalItart();

            return salesDocument;
        }
    }
}
