using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Constantes;
using ERP.Entities.Enum;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    /// <summary>
    /// Synchronizer for tercerobase, matched by id, with deletion driven by a separate IdToDelete
    /// field.
    /// </summary>
    public class tercerobase_synchronizer : Synchronizer<tercerobase, tercerobaseTrack>
    {
        public tercerobase_synchronizer()
            : base()
        { }

        /// <summary>
        /// The id is always excluded from updates.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");


            // Outside a local POS the id is also excluded from inserts, so it comes from the local
            // database; on a local POS the incoming id is inserted as given.
            if (UOW.DC.IsLocalPOS == false)
            {
                FieldsToNotInsert.Add("id");
            }
        }

        protected override List<tercerobase> LoadLocalEntities(UnitOfWorkEF uow, List<tercerobaseTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            var query = uow.tercerobaseRepo.GetQuery();
            List<tercerobase> localEntities;
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                localEntities = query
                    .Where(ter => listKeys.Any(key => ter.id == key))
                    .ToList();
            }
            else
            { //Si son muchos, entonces usa el metodo antiguo (que fallaria si son muchos al hacer las listas anidadas)
                localEntities = query
                    .ToList();
            }

            return localEntities;

        }


        protected override tercerobase GetLocalEntity(tercerobaseTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read id, so porPK makes no difference here.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        /// <summary>
        /// Deletion depends only on IdToDelete being set, so a record with an id and an IdToDelete
        /// is still deleted.
        /// </summary>
        protected override bool ShouldDelete(tercerobaseTrack ent)
        {
            return (ent.IdToDelete != null);
        }
    }
}
