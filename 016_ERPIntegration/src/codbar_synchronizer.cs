/*
 * Matches remote codbarTrack rows to local codbar rows in one of two modes chosen by
 * UOW.DC.IsLocalPOS. In local POS mode, rows are loaded and matched by id, and IdToDelete signals
 * deletion. Otherwise, every barcode of the remote articuloID values is loaded and matched on
 * articuloID, codbarra and an optional presentacionID, with a fallback on codbarra; an empty
 * articuloID means delete.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de codbar_synchronizer</summary>
    public class codbar_synchronizer : Synchronizer<codbar, codbarTrack>
    {
        public codbar_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            // Outside local POS mode, id is also left out of inserts.
            if (!UOW.DC.IsLocalPOS)
                FieldsToNotInsert.Add("id");
            FieldsToNotUpdate.Add("id");
            FieldsToNotUpdate.Add("articuloID");
            FieldsToNotUpdate.Add("presentacionID");
        }


        protected override List<codbar> LoadLocalEntities(UnitOfWorkEF uow, List<codbarTrack> remoteEntities)
        {
            List<codbar> localEntities = null;
            // The mode is read from the inherited UOW, while the queries run on the uow argument.
            if (UOW.DC.IsLocalPOS)
            {
                var listKeys = remoteEntities.Select(t => t.id).ToList();
                if (listKeys.Count < 500)
                    localEntities = uow.CodbarRepo.GetQuery().Where(cb => listKeys.Any(key => cb.id == key)).ToList();
                else
                    localEntities = uow.CodbarRepo.GetQuery().Select(cb => cb).ToList();
            }
            else
            {
                // The keys are articuloID values, so each remote row pulls in every barcode of its
                // article. With 500 or more remote rows, the whole table is read.
                var listKeys = remoteEntities.Select(t => t.articuloID).ToList();
                if (listKeys.Count < 500)
                    localEntities = uow.CodbarRepo.GetQuery().Where(ter => listKeys.Any(key => ter.articuloID == key)).ToList();
                else
                    localEntities = uow.CodbarRepo.GetQuery().Select(ter => ter).ToList();
            }
            return localEntities;
        }

        protected override codbar GetLocalEntity(codbarTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            codbar result = null;
            if (UOW.DC.IsLocalPOS)
            {
                // SingleOrDefault throws if two loaded rows share the id.
                result = LocalEntities.SingleOrDefault(t => t.id == entRemota.id);
            }
            else
            {
                string clave = porPK ? entRemota.articuloID : entRemota.articuloID;
                string clave2 = porPK ? entRemota.codbarra : entRemota.codbarra;
                int? clave3 = porPK ? entRemota.presentacionID : entRemota.presentacionID;
                // A null presentacionID on either side counts as a match. For a remote row A/X/2,
                // local rows A/X/null and A/X/2 match, but A/X/3 does not.
                result = LocalEntities.FirstOrDefault(t => t.articuloID == clave & t.codbarra == clave2 & (!t.presentacionID.HasValue || !clave3.HasValue || t.presentacionID.GetValueOrDefault() == clave3.GetValueOrDefault()));
                // The fallback ignores articuloID, so it can return another article's barcode, but
                // only from among the loaded rows.
                if (result is null)
                    result = LocalEntities.FirstOrDefault(t => t.codbarra == clave2);
            }
            return result;
        }


        protected override bool ShouldDelete(codbarTrack ent)
        {
            if (UOW.DC.IsLocalPOS)
                return ent.IdToDelete.HasValue;
            else
                return string.IsNullOrEmpty(ent.articuloID);
        }
    }
}
