/*
 * Synchronizes artcostoarticulo rows, matched by id but also identified by article and date range.
 * Before matching, any local row sharing an article and date range with a remote row of a
 * different id triggers a direct SQL delete of that range. The deleted rows are also dropped from
 * the loaded list. Remote rows with IdToDelete set are deletions.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Data.Core;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;
using ERP.Entities.DTO;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration
{

   public class artcostoarticulo_synchronizer : Synchronizer<ERP.Entities.artcostoarticulo, artcostoarticuloTrack>
   {

      public artcostoarticulo_synchronizer()
      {
      }

      protected override void SetupFieldsDontUpdate()
      {

         FieldsToNotUpdate.Add("id");

         // Outside a local POS, id is left out of inserts as well as updates.
         if (!UOW.DC.IsLocalPOS)
         {
            FieldsToNotInsert.Add("id");
         }
      }

      protected override List<ERP.Entities.artcostoarticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artcostoarticuloTrack> remoteEntities)
      {
         // Each remote row's id, article and date range, used for the id list and for the conflict
         // search below.
         var key = remoteEntities.Select(t => new { Id = t.id, ArticuloId = t.articuloID, FechaDesde = t.fechadesde, FechaHasta = t.fechahasta }).ToList();
         var artCostoIds = key.Select(t => t.Id).ToList();
         var articuloIds = key.Select(t => t.ArticuloId).ToList();

         List<artcostoarticulo> result = null;

         
         if (artCostoIds.Count < 500)
         {
            result = uow.ArtCostoArticuloRepo.GetQuery().Where(t => artCostoIds.Any(key => t.id == key)).ToList();
         }
         else
         {
            result = uow.ArtCostoArticuloRepo.GetQuery().Select(t => t).ToList();
         }

         var variables = uow.ArtCostoArticuloRepo.GetQuery().Select(t => t);

         // With 500 or more article ids no filter is applied, and every local row is checked for
         // conflicts.
         if (articuloIds.Count < 500)
         {
            variables = variables.Where(q => articuloIds.Any(key => q.articuloID == key));
         }

         var v2 = variables.Select(t => new { Id = t.id, ArticuloId = t.articuloID, FechaDesde = t.fechadesde, FechaHasta = t.fechahasta }).ToList();
         
         foreach(var item in v2)
         {
            // A conflict is a remote row with this row's article and dates but another id;
            // SingleOrDefault throws if two remote rows qualify.
            var found = key.SingleOrDefault(t => t.ArticuloId == item.ArticuloId && t.FechaDesde == item.FechaDesde && t.FechaHasta == item.FechaHasta && t.Id != item.Id);
            if(found != null)
            {
               // Deletes by article and dates rather than id, so every local row in that range
               // goes, including any row carrying the remote id.
               UOW.DC.Database.ExecuteSqlInterpolated($@"DELETE FROM artcostoarticulo WHERE articuloID={found.ArticuloId} AND fechadesde={found.FechaDesde} AND fechahasta={found.FechaHasta} ");
               foreach (var deleted in result.Where(r => r.articuloID == found.ArticuloId && r.fechadesde == found.FechaDesde && r.fechahasta == found.FechaHasta).ToList())
               {
                  result.Remove(deleted);
                  // Detaching stops the context from tracking rows that no longer exist in the
                  // database.
                  UOW.DC.Entry(deleted).State = EntityState.Detached;
               }
            }
         }

         // Rows deleted above are also taken out of this list, since it was loaded before the deletes.
         return result;
      }

      protected override ERP.Entities.artcostoarticulo GetLocalEntity(artcostoarticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK)
      {

         int clave = entRemota.id;
         return LocalEntities.FirstOrDefault(t => t.id == clave);
      }


      protected override bool ShouldDelete(artcostoarticuloTrack ent)
      {
         return ent.IdToDelete.HasValue;
      }

   }

}
