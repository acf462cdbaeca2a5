/*
 * Matches remote arttamano track rows to local arttamano entities by id for the generic
 * Synchronizer. The local rows for a batch are loaded once using the remote ids. Each remote row
 * is then looked up in that loaded list, and id is added to the fields not updated.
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

   public class artamano_synchronizer : Synchronizer<ERP.Entities.arttamano, arttamanoTrack>
   {

      public artamano_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");
      }

      protected override List<ERP.Entities.arttamano> LoadLocalEntities(UnitOfWorkEF uow, List<arttamanoTrack> remoteEntities)
      {
         // Every remote id goes into the filter, so only local rows sharing one of them are
         // loaded.
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         return uow.arttamanoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
      }

      protected override ERP.Entities.arttamano GetLocalEntity(arttamanoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         long clave = porPK ? entRemota.id : entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(arttamanoTrack ent)
      {
         return string.IsNullOrEmpty(ent.id.ToString());
      }

   }

}
