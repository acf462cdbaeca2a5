/*
 * Pairs remote tmpTerceroTrack records with local tmptercero rows on codigo. Local candidates are
 * loaded once for the batch of remote keys, and each remote record is then resolved in memory
 * against the LocalEntities collection. Records without a codigo are reported for deletion, and
 * the whole dbo.tmptercero table can be cleared by a raw DELETE.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace ERP.Integration
{
    public class tmpTercero_synchronizer : Synchronizer<tmptercero, tmpTerceroTrack>
    {

        public tmpTercero_synchronizer() : base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<tmptercero> LoadLocalEntities(UnitOfWorkEF uow, List<tmpTerceroTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t =>t.codigo).ToList();
            if (listKeys.Count < 500)
            {
                return uow.tmpTerceroRepo.GetQuery().Where(ter=> listKeys.Any(key=>ter.codigo == key)).ToList();
            }
            else
            {
                return uow.tmpTerceroRepo.GetQuery().Select(ter => ter).ToList();
            }
        }
        protected override tmptercero GetLocalEntity(tmpTerceroTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read codigo, so porPK does not change the key. FirstOrDefault gives
            // null when no local row has that codigo.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }
        protected override bool ShouldDelete(tmpTerceroTrack ent)
        {
            // A null codigo and an empty codigo are treated alike.
            return string.IsNullOrEmpty(ent.codigo);
        }

        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmptercero> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmptercero");
        }

    }
}
