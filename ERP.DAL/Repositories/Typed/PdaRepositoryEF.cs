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

        /// <summary>Codes of the document types assigned to the device (stored procedure).</summary>
        public async Task<List<string>> GetTipdocIDsByPda(string pdaID)
        {
            return (await GetTipdocsByPda(pdaID)).Select(t => t.codigo).ToList();
        }

        /// <summary>The document types assigned to the device (stored procedure GetTipdocsByPda).</summary>
        public async Task<List<tipodoc>> GetTipdocsByPda(string pdaID)
        {
            var codigos = await DC.ExecuteProcedureAsync<string>("GetTipdocIDsByPda", ("pdaID", pdaID));
            return await DC.tipodoc.AsNoTracking().Where(t => codigos.Contains(t.codigo)).ToListAsync();
        }
    }
}
