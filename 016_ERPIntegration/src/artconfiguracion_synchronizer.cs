/*
 * Synchronizes artconfiguracion rows by id. Local rows for the incoming batch are loaded first,
 * each remote row is matched to its local twin by id, and id is kept out of updates. No remote row
 * is ever treated as a deletion here.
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

   public class artconfiguracion_synchronizer : Synchronizer<ERP.Entities.artconfiguracion, artconfiguracionTrack>
   {

      public artconfiguracion_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");
      }

      protected override List<ERP.Entities.artconfiguracion> LoadLocalEntities(UnitOfWorkEF uow, List<artconfiguracionTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         // Below 500 keys the query filters by them; with 500 or more, say 600 remote rows, the
         // whole table is loaded and matching happens in memory.
         if (listKeys.Count < 500)
         {
            return uow.artconfiguracionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
         }
         return uow.artconfiguracionRepo.GetQuery().Select(t => t).ToList();
      }

      protected override ERP.Entities.artconfiguracion GetLocalEntity(artconfiguracionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         long clave = porPK ? entRemota.id : entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(artconfiguracionTrack ent)
      {
         return false;
      }

   }

}
