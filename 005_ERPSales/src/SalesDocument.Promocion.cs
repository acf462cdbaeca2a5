/*
 * Holds the promotions in force for a sales document and resets a promotion's accumulated totals.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Datasets;
using ERP.Entities.Queries.Inventory;
using ERP.Entities.Queries.ItPartStatistics;
using ERP.Entities.Queries.Sales;
using ERP.Entities.Queries.Sales.Promocion;
using ERP.Entities.Results.Inventory.Itpart;
using ERP.Entities.Results.ItPartStatistics;
using ERP.Entities.Results.Sales.Promotions;
using ERP.Integration.Core.InventorySubsystem;
using ERP.Sales.Promotions;
using System.Collections.Generic;


namespace ERP.Sales
{
    public partial class SalesDocument
    {
        /// <summary>
        /// The promotions in force for this document; the property stays null until it is set.
        /// </summary>
        public List<PromocionResult>? PromosVigentes { get; set; }


        /// <summary>
        /// Empties both the item totals and the condition totals of the given promotion, leaving
        /// the promotion object itself in place.
        /// </summary>
        private void LimpiarTotales(PromocionResult promocion)
        {
            promocion.TotalesArtp.Clear();
            promocion.TotalesCondi.Clear();
        }
    }
}
