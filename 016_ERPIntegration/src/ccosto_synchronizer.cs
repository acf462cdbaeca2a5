/*
 * Synchronizes local ccosto rows with remote ccostoTrack records by filling in the hooks of the
 * generic Synchronizer base. Matching uses codigo alone. LoadLocalEntities fetches the local
 * candidates, GetLocalEntity looks each remote record up in LocalEntities, and ShouldDelete marks
 * records that have no code.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.Queries;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class ccosto_synchronizer : Synchronizer<ccosto, ccostoTrack>
    {
        public ccosto_synchronizer() : base()
        {
        }

        /// <summary>
        /// Names the key, the parent link and the creation and modification audit columns in
        /// FieldsToNotUpdate, so none of them is listed for update.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
            FieldsToNotUpdate.Add("ccostopadre");
            FieldsToNotUpdate.Add("fcreo");
            FieldsToNotUpdate.Add("creadopor");
            FieldsToNotUpdate.Add("modifipor");
            FieldsToNotUpdate.Add("fupdate");
        }

        protected override List<ccosto> LoadLocalEntities(UnitOfWorkEF uow, List<ccostoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Below 500 codes the query filters on them, so 120 remote rows fetch only their own
            // codes; from 500 codes up the whole table is loaded instead.
            if (listKeys.Count < 500)
                return uow.CCostoRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            else
                return uow.CCostoRepo.GetQuery().Select(ter => ter).ToList();            
        }

        protected override ccosto GetLocalEntity(ccostoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // Returns null when no loaded row has the remote code.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(ccostoTrack ent)
        {
            // A remote record whose codigo is null or empty counts as a deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }
    }
}
