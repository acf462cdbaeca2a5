/*
 * Replaces the whole pdasincrosaldosart table with the remote batch rather than merging rows.
 * LoadLocalEntities supplies no local rows to match. AfterMergeData empties the table and saves
 * the added rows under one transaction.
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
    public class pdasincrosaldosart_synchronizer : Synchronizer<pdasincrosaldosart, EntitiesTrack.pdasincrosaldosartTrack>
    {
        public pdasincrosaldosart_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            // id is excluded from inserts on every context, and fupdate joins id among the columns
            // left out of updates.
            FieldsToNotInsert.Add(nameof(pdasincrosaldosart.id));

            FieldsToNotUpdate.Add(nameof(pdasincrosaldosart.id));
            FieldsToNotUpdate.Add(nameof(pdasincrosaldosart.fupdate));
        }

        protected override List<pdasincrosaldosart> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.pdasincrosaldosartTrack> remoteEntities)
        {
            return new List<pdasincrosaldosart>();
        }

        protected override pdasincrosaldosart GetLocalEntity(EntitiesTrack.pdasincrosaldosartTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.pdasincrosaldosartTrack ent)
        {
            // True only when id's string form is null or empty.
            return string.IsNullOrEmpty(ent.id.ToString());
        }

        protected override async Task<bool> AfterMergeData(RepositoryEF<pdasincrosaldosart> localREPO)
        {
            localREPO.Add(EntitiesToAdd);
            using (var tran = UOW.DC.Database.BeginTransaction())
            {
                // The DELETE precedes SaveChangesAsync within the transaction, so emptying and
                // refilling commit together; an exception before Commit leaves the transaction
                // uncommitted when it is disposed, and it is rolled back.
                await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.pdasincrosaldosart");
                await UOW.DC.SaveChangesAsync();
                tran.Commit();
            }
            return true;
        }
    }
}
