/*
 * Recalculates inventory balances from a given date by running a stored procedure through the EF
 * Core context; {0} passes the date as a parameter, and the task yields the ExecuteSqlRawAsync
 * result.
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
    public class ProcesaSaldoInventario
    {
        private ERPContext OC;

        public ProcesaSaldoInventario(ERPContext OC)
        {
            this.OC = OC;
        }

        public Task<int> ActualizarSaldos(DateTime fechadesde)
        {
            return OC.Database.ExecuteSqlRawAsync("EXEC [spInventProcesaSaldosInventario] {0}", fechadesde);
        }

    }
}
