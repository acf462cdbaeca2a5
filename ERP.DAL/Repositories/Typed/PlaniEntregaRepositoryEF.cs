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
    public partial class PlaniEntregaRepositoryEF : RepositoryEF<planientrega>
    {
        public PlaniEntregaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The delivery sheet with that external number.</summary>
        public planientrega BuscarPorNumExterno(string numexterno)
        {
            return DC.planientrega.FromSqlRaw("SELECT * FROM planientrega WHERE numexterno = @numexterno", DC.CreateParameter("@numexterno", numexterno)).FirstOrDefault();
        }

        /// <summary>The lines of a delivery sheet.</summary>
        public List<PlaniEntregaDetResult> GetPlaniEntregaDtResults(int planientregaID)
        {
            return DC.ExecuteProcedure<PlaniEntregaDetResult>("GetPlaniEntregaDtResults", ("planientregaID", planientregaID));
        }
    }
}
