/*
 * Matches remote artcolor track rows to local artcolor entities by id for the generic
 * Synchronizer. It loads the local rows for the incoming ids once, then finds each remote row's
 * twin in that in-memory list, keeping id out of updates.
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

   public class artcolor_synchronizer : Synchronizer<ERP.Entities.artcolor, artcolorTrack>
   {

      public artcolor_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");
      }

      protected override List<ERP.Entities.artcolor> LoadLocalEntities(UnitOfWorkEF uow, List<artcolorTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         return uow.artcolorRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
      }

      protected override ERP.Entities.artcolor GetLocalEntity(artcolorTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         long clave = porPK ? entRemota.id : entRemota.id;
         // The key is the remote id whatever porPK says; null comes back when no loaded row has
         // that id.
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(artcolorTrack ent)
      {
         return string.IsNullOrEmpty(ent.id.ToString());
      }

   }

}
