/*
 * Recalculates document balances by running a stored procedure through the EF Core context; the
 * date, which may be null, is passed as a parameter through {0}, and the task yields the
 * ExecuteSqlRawAsync result.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    public class ProcesaSaldosDocumento
    {
        private ERPContext OC;

        public ProcesaSaldosDocumento(ERPContext OC)
        {
            this.OC = OC;
        }

        public Task<int> ActualizarSaldos(DateTime? fechadesde)
        {
            return OC.Database.ExecuteSqlRawAsync("EXEC [spContabSaldosDocumentoProcesar] {0}", fechadesde);
        }

    }
}
