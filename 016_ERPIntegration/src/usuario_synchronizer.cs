/*
 * Synchronizes usuario rows by id. Local rows for the incoming ids are loaded once, each remote
 * row is matched to one of them by id, and rows with IdToDelete set are deletions. id is kept out
 * of updates.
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

   public class usuario_synchronizer : Synchronizer<ERP.Entities.usuario, usuarioTrack>
   {

      public usuario_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");

         // Outside a local POS, id is also left out of inserts.
         if (!UOW.DC.IsLocalPOS)
         {
            FieldsToNotInsert.Add("id");
         }
      }

      protected override List<ERP.Entities.usuario> LoadLocalEntities(UnitOfWorkEF uow, List<usuarioTrack> remoteEntities)
      {
         var listKeys = remoteEntities.Select(t => t.id).ToList();
         // Below 500 keys the query filters by them; with 500 or more the whole usuario table is
         // loaded.
         if (listKeys.Count < 500)
         {
            return ((RepositoryEF<ERP.Entities.usuario>)uow.UsuarioRepo).GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
         }
         return ((RepositoryEF<ERP.Entities.usuario>)uow.UsuarioRepo).GetQuery().Select(t => t).ToList();
      }

      protected override ERP.Entities.usuario GetLocalEntity(usuarioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         // porPK does not change the key; the remote id is always used, and null means no loaded
         // row has it.
         int clave = porPK ? entRemota.id : entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(usuarioTrack ent)
      {
         return ent.IdToDelete.HasValue;
      }

   }

}
