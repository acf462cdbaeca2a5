using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ItFpagoRepositoryEF : RepositoryEF<itfpago>
    {
        public ItFpagoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Discount paid on a related document in a cash receipt (function GetItfpagoDescuento).</summary>
        public decimal? GetItfpagoDescuento(int documentID, int docrelaID, string codigoDescuento)
        {
            return DC.ExecuteScalarFunction<decimal?>("GetItfpagoDescuento", ("documentID", documentID), ("docrelaID", docrelaID), ("codigoDescuento", codigoDescuento));
        }

        /// <summary>The detail of a cash receipt for the Vision file.</summary>
        public List<VisionReciboCajaResult> GetItfpagoDetalleParaVision(long documentID)
        {
            return DC.ExecuteProcedure<VisionReciboCajaResult>("GetItfpagoDetalleParaVision", ("documentID", documentID));
        }

        /// <summary>The cash receipts between two dates for the Vision file.</summary>
        public List<VisionReciboCajaResult> GetItfpagoParaVision(string clasedoc, DateTime? fechaDesde, DateTime? fechaHasta)
        {
            return DC.ExecuteProcedure<VisionReciboCajaResult>("GetItfpagoParaVision", ("clasedoc", clasedoc), ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta));
        }
    }
}
