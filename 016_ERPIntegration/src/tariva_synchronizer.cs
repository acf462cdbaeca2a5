/*
 * Pairs remote tarivaTrack records with local tariva rows by codigo, and flags a remote record
 * with an empty codigo for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class tariva_synchronizer : Synchronizer<tariva, tarivaTrack>
    {

        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(tariva.codigo)); //campo llave

            // Off a POS, versionfila and impuestoID are added to FieldsToNotUpdate; on a POS only
            // codigo is listed.
            if (!UOW.DC.IsLocalPOS)
            {                
                FieldsToNotUpdate.Add(nameof(tariva.versionfila));
                FieldsToNotUpdate.Add(nameof(tariva.impuestoID));
            }


        }
                
        protected override List<tariva> LoadLocalEntities(UnitOfWorkEF uow, List<tarivaTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();

            // Fewer than 500 remote codes filter the query; 500 or more load every tariva row, and
            // GetLocalEntity then picks from that full list.
            if (listKeys.Count < 500)
                return uow.TarIvaRepo.GetQuery()
                        .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            else
                return uow.TarIvaRepo.GetQuery()
                        .Select(t => t).ToList();
        }

        protected override tariva GetLocalEntity(tarivaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // codigo is the key whichever value porPK has.
            string clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }


        protected override bool ShouldDelete(tarivaTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }


    }

}
