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
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class ResulComiRepositoryEF : QueryRepositoryEF
    {
        public ResulComiRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The commission results (table resulcomi) that the payroll period <paramref name="periodonomi"/> pays, each
        /// with the parent third party (idpadre: tercero.idpadre of its third party, so a result also counts for the
        /// parent): with <paramref name="cancelarComisionElMismoMes"/> the results lying within the month of the
        /// period's start (fechainicio), otherwise those lying within the month before it (rows whose fechaini is on or
        /// after the month's first day and whose fechafin is on or before its last day). Ordered by third party and
        /// start date.
        /// </summary>
        public List<ResulComiDTO> GetResulcomiDTO(PeriodoNomiDTO periodonomi, bool cancelarComisionElMismoMes)
        {
            if (periodonomi == null)
                throw new ArgumentNullException(nameof(periodonomi));
            DateTime desde = periodonomi.fechainicio.FechaConPrimerDia();
            if (!cancelarComisionElMismoMes)
                desde = desde.AddMonths(-1);
            DateTime hasta = desde.FechaUltimoDia();
            return (from r in DC.resulcomi.AsNoTracking()
                    join t in DC.tercero on r.terceroID equals t.id into terceros
                    from t in terceros.DefaultIfEmpty()
                    where r.fechaini >= desde && r.fechafin <= hasta
                    orderby r.terceroID, r.fechaini, r.id
                    select new ResulComiDTO { resulcomi = r, idpadre = t.idpadre })
                .ToList();
        }
    }
}
