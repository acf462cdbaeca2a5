/*
 * Synchronizes local tergrupo rows with remote tergrupoTrack records, matching them by id. The
 * local POS flag decides whether the id is listed in FieldsToNotInsert. It also decides how a
 * deletion is detected: on a POS by IdToDelete, elsewhere by an empty id.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class tergrupo_synchronizer:Synchronizer<tergrupo, tergrupoTrack>
    {
        public tergrupo_synchronizer():base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
            // The id is always listed in FieldsToNotUpdate, but it is listed in FieldsToNotInsert
            // only outside a local POS.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add("id");
            }                
        }

        protected override List<tergrupo> LoadLocalEntities(UnitOfWorkEF uow, List<tergrupoTrack> remoteEntities)
        {            
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Below 500 ids the query filters on them; from 500 up the whole table is loaded.
            if (listKeys.Count < 500)
                return uow.TerGrupoRepo.GetQuery().Where(ter => listKeys.Any(key => ter.id == key)).ToList();
            else            
                return uow.TerGrupoRepo.GetQuery().Select(ter => ter).ToList();
            
        }

        protected override tergrupo GetLocalEntity(tergrupoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(tergrupoTrack ent)
        {
            // On a local POS a record is deleted when IdToDelete is set, whatever its id holds.
            if (UOW.DC.IsLocalPOS)
            {
                return ent.IdToDelete != null; ;
            }
            else
            {
                // Outside a POS, a record counts as a deletion when its id turns into an empty
                // string.
                return string.IsNullOrEmpty(ent.id.ToString());
            }           
        }
    }
}
