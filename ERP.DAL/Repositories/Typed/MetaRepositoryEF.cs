using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    public partial class MetaRepositoryEF : QueryRepositoryEF
    {
        public MetaRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The sales goals (one, or all; table meta); with a date, those with an item in force at it or
        /// with no item yet.
        /// </summary>
        public Task<List<MetaResult>> GetMetaResults(int? metaID, DateTime? fecha)
        {
            return DC.meta.AsNoTracking()
                .Where(m => metaID == null || m.id == metaID)
                .Where(m => fecha == null || !m.metaitems.Any() || m.metaitems.Any(i => (i.fdesde == null || i.fdesde <= fecha) && (i.fhasta == null || i.fhasta >= fecha)))
                .OrderBy(m => m.id)
                .Select(m => new MetaResult { Id = m.id, Nombre = m.nombre, DimensionMeta = m.dimensionmeta, NombreClaseMeta = m.clasemeta.ToString() })
                .ToListAsync();
        }
    }
}
