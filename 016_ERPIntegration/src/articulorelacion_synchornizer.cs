/*
 * Matches remote articulorelacionTrack rows to local articulorelacion rows by id for the
 * Synchronizer base. Candidates are read through ArticuloRelacionRepo and matched in the inherited
 * LocalEntities list.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de articulorelacion_synchornizer</summary>
    public class articulorelacion_synchornizer : Synchronizer<articulorelacion, articulorelacionTrack>
    {
        public articulorelacion_synchornizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }


        protected override List<articulorelacion> LoadLocalEntities(UnitOfWorkEF uow, List<articulorelacionTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // There is no whole-table fallback: every remote id is put in the filter, and an empty
            // remote list returns nothing.
            return uow.ArticuloRelacionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override articulorelacion GetLocalEntity(articulorelacionTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // If ids repeat among the loaded rows, FirstOrDefault returns the first of them.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(articulorelacionTrack ent)
        {
            // True only when id's string form is null or empty.
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
