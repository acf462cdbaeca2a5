/*
 * Replaces the whole pdasaldoscxc table with the remote batch instead of merging it row by row.
 * LoadLocalEntities supplies no local rows to match against. AfterMergeData clears the table and
 * saves the added rows in one transaction.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration
{
    public class pdasaldoscxc_synchronizer : Synchronizer<pdasaldoscxc, EntitiesTrack.pdasaldoscxcTrack>
    {
        public pdasaldoscxc_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(pdasaldoscxc.id));
            // id is left out of both inserts and updates on every context.
            FieldsToNotInsert.Add(nameof(pdasaldoscxc.id));
        }

        protected override List<pdasaldoscxc> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.pdasaldoscxcTrack> remoteEntities)
        {
            return new List<pdasaldoscxc>();
        }

        protected override pdasaldoscxc GetLocalEntity(EntitiesTrack.pdasaldoscxcTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.pdasaldoscxcTrack ent)
        {
            return string.IsNullOrEmpty(ent.id.ToString());
        }

        protected override async Task<bool> AfterMergeData(RepositoryEF<pdasaldoscxc> localREPO)
        {
            localREPO.Add(EntitiesToAdd);
            using (var tran = UOW.DC.Database.BeginTransaction())
            {
                // The raw DELETE runs inside the transaction before SaveChangesAsync, so emptying
                // and refilling commit as one unit; if either await throws, the transaction is
                // disposed uncommitted and rolled back.
                await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.pdasaldoscxc");
                await UOW.DC.SaveChangesAsync();
                tran.Commit();
            }
            return true;
        }
    }
}
