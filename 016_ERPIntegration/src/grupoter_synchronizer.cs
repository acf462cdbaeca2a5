/*
 * Synchronizes remote grupoterTrack records into local grupoter rows matched on the string codigo
 * rather than an id. LoadLocalEntities reads local rows for the batch's codes, GetLocalEntity
 * pairs each remote record with one of them via LocalEntities, and ShouldDelete marks records
 * without a code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class grupoter_synchronizer : Synchronizer<grupoter, grupoterTrack>
    {
        public grupoter_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
        }

         protected override List<grupoter> LoadLocalEntities(UnitOfWorkEF uow, List<grupoterTrack> remoteEntities)
        {
            // Below 500 codes only rows with a listed codigo are read; at 500 or more the whole
            // table is, e.g. 650 codes load every grupoter row.
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                return uow.grupoterRepo.GetQuery()
                    .Where(ter => listKeys.Any(key => ter.codigo == key))
                    .ToList();
            }
            else
            {
                return uow.grupoterRepo.GetQuery()
                    .Select(ter => ter)
                    .ToList();
            }
        }

        protected override grupoter GetLocalEntity(grupoterTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Returns default when no row in LocalEntities carries this code.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(grupoterTrack ent)
        {
            // A null or empty codigo means the record is a deletion.
            return (string.IsNullOrEmpty(ent.codigo));
        }
    }
}
