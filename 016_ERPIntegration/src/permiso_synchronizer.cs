/*
 * Synchronizes permiso rows by id. Local rows for the remote batch are loaded, each remote row is
 * looked up by its id, and rows with IdToDelete set are deletions. id is kept out of updates.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Data.Core;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;
using ERP.Entities.DTO;

namespace ERP.Integration
{

   public class permiso_synchronizer : Synchronizer<ERP.Entities.permiso, permisoTrack>
   {

      public permiso_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");

         // Only a local POS keeps id among inserted fields; elsewhere it is left out.
         if (!UOW.DC.IsLocalPOS)
         {
            FieldsToNotInsert.Add("id");
         }
      }

      protected override List<ERP.Entities.permiso> LoadLocalEntities(UnitOfWorkEF uow, List<permisoTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         // Under 500 remote ids the query filters by them; at 500 or more the full permiso table
         // is loaded.
         if (listKeys.Count < 500)
         {
            return ((RepositoryEF<ERP.Entities.permiso>)uow.PermisoRepo).GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
         }
         return ((RepositoryEF<ERP.Entities.permiso>)uow.PermisoRepo).GetQuery().Select(t => t).ToList();
      }

      protected override ERP.Entities.permiso GetLocalEntity(permisoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         // The remote id is the key whatever porPK says; null comes back when no loaded row has
         // it.
         int clave = porPK ? entRemota.id : entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(permisoTrack ent)
      {
         return ent.IdToDelete.HasValue;
      }

   }

}
