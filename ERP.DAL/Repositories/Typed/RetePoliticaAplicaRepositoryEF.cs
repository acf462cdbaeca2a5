/*
 * Reads every withholding-procedure assignment as a third party, a start date and a procedure,
 * without tracking and without any filter.
 */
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
    public partial class RetePoliticaAplicaRepositoryEF : QueryRepositoryEF
    {
        public RetePoliticaAplicaRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The withholding procedure each employee is under from a date (table retepoliticaaplica).</summary>
        public List<RetePoliticaAplicaResult> GetRetePoliticaAplicaResults()
        {
            // No OrderBy is applied, so the database decides the order of the rows, including rows
            // that share a terceroID. Code that needs the assignment in force on a given date has
            // to sort or search by fechainicio itself.
            return DC.retepoliticaaplica.AsNoTracking()
                .Select(r => new RetePoliticaAplicaResult { terceroID = r.terceroID, fechainicio = r.fechainicio, procedimiento = r.procedimiento }).ToList();
        }
    }
}
