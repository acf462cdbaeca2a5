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
    public partial class ConceptoReteCodRepositoryEF : QueryRepositoryEF
    {
        public ConceptoReteCodRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The payroll concepts of each withholding code: every row of table conceptoretecod (payroll
        /// concept, withholding class and subclass), ordered by id. A concept mapped to several
        /// codes gives one row per code.
        /// </summary>
        public List<ConceptoReteCodResult> GetConceptoReteCodResults()
        {
            return DC.conceptoretecod.AsNoTracking()
                .OrderBy(c => c.id)
                .Select(c => new ConceptoReteCodResult { conceptoretecod = c })
                .ToList();
        }
    }
}
