/*
 * Synchronizes periodos rows by id for the generic Synchronizer. It loads the local rows for each
 * batch and matches remote rows against them by id. Both id and periodo are added to the fields
 * not updated, and periodo is also kept out of inserts.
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

   public class periodos_synchronizer : Synchronizer<ERP.Entities.periodos, periodosTrack>
   {

      public periodos_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");


         FieldsToNotUpdate.Add("periodo");


         // periodo is excluded from inserts in every database, while id is excluded only outside a
         // local POS.
         FieldsToNotInsert.Add("periodo");

         if (!UOW.DC.IsLocalPOS)
         {
            FieldsToNotInsert.Add("id");
         }
      }

      protected override List<ERP.Entities.periodos> LoadLocalEntities(UnitOfWorkEF uow, List<periodosTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         // Under 500 keys the query is filtered; at 500 or more the whole periodos table is read.
         if (listKeys.Count < 500)
         {
            return ((RepositoryEF<ERP.Entities.periodos>)uow.PeriodosRepo).GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
         }
         return ((RepositoryEF<ERP.Entities.periodos>)uow.PeriodosRepo).GetQuery().Select(t => t).ToList();
      }

      protected override ERP.Entities.periodos GetLocalEntity(periodosTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         int clave = porPK ? entRemota.id : entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(periodosTrack ent)
      {
         // A remote row is a deletion whenever IdToDelete carries a value, whatever that value is.
         return ent.IdToDelete.HasValue;
      }

   }

}
