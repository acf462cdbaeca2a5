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
    public partial class HistoSalarioRepositoryEF : QueryRepositoryEF
    {
        public HistoSalarioRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The contracts' salary history rows (table histosalario) in force during the month that starts at
        /// <paramref name="fecha"/> (the callers pass the first day of the current month, "to load the salary rates
        /// of the current month"): rows ending on or after fecha and starting on or before the last day of fecha's
        /// month. Each row comes with its dates and basic salary copied to fechadesde, fechahasta and salariobasico;
        /// ordered by contract and start date.
        /// </summary>
        public List<HistoSalarioDTO> GetHistosalarioDTO(DateTime fecha)
        {
            DateTime finMes = fecha.FechaUltimoDia();
            return DC.histosalario.AsNoTracking()
                .Where(h => h.fechahasta >= fecha && h.fechadesde <= finMes)
                .OrderBy(h => h.contratoID).ThenBy(h => h.fechadesde).ThenBy(h => h.id)
                .Select(h => new HistoSalarioDTO
                {
                    histosalario = h,
                    fechadesde = h.fechadesde,
                    fechahasta = h.fechahasta,
                    salariobasico = h.salariobasico
                })
                .ToList();
        }
    }
}
