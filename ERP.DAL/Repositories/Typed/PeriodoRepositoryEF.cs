using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the accounting periods (periodos: one row per enterprise, year and month).
    /// The enterprise's current period is its empresa.periodo; the periods before it are closed.
    /// </summary>
    public partial class PeriodoRepositoryEF : RepositoryEF<periodos>
    {
        public PeriodoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The period of the current enterprise that contains the date.</summary>
        public periodos ObtenerPeriodo(DateTime fecha)
        {
            int empresaID = DC.CurrentTransactionEnterpriseID;
            return DbSet.FirstOrDefault(p => p.empresaID == empresaID && p.ano == fecha.Year && p.mes == fecha.Month);
        }

        /// <summary>
        /// True when the month is before the current period of the enterprise, so documents of that
        /// month may no longer be written.
        /// </summary>
        public bool PeriodoCerrado(int ano, int mes)
        {
            int empresaID = DC.CurrentTransactionEnterpriseID;
            var actual = DC.empresa.AsNoTracking().Where(e => e.id == empresaID && e.periodo != null)
                .Select(e => new { e.periodo.ano, e.periodo.mes }).FirstOrDefault();
            if (actual == null)
                return false;
            return ano * 12 + mes < actual.ano * 12 + actual.mes;
        }

        /// <summary>True when the database has a period for the month of the date.</summary>
        public static bool VerificarExistePeriodo(DateTime fecha, ERPContext oc)
        {
            int empresaID = oc.CurrentTransactionEnterpriseID;
            return oc.periodos.AsNoTracking().Any(p => p.empresaID == empresaID && p.ano == fecha.Year && p.mes == fecha.Month);
        }
    }
}
