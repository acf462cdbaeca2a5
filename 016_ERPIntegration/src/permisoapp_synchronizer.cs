/*
 * Synchronizes permisoapp rows by id. It loads the local rows for the batch's ids and looks each
 * remote row up among them. id stays out of updates, and rows with IdToDelete set count as
 * deletions.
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

   public class permisoapp_synchronizer : Synchronizer<ERP.Entities.permisoapp, permisoappTrack>
   {

      public permisoapp_synchronizer()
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

      protected override List<ERP.Entities.permisoapp> LoadLocalEntities(UnitOfWorkEF uow, List<permisoappTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         // At 500 or more remote ids the filter is dropped and every permisoapp row is loaded.
         if (listKeys.Count < 500)
         {
            return uow.PermisoAppRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
         }
         return uow.PermisoAppRepo.GetQuery().Select(t => t).ToList();
      }

      protected override ERP.Entities.permisoapp GetLocalEntity(permisoappTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         int clave = porPK ? entRemota.id : entRemota.id;
         // FirstOrDefault returns null when the id was not among the loaded rows, for instance for
         // a new remote row.
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(permisoappTrack ent)
      {
         return ent.IdToDelete.HasValue;
      }

   }

}
