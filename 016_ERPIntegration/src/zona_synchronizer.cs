/*
 * Pairs remote zonaTrack records with local zona rows by codigo for the generic Synchronizer, and
 * flags a remote record with an empty codigo for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class zona_synchronizer : Synchronizer<zona, zonaTrack>
    {


        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(zona.codigo)); //campo llave

        }


        protected override List<zona> LoadLocalEntities(UnitOfWorkEF uow, List<zonaTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();

            // With fewer than 500 codes the rows are filtered by them; from 500 on the whole zona
            // table is read, so 600 remote codes load all rows.
            if (listKeys.Count < 500)
                return uow.ZonaRepo.GetQuery()
                        .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            else
                return uow.ZonaRepo.GetQuery()
                        .Select(t => t).ToList();
        }

        protected override zona GetLocalEntity(zonaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // The same key is used for either porPK value, with an exact, case-sensitive match.
            string clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);

        }

        protected override bool ShouldDelete(zonaTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }


    }

}
