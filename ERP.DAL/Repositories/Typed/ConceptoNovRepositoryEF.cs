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
    public partial class ConceptoNovRepositoryEF : QueryRepositoryEF
    {
        public ConceptoNovRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The payroll novelties of a period (or the loans when asked).</summary>
        public List<ConceptoNovDTO> GetConceptosNovDTO(string terceroID = null, int? idperiodonomi = null, DateTime? fechainicio = null, DateTime? fechafin = null, bool? soloPrestamos = null)
        {
            return DC.ExecuteProcedure<ConceptoNovDTO>("GetConceptosNovDTO", ("terceroID", terceroID), ("idperiodonomi", idperiodonomi), ("fechainicio", fechainicio), ("fechafin", fechafin), ("soloPrestamos", soloPrestamos));
        }
    }
}
