using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the mobile devices (pda) and the document types assigned to each.</summary>
    public partial class PdaRepositoryEF : RepositoryEF<pda>
    {
        public PdaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Codes of the document types assigned to the device.</summary>
        public async Task<List<string>> GetTipdocIDsByPda(string pdaID)
        {
            return (await GetTipdocsByPda(pdaID)).Select(t => t.codigo).ToList();
        }

        /// <summary>The document types assigned to the device: those of the device's seller (tipodoc.vendedorID).</summary>
        public async Task<List<tipodoc>> GetTipdocsByPda(string pdaID)
        {
            var vendedorIDs = DbSet.Where(p => p.codigo == pdaID).Select(p => p.vendedorID);
            return await DC.tipodoc.AsNoTracking().Where(t => vendedorIDs.Contains(t.vendedorID)).ToListAsync();
        }
    }
}
