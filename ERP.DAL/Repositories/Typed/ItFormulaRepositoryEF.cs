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
    public partial class ItFormulaRepositoryEF : RepositoryEF<itformula>
    {
        public ItFormulaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The versions (expressions by validity) of the payroll formulas, each with its formula
        /// (one instance per formula, which the formula collection groups the versions by) and
        /// whether a payroll concept is computed with that formula.
        /// </summary>
        public List<ItFormulaDTO> GetItformulasDTO()
        {
            return (from it in DC.itformula.AsNoTrackingWithIdentityResolution()
                    join f in DC.formula.AsNoTrackingWithIdentityResolution() on it.formulaID equals f.id
                    select new ItFormulaDTO { itformula = it, formula = f, formutieneconcepto = DC.conceptonomina.Any(c => c.formulaID == f.id) })
                .ToList();
        }
    }
}
