/*
 * Reads configuration key/value pairs, either for a given set of keys or for all keys, into a
 * dictionary keyed by paramconfig id.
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
    public partial class ParamconfigRepositoryEF : RepositoryEF<paramconfig>
    {
        public ParamconfigRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The values of the configuration keys (paramconfig id -> valor; all keys when null).</summary>
        public Dictionary<string, string> GetParamconfigResult(IEnumerable<string> claves)
        {
            // Materialising the keys once lets the Contains below become an SQL IN list. A null
            // argument means no filter, while an empty sequence matches nothing and yields an
            // empty dictionary.
            var lista = claves?.ToList();
            var query = DbSet.AsNoTracking();
            if (lista != null)
                query = query.Where(p => lista.Contains(p.id));
            // Grouping by id before ToDictionary keeps a repeated id from throwing, and the first
            // row of each group supplies the value.
            return query.ToList().GroupBy(p => p.id).ToDictionary(g => g.Key, g => g.First().valor);
        }
    }
}
